// A small working replacement for TinyMessenger's TinyMessageSubscriptionToken, written from the
// calls this app makes. It is not the TinyMessenger library.
namespace TinyMessenger
{
    /// <summary>
    /// Identifies one subscription; the hub matches tokens by reference on Unsubscribe.
    /// </summary>
    public sealed class TinyMessageSubscriptionToken
    {
    }
}
