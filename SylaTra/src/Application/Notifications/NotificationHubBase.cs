/*
 * Base for notification hubs. Constructing one subscribes it to NotificationMessage on the shared
 * messenger hub and forwards each message's type and parameters to the subclass's
 * ProcessNotification.
 */
using SylaTra.Application.Common;
using System;
using System.Collections.Generic;
using TinyMessenger;

namespace SylaTra.Application.Notifications
{
    public abstract class NotificationHubBase : INotificationHub
    {
        public NotificationHubBase()
        {
            Ioc.Resolve<ITinyMessengerHub>().Subscribe<NotificationMessage>(m =>
            {
                this.ProcessNotification(m.NotificationType, m.Parameters);
            });
        }

        public abstract void ProcessNotification(PushNotificationType notification, Dictionary<string, string> parameters);
    }
}
