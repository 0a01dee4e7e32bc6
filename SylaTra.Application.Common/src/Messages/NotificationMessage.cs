using System.Collections.Generic;
using TinyMessenger;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// A push notification handed to the notification hub.
    /// </summary>
    public class NotificationMessage : TinyMessageBase
    {
        public NotificationMessage(object sender) : base(sender)
        {
        }

        public PushNotificationType NotificationType { get; set; }

        public Dictionary<string, string> Parameters { get; set; }
    }
}
