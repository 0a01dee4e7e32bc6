using TinyMessenger;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// Tells that SystemConfiguration.NotificationMessageQueue holds messages to publish.
    /// </summary>
    public class NotificationQueuedMessage : TinyMessageBase
    {
        public NotificationQueuedMessage(object sender) : base(sender)
        {
        }
    }
}
