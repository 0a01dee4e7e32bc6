using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Region = SylaTra.Application.Common.Models.Region;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Signs the parent in with user name and password (through MFA when the login asks for it),
    /// keeps the biometric sign-in choice for the next start, and resets a forgotten password: a PIN
    /// is sent for the user name, then the PIN and the new password reset it.
    /// </summary>
    public class LoginViewModel : BaseFormsViewModel
    {
        private readonly IMessageDialog _messageDialog;
        private readonly IPlatformSettings _platformSettings;
        private string _userName;
        private string _password;
        private bool _isBiometricEnabled;
        private bool _isResettingPassword;
        private string _pin;
        private string _newPassword;
        private ICommand _loginCommand;
        private ICommand _forgotPasswordCommand;
        private ICommand _resetPasswordCommand;
        private ICommand _cancelResetCommand;
        private ICommand _signUpCommand;

        public LoginViewModel(IMessageDialog messageDialog)
        {
            _messageDialog = messageDialog;
            Ioc.TryResolve(out _platformSettings);
            _isBiometricEnabled = _platformSettings?.GetBooleanValue(SystemConfiguration.IS_BIOMETRIC_ENABLED_KEY) ?? false;
        }

        public string UserName { get => _userName; set => SetProperty(ref _userName, value); }

        public string Password { get => _password; set => SetProperty(ref _password, value); }

        /// <summary>
        /// Saved at the next successful sign-in; the loading page then asks for a fingerprint
        /// before it restores the session.
        /// </summary>
        public bool IsBiometricEnabled { get => _isBiometricEnabled; set => SetProperty(ref _isBiometricEnabled, value); }

        public bool IsResettingPassword { get => _isResettingPassword; set => SetProperty(ref _isResettingPassword, value); }

        public string Pin { get => _pin; set => SetProperty(ref _pin, value); }

        public string NewPassword { get => _newPassword; set => SetProperty(ref _newPassword, value); }

        public ICommand LoginCommand => _loginCommand ??= new AsyncCommand(async () =>
        {
            IsBusy = true;
            LoginModel model = await LoginHelper.Instance.Auth(UserName, Password);
            Log.Debug($"[LoginViewModel] LoginCommand. {model.Result}");

            if (model.Result is LoginResult.Success or LoginResult.IncompleteMFA)
            {
                _platformSettings?.SetBooleanValue(SystemConfiguration.IS_BIOMETRIC_ENABLED_KEY, IsBiometricEnabled);
                if (IsBiometricEnabled)
                    await SecureStorage.SetAsync(SystemConfiguration.SECURE_BIOMETRIC_KEY, UserName);
                else
                    SecureStorage.Remove(SystemConfiguration.SECURE_BIOMETRIC_KEY);
            }

            switch (model.Result)
            {
                case LoginResult.Success:
                    Password = string.Empty;
                    await Shell.Current.GoToAsync("///main");
                    break;
                // The MFA screen hands its result to the loading page, which opens the main tabs.
                case LoginResult.IncompleteMFA:
                    await LoginHelper.Instance.HandleMfa(model, () => ShowViewModel<MFAViewModel>());
                    break;
                default:
                    _messageDialog.SendMessage(TextProvider.GetText<LoginViewModel>(model.Result.ToString()));
                    break;
            }
            IsBusy = false;
        });

        /// <summary>
        /// Sends a reset PIN for the user name entered.
        /// </summary>
        public ICommand ForgotPasswordCommand => _forgotPasswordCommand ??= new AsyncCommand(async () =>
        {
            if (string.IsNullOrEmpty(UserName))
            {
                _messageDialog.SendMessage(TextProvider.GetText<LoginViewModel>("UserNameRequired"));
                return;
            }

            RequestPasswordResetPINResult result = RequestPasswordResetPINResult.Failed;
            await this.DoApiWorkAsync(client => result = client.RequestPasswordResetPIN(ResetPasswordType.Email, UserName, _platformSettings?.GetDeviceUniqueIdentifier()));

            if (result == RequestPasswordResetPINResult.Failed)
            {
                _messageDialog.SendMessage(TextProvider.GetText<LoginViewModel>("PinRequestFailed"));
                return;
            }

            Pin = NewPassword = string.Empty;
            IsResettingPassword = true;
        });

        /// <summary>
        /// Checks the PIN, creates a reset key for the user name and sets the new password. On
        /// success the parent signs in with the new password.
        /// </summary>
        public ICommand ResetPasswordCommand => _resetPasswordCommand ??= new AsyncCommand(async () =>
        {
            string deviceId = _platformSettings?.GetDeviceUniqueIdentifier();
            string message = null;
            ResetPasswordResult result = ResetPasswordResult.Unknown;
            await this.DoApiWorkAsync(client =>
            {
                if (!client.ValidatePasswordResetCode(Pin, deviceId).IsValid)
                {
                    message = TextProvider.GetText<LoginViewModel>("InvalidPin");
                    return;
                }

                SecurityQuestionValidationResult key = client.CreatePasswordResetKey(UserName, deviceId);
                if (!key.Validated)
                {
                    message = TextProvider.GetText<LoginViewModel>("ResetKeyFailed");
                    return;
                }

                result = client.ResetPassword(key.PasswordResetKey, NewPassword, UserName, deviceId);
                message = TextProvider.GetText<LoginViewModel>(result == ResetPasswordResult.Success ? "PasswordResetSuccess" : "PasswordResetFailed");
            });

            if (message != null)
                _messageDialog.SendMessage(message);

            if (result == ResetPasswordResult.Success)
            {
                Password = string.Empty;
                IsResettingPassword = false;
            }
        });

        public ICommand CancelResetCommand => _cancelResetCommand ??= new Command(() => IsResettingPassword = false);

        /// <summary>
        /// Sign-up starts with the regions and security questions it offers.
        /// </summary>
        public ICommand SignUpCommand => _signUpCommand ??= new AsyncCommand(async () =>
        {
            IEnumerable<Region> regions = null;
            IDictionary<string, string> questions = null;
            await this.DoApiWorkAsync(client =>
            {
                regions = client.GetRegions();
                questions = client.GetSecurityQuestionList();
            });
            if (regions == null || questions == null)
                return;
            ParameterHelper.Instance.SetParameter("regions", regions);
            ParameterHelper.Instance.SetParameter("questions", questions);
            await ShowViewModel<SignUpViewModel>();
        });
    }
}
