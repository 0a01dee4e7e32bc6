/*
 * Contract for handling a push notification of a given type together with its string parameters.
 */
using System.Collections.Generic;

namespace SylaTra.Application.Common
{
    public interface INotificationHub
    {
        void ProcessNotification(PushNotificationType notification, Dictionary<string, string> parameters);
    }
}
