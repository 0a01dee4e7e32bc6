/*
 * Decides where the app goes at launch. A signed-out user's saved session is restored and, if
 * usable, may be confirmed by a biometric prompt and MFA before the main section opens; a
 * signed-in user goes straight on. Init starts RunIt or Load without awaiting them.
 * ApplyQueryAttributes re-enters RunIt with values read from ParameterHelper when an MFA result
 * arrives. Each path ends in Shell navigation to the login page or the main route.
 */
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    public class LoadingViewModel : BaseFormsViewModel, IQueryAttributable
    {
        private bool _showLoading;
        /// <summary>
        /// Gets or sets a value indicating whether [show loading].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show loading]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowLoading { get => _showLoading; set { _showLoading = value; RaisePropertyChanged(nameof(ShowLoading)); } }

        /// <summary>
        /// Defaults to true, so the biometric prompt is shown unless the
        /// biometricRequiredWhenLoading parameter turns it off.
        /// </summary>
        private bool _isBiometricRequired = true;
        /// <summary>
        /// Gets or sets the IsBiometricRequired.
        /// </summary>
        public bool IsBiometricRequired { get => _isBiometricRequired; set => SetProperty(ref _isBiometricRequired, value); }

        /// <summary>
        /// Inits this instance.
        /// </summary>
        public override async Task Init()
        {
            ShowLoading = true;
            Log.Debug("[LoadingViewModel] Start");
            if (!SystemConfiguration.SessionState.IsAuthenticated)
            {
                #region Try To login using secure saved session.
                (LoginModel model, bool sessionUsable, LoginResult result) = await LoginHelper.Instance
                                                       .RestoreSavedSession();
                // The discard starts RunIt without awaiting it, so Init logs its end while the
                // prompt or navigation is still pending, and RunIt's exceptions do not reach
                // Init's caller.
                _ = RunIt((model, sessionUsable, result));
                #endregion
            }
            else
            {
                _ = Load();
            }
            Log.Debug("[LoadingViewModel] Start End");
        }

        public async Task RunIt((LoginModel, bool, LoginResult) result)
        {
            (LoginModel model, bool sessionUsable, LoginResult loginResult) = result;
            // A saved session that is not usable sends the user straight to the login page.
            if (!sessionUsable)
            {
                await Shell.Current.GoToAsync("//loginpage");
                return;
            }

            // A missing stored value becomes an empty string, which the check below treats as
            // having no biometric credential.
            string secureBiometric = await SecureStorage.GetAsync(SystemConfiguration.SECURE_BIOMETRIC_KEY) ?? string.Empty;

            bool isBiometricEnabled = Ioc.Resolve<IPlatformSettings>().GetBooleanValue(SystemConfiguration.IS_BIOMETRIC_ENABLED_KEY);

            // The prompt runs only when all three conditions hold; otherwise the flow goes on to
            // the MFA check or to Load.
            if (IsBiometricRequired && !string.IsNullOrEmpty(secureBiometric) && isBiometricEnabled)
            {
                var config = new AuthenticationRequestConfiguration(
                    TextProvider.GetText<LoginViewModel>("BiometricLoginText"),
                    TextProvider.GetText<LoginViewModel>("BiometricLoginSubTitle"));
                // The prompt runs on the main thread. A null result, or any status other than
                // Succeeded, counts as a failure.
                var fingerprintAuthenticationResult = await Device.InvokeOnMainThreadAsync(() => CrossFingerprint.Current.AuthenticateAsync(config));
                if (fingerprintAuthenticationResult == null || fingerprintAuthenticationResult.Status != FingerprintAuthenticationResultStatus.Succeeded)
                {
                    // Sets biometricRequiredWhenLogin to false before going to the login page.
                    ParameterHelper.Instance.SetParameter("biometricRequiredWhenLogin", false);
                    await Shell.Current.GoToAsync("//loginpage");
                    return;
                }
            }
            // A session that needs MFA is handed to LoginHelper with a callback that opens
            // MFAViewModel, and Load is not reached on this path.
            if (loginResult == LoginResult.IncompleteMFA)
            {
                await LoginHelper.Instance.HandleMfa(model, () => ShowViewModel<MFAViewModel>());
                return;
            }

            await Load(model);
        }

        /// <summary>
        /// Loads the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        private async Task Load(LoginModel model = null)
        {
            // With no model, the current session, already signed in, is wrapped with result
            // Success, which opens the main section below.
            if (model == null)
            {
                model = new LoginModel
                {
                    Result = LoginResult.Success,
                    ReturnedAccount = SystemConfiguration.SessionState.Parent,
                    SecurityToken = SystemConfiguration.SessionState.SecurityContext.SessionToken
                };
            }

            CancellationTokenSource cts = new CancellationTokenSource();
            ParameterHelper.Instance.TryGetParameter("ignoreMissingProfileInfo", out bool _);
           
            if (cts.IsCancellationRequested)
            {
                await Shell.Current.GoToAsync("//loginpage");
                return;
            }
            
            // Only LoginResult.Undefined leads to the login page. Every other result opens the
            // main route; for example, the Success model built above goes to ///main.
            if (model.Result == LoginResult.Undefined)
            {
                await Shell.Current.GoToAsync("//loginpage");
            }
            else
            {
                await Shell.Current.GoToAsync("///main");
            }
        }

        /// <summary>
        /// Applies the query attributes.
        /// </summary>
        /// <param name="query">The query.</param>
        public async void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            // This flag is read before any RunIt call below, so a false value skips the biometric
            // prompt on that run.
            if (ParameterHelper.Instance.TryGetParameter("biometricRequiredWhenLoading", out bool isBiometricRequired))
            {
                IsBiometricRequired = isBiometricRequired;
            }

            // Without an mfaResult parameter the method stops here, having changed at most the
            // biometric flag.
            if (!ParameterHelper.Instance.TryGetParameter("mfaResult", out LoginResult mfaResult)) return;

            // If the MFA fails, start it over.
            if (mfaResult != LoginResult.Success)
            {
                // Passing sessionUsable false makes RunIt go straight to the login page.
                await RunIt((null, false, LoginResult.Undefined));
                return;
            }

            // The optional mfaAction value is tracked under the key Action, and the event name
            // embeds the result, for example "[LoadingViewModel] MFA Result Success".
            var prop = new Dictionary<string, string>();
            if (ParameterHelper.Instance.TryGetParameter("mfaAction", out string action))
            {
                prop.Add("Action", action);
            }
            Ioc.TryResolve<IEventTracker>(out var eventTracker);
            eventTracker?.TrackEvent($"[{nameof(LoadingViewModel)}] MFA Result {mfaResult}", prop);
            // After a successful MFA, RunIt resumes with the stored model marked usable. The
            // biometric check may run again, and with result Success the flow reaches Load.
            if (!ParameterHelper.Instance.TryGetParameter("mfaLoginModel", out LoginModel loginModel)) return;

            await RunIt((loginModel, true, mfaResult));
        }
    }
}
