// A small working replacement for TinyMessenger's DefaultTinyMessageProxy, written from the calls
// this app makes. It is not the TinyMessenger library.
namespace TinyMessenger
{
    /// <summary>
    /// Delivers straight to the subscription on the publishing thread.
    /// </summary>
    public sealed class DefaultTinyMessageProxy : ITinyMessageProxy
    {
        public static DefaultTinyMessageProxy Instance { get; } = new DefaultTinyMessageProxy();

        public void Deliver(ITinyMessage message, ITinyMessageSubscription subscription)
        {
            subscription.Deliver(message);
        }
    }
}
