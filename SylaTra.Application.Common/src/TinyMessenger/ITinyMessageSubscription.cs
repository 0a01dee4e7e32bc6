namespace TinyMessenger
{
    /// <summary>
    /// Internal interface used to call the delegate. Not intended for general use
    /// </summary>
    public interface ITinyMessageSubscription
    {
        /// <summary>
        /// Subscription token
        /// </summary>
        TinyMessageSubscriptionToken SubscriptionToken { get; }

        /// <summary>
        /// Returns whether the subscriber should be notified of the given message
        /// </summary>
        /// <param name="message">The message being sent</param>
        /// <returns>Whether to notify the subscriber of the message</returns>
        /// <exception cref="System.ArgumentNullException"><c>message</c> is null</exception>
        bool ShouldAttemptDelivery(ITinyMessage message);

        /// <summary>
        /// Deliver the message
        /// </summary>
        /// <param name="message">Message to delivered</param>
        void Deliver(ITinyMessage message);
    }
}
