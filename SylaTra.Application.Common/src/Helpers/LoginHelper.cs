using System;
using System.Threading.Tasks;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;

namespace SylaTra.Application.Common.Helpers
{
    /// <summary>
    /// Signs in and restores a saved session through IEndpointClient. A successful sign-in starts
    /// the session, with the parent's profile, and keeps its token in the platform settings for
    /// the next start.
    /// </summary>
    public class LoginHelper
    {
        public static LoginHelper Instance { get; } = new LoginHelper();

        public Task<LoginModel> Auth(string userName, string password)
        {
            return Task.Run(() =>
            {
                Ioc.TryResolve(out IPlatformSettings platformSettings);
                LoginModel model = Ioc.Resolve<IEndpointClient>().Login(userName, password, true, platformSettings?.GetAppVersion(), GetDeviceDescription(platformSettings));

                if (model.Result == LoginResult.Success)
                    StartSession(model, platformSettings);

                return model;
            });
        }

        /// <summary>
        /// Signs in again with the saved token. sessionUsable is true when the session is restored
        /// or only awaits MFA; false (no saved token, refused, or unreachable) means the login
        /// page.
        /// </summary>
        public Task<(LoginModel model, bool sessionUsable, LoginResult result)> RestoreSavedSession()
        {
            return Task.Run(() =>
            {
                Ioc.TryResolve(out IPlatformSettings platformSettings);
                string token = platformSettings?.GetValue(SystemConfiguration.SESSION_TOKEN_KEY);

                if (string.IsNullOrEmpty(token))
                    return (null, false, LoginResult.Undefined);

                try
                {
                    LoginModel model = Ioc.Resolve<IEndpointClient>().TokenAuth(token, platformSettings.GetAppVersion(), GetDeviceDescription(platformSettings));

                    if (model.Result == LoginResult.Success)
                        StartSession(model, platformSettings);
                    else if (model.Result != LoginResult.IncompleteMFA)
                        platformSettings.SetValue(SystemConfiguration.SESSION_TOKEN_KEY, string.Empty);

                    return (model, model.Result == LoginResult.Success || model.Result == LoginResult.IncompleteMFA, model.Result);
                }
                catch (Exception ex)
                {
                    Log.Error("[LoginHelper] RestoreSavedSession failed.", ex);
                    return (null, false, LoginResult.CommunicationError);
                }
            });
        }

        /// <summary>
        /// Leaves the login model under "mfaLoginModel" for the MFA screen, then opens it.
        /// </summary>
        public async Task HandleMfa(LoginModel model, Func<Task> showMfa)
        {
            ParameterHelper.Instance.SetParameter("mfaLoginModel", model);
            await showMfa();
        }

        /// <summary>
        /// Checks the code sent for a login that awaits MFA; a success starts the session as Auth
        /// does.
        /// </summary>
        public Task<LoginModel> VerifyMfa(string token, string requestId, string code)
        {
            return Task.Run(() =>
            {
                Ioc.TryResolve(out IPlatformSettings platformSettings);
                LoginModel model = Ioc.Resolve<IEndpointClient>().VerifyMfaCode(token, requestId, code, true);

                if (model.Result == LoginResult.Success)
                    StartSession(model, platformSettings);

                return model;
            });
        }

        /// <summary>
        /// Also loads the session's students, districts and basket key, which the main tabs read
        /// from the start, and registers the device's push token for the session.
        /// </summary>
        private static void StartSession(LoginModel model, IPlatformSettings platformSettings)
        {
            IEndpointClient client = Ioc.Resolve<IEndpointClient>();
            SystemConfiguration.SessionState.Students = client.GetStudents(model.SecurityToken);
            SystemConfiguration.SessionState.AssociatedDistricts = client.GetAssociatedDistricts(model.SecurityToken);
            SystemConfiguration.SessionState.Basket = new Basket { BasketKey = client.GetBasketKey(model.SecurityToken) };
            SystemConfiguration.SessionState.SecurityContext.SessionToken = model.SecurityToken;
            SystemConfiguration.SessionState.Parent = model.ReturnedAccount;
            model.ReturnedAccount.Profile = client.LoadMobileParentProfile(model.SecurityToken);
            SystemConfiguration.SessionState.IsAuthenticated = true;
            // The card security code rule ("all", "none" or "unverified") that the payment screens read.
            SystemConfiguration.SessionState.EnableCreditCardCVV = client.GetFeatureFlagValue(FeatureFlags.Common.FeatureFlags.EnableCreditCardCVV, model.SecurityToken, null);
            platformSettings?.SetValue(SystemConfiguration.SESSION_TOKEN_KEY, model.SecurityToken);
            if (Ioc.TryResolve(out IPlatformNotificationsRegistrar registrar))
                registrar.Register();
        }

        public static string GetDeviceDescription(IPlatformSettings platformSettings)
        {
            return $"{platformSettings?.GetDeviceManufacturer()} {platformSettings?.GetDeviceModel()}";
        }
    }
}
