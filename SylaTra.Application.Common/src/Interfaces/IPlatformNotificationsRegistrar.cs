/*
 * Push notification registration contract. Callers can register with an explicit token, or
 * asynchronously with an optional forced refresh, and can unregister. Registered and Unregistered
 * receive the outcome. Flags report whether notifications are allowed and enabled, and
 * GoToSettings opens the settings.
 */
using System.Threading.Tasks;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IPlatformNotificationsRegistrar
    {
        void Register(string token);
        Task Register(bool forceRefresh = false);
        void UnRegister();
        bool PushNotificationsAllowed { get; }
        bool IsRemoteNotificationsEnabled { get; }

        bool IsPushNotificationsEnabled { get; set; }

        void Registered(string deviceToken);

        void Unregistered();

        void GoToSettings();

    }
}
