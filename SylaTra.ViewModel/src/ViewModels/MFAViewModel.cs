using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// The second sign-in step for a login that awaits MFA (LoginHelper.HandleMfa leaves its model
    /// under "mfaLoginModel"). The parent picks how to receive a code (VerificationStep), then
    /// enters it (the step is the MFAModel that SendMfaCode returned). The result goes to the
    /// loading page as "mfaResult", "mfaAction" and "mfaLoginModel".
    /// </summary>
    public class MFAViewModel : BaseFormsViewModel
    {
        private readonly IMessageDialog _messageDialog;
        private readonly LoginModel _loginModel;
        private IList<object> _steps = new List<object> { new VerificationStep() };
        private MFAModel _mfaModel;
        private string _type;
        private string _code;
        private ICommand _sendCodeCommand;
        private ICommand _verifyCommand;

        public MFAViewModel(IMessageDialog messageDialog)
        {
            _messageDialog = messageDialog;
            _loginModel = ParameterHelper.Instance.GetParameter<LoginModel>("mfaLoginModel");
        }

        public IList<object> Steps { get => _steps; set => SetProperty(ref _steps, value); }

        public string Code { get => _code; set => SetProperty(ref _code, value); }

        /// <summary>
        /// Sends the code the way given ("sms" or "email"), then shows the code step.
        /// </summary>
        public ICommand SendCodeCommand => _sendCodeCommand ??= new AsyncCommand<string>(async type =>
        {
            _type = type;
            await this.DoApiWorkAsync(client => _mfaModel = client.SendMfaCode(_loginModel.SecurityToken, type, LoginHelper.GetDeviceDescription(Ioc.Resolve<IPlatformSettings>())));

            if (_mfaModel != null)
                Steps = new List<object> { _mfaModel };
        });

        /// <summary>
        /// A wrong code can be entered again; any other result, a success starting the session,
        /// goes to the loading page.
        /// </summary>
        public ICommand VerifyCommand => _verifyCommand ??= new AsyncCommand(async () =>
        {
            IsBusy = true;
            LoginModel model = await LoginHelper.Instance.VerifyMfa(_loginModel.SecurityToken, _mfaModel.RequestId, Code);
            IsBusy = false;

            if (model.Result == LoginResult.InvalidOTP)
            {
                _messageDialog.SendMessage(TextProvider.GetText<MFAViewModel>("InvalidCode"));
                return;
            }

            // The loading page takes the result once it is shown, so its own navigation does not
            // run inside this one. This page leaves the login stack, and the fresh sign-in is not
            // checked with a fingerprint again.
            await Shell.Current.Navigation.PopAsync(false);
            await Shell.Current.GoToAsync("//loading");
            ParameterHelper.Instance.SetParameter("biometricRequiredWhenLoading", false);
            ParameterHelper.Instance.SetParameter("mfaResult", model.Result);
            ParameterHelper.Instance.SetParameter("mfaAction", _type);
            ParameterHelper.Instance.SetParameter("mfaLoginModel", model);
            (Shell.Current.CurrentPage.BindingContext as IQueryAttributable)?.ApplyQueryAttributes(new Dictionary<string, string>());
        });
    }
}
