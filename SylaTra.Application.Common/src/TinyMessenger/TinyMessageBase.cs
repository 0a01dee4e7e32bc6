// A small working replacement for TinyMessenger's TinyMessageBase, written from the calls this
// app makes. It is not the TinyMessenger library.
namespace TinyMessenger
{
    /// <summary>
    /// Base class for messages that carry their sender.
    /// </summary>
    public abstract class TinyMessageBase : ITinyMessage
    {
        protected TinyMessageBase(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; }
    }
}
