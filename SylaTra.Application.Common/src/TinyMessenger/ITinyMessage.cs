namespace TinyMessenger
{
    /// <summary>
    /// Tiny Messenger Message
    /// </summary>
    public interface ITinyMessage
    {
        /// <summary>
        /// Message sender (can be null, contain a class type name or a reference).
        /// </summary>
        object Sender { get; }
    }
}
