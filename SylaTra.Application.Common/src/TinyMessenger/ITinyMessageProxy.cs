namespace TinyMessenger
{
    /// <summary>
    /// Tiny Messenger Message Proxy
    /// </summary>
    public interface ITinyMessageProxy
    {
        /// <summary>
        /// Delivers a message using a give message subscription
        /// </summary>
        /// <param name="message">Message to deliver</param>
        /// <param name="subscription">Message subscription</param>
        void Deliver(ITinyMessage message, ITinyMessageSubscription subscription);
    }
}
