using System.Threading.Tasks;
using SylaTra.Application.Common.Interfaces;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// Base of the platform push registrars: the platform gets the device token, and this class
    /// registers it with the service for the signed-in session.
    /// </summary>
    public abstract class NotificationsRegistrarBase : IPlatformNotificationsRegistrar
    {
        private readonly string _platform;
        private string _registrationId;

        protected NotificationsRegistrarBase(string platform)
        {
            _platform = platform;
        }

        public bool IsPushNotificationsEnabled { get; set; }

        public abstract bool PushNotificationsAllowed { get; }

        public abstract bool IsRemoteNotificationsEnabled { get; }

        public abstract void Register(string token);

        public abstract Task Register(bool forceRefresh = false);

        public abstract void UnRegister();

        public abstract void GoToSettings();

        /// <summary>
        /// Registers the device token with the service and keeps the registration id it returns
        /// for Unregistered.
        /// </summary>
        public void Registered(string deviceToken)
        {
            Ioc.TryResolve(out IPlatformSettings platformSettings);
            _registrationId = Ioc.Resolve<IEndpointClient>().RegisterForPushNotifications(deviceToken, platformSettings?.GetDeviceUniqueIdentifier(), _platform, SystemConfiguration.SessionState.SecurityContext.SessionToken);
            IsPushNotificationsEnabled = true;
        }

        public void Unregistered()
        {
            Ioc.Resolve<IEndpointClient>().UnregisterForPushNotifications(_registrationId, SystemConfiguration.SessionState.SecurityContext.SessionToken);
            IsPushNotificationsEnabled = false;
        }
    }
}
