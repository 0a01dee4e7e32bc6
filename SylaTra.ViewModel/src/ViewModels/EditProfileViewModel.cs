using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Service;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.Models;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// The parent's profile, loaded anew on every appearance: name, email and mobile phone to edit
    /// and save, the Family Pass membership below them, whose drawer turns auto-renew off and on
    /// or changes its payment method, and the deletion of the account.
    /// </summary>
    public class EditProfileViewModel : RefreshableParameterViewModel<ProfileDetailViewModelParameters>
    {
        #region Variable Declarations

        private IMessageDialog _messageDialog;
        private ParentProfile _profile;
        private FamilyPassEditProfile _familyPass;
        private ICommand _saveCommand;
        private ICommand _deleteAccountCommand;
        private IList<IStep> _drawerSteps;
        private bool _drawerOpen;
        private int _drawerStep;
        private List<PaymentMethod> _paymentMethods;
        private PaymentMethod _selectedPaymentMethod;
        private string _cardVerificationCode;
        private bool _displayCvv;
        private ICommand _autoRenewCommand;
        private ICommand _turnOffAutoRenewCommand;
        private ICommand _cancelRegistrationCommand;
        private ICommand _changePaymentMethodCommand;
        private ICommand _paymentMethodTappedCommand;
        private ICommand _doneCommand;
        private ICommand _cancelCommand;

        #endregion

        #region Constructor

        public EditProfileViewModel()
        {
            Ioc.TryResolve(out _messageDialog);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set when the Family Pass confirmation's manage membership opened this screen; the page
        /// then scrolls down to the membership.
        /// </summary>
        public bool IsRedirectedFromFamilyPass { get; private set; }

        public ParentProfile Profile
        {
            get => _profile;
            set => SetProperty(ref _profile, value);
        }

        /// <summary>
        /// Null when the parent has no Family Pass.
        /// </summary>
        public FamilyPassEditProfile FamilyPass
        {
            get => _familyPass;
            set => SetProperty(ref _familyPass, value);
        }

        /// <summary>
        /// DrawerStep indexes this list: 0 confirms turning auto-renew off, 1 lists the payment
        /// methods, 2 asks for the security code, 3 shows the pass that renews, 4 the pass that
        /// doesn't.
        /// </summary>
        public IList<IStep> DrawerSteps
        {
            get => _drawerSteps;
            set => SetProperty(ref _drawerSteps, value);
        }

        public bool DrawerOpen
        {
            get => _drawerOpen;
            set => SetProperty(ref _drawerOpen, value);
        }

        public int DrawerStep
        {
            get => _drawerStep;
            set => SetProperty(ref _drawerStep, value);
        }

        public List<PaymentMethod> PaymentMethods
        {
            get => _paymentMethods;
            set => SetProperty(ref _paymentMethods, value);
        }

        public PaymentMethod SelectedPaymentMethod
        {
            get => _selectedPaymentMethod;
            set => SetProperty(ref _selectedPaymentMethod, value);
        }

        public string CardVerificationCode
        {
            get => _cardVerificationCode;
            set => SetProperty(ref _cardVerificationCode, value);
        }

        #endregion

        #region Commands

        public ICommand SaveCommand => _saveCommand ??= new AsyncCommand(async () =>
        {
            if (await this.SaveProfileAsync(Profile))
            {
                _messageDialog?.SendToastMessage(TextProvider.GetText<EditProfileViewModel>("ProfileSaved"));
            }
        });

        /// <summary>
        /// Once the parent confirms and the service has deleted the account, the session ends
        /// without a server logout, since the account is gone.
        /// </summary>
        public ICommand DeleteAccountCommand => _deleteAccountCommand ??= new AsyncCommand(async () =>
        {
            if (!await _messageDialog.ConfirmAsync(TextProvider.GetText<EditProfileViewModel>("DeleteAccountConfirm")))
            {
                return;
            }

            var deleted = false;
            await this.DoApiWorkAsync(client =>
            {
                client.DeleteAccount(SystemConfiguration.SessionState.SecurityContext.SessionToken);
                deleted = true;
            });

            if (deleted)
            {
                Logout(true, TextProvider.GetText<EditProfileViewModel>("AccountDeleted"), true);
            }
        });

        /// <summary>
        /// Opens the drawer of the pass as it is: renewing, or not.
        /// </summary>
        public ICommand AutoRenewCommand => _autoRenewCommand ??= new Command(() =>
        {
            DrawerStep = FamilyPass.FamilyPassCancelRequested ? 4 : 3;
            DrawerOpen = true;
        });

        public ICommand TurnOffAutoRenewCommand => _turnOffAutoRenewCommand ??= new Command(() => DrawerStep = 0);

        public ICommand CancelRegistrationCommand => _cancelRegistrationCommand ??= new AsyncCommand(async () =>
        {
            FamilyPassRegistration registration = null;
            await this.DoApiWorkAsync(client =>
            {
                registration = client.CancelFamilyPassRegistration(SystemConfiguration.SessionState.SecurityContext.SessionToken);
            });

            if (registration != null)
            {
                ShowRegistration(registration);
                DrawerStep = 4;
            }
        });

        /// <summary>
        /// Turning auto-renew on again also goes through the choice of the payment method.
        /// </summary>
        public ICommand ChangePaymentMethodCommand => _changePaymentMethodCommand ??= new Command(() => DrawerStep = 1);

        public ICommand PaymentMethodTappedCommand => _paymentMethodTappedCommand ??= new AsyncCommand<PaymentMethod>(async method =>
        {
            SelectedPaymentMethod = method;
            CardVerificationCode = string.Empty;
            // The cards that need their security code are those checkout asks it for.
            _displayCvv = CheckoutViewModel.NeedsSecurityCode(method);

            if (_displayCvv)
            {
                DrawerStep = 2;
                return;
            }

            await UpdateRegistration();
        });

        /// <summary>
        /// The code is checked as at checkout.
        /// </summary>
        public ICommand DoneCommand => _doneCommand ??= new AsyncCommand(async () =>
        {
            if (!CheckoutViewModel.IsSecurityCodeComplete(SelectedPaymentMethod, CardVerificationCode))
            {
                _messageDialog.SendMessage(TextProvider.GetText<EditProfileViewModel>("SecurityCodeErrorMessage"),
                    TextProvider.GetText<EditProfileViewModel>("a1MDnZ2umo"));
                return;
            }

            await UpdateRegistration();
        });

        public ICommand CancelCommand => _cancelCommand ??= new Command(() => DrawerOpen = false);

        #endregion

        #region Methods

        public override async Task Start()
        {
            await base.Start();
            await Refresh();
        }

        public override Task Refresh(bool showLoadingIndicator)
        {
            return this.DoApiWorkAsync(client =>
            {
                var token = SystemConfiguration.SessionState.SecurityContext.SessionToken;
                Profile = client.LoadMobileParentProfile(token);
                PaymentMethods = client.GetPaymentMethods(token, null).ToList();
                ShowRegistration(client.GetFamilyPassRegistration(token));
            });
        }

        /// <summary>
        /// The renewal is paid with the chosen method, and its code when the method needs one.
        /// </summary>
        private async Task UpdateRegistration()
        {
            FamilyPassRegistration registration = null;
            await this.DoApiWorkAsync(client =>
            {
                registration = client.UpdateFamilyPassRegistration(SystemConfiguration.SessionState.SecurityContext.SessionToken,
                    SelectedPaymentMethod.PaymentMethodKey, _displayCvv ? CardVerificationCode : null);
            });

            if (registration != null)
            {
                ShowRegistration(registration);
                DrawerStep = 3;
            }
        }

        /// <summary>
        /// Shows the pass of the registration, with the method it renews with, in the section and
        /// in the drawer that holds it.
        /// </summary>
        private void ShowRegistration(FamilyPassRegistration registration)
        {
            var familyPass = registration?.FamilyPass?.Cast<FamilyPassEditProfile>();
            if (familyPass != null)
            {
                familyPass.PaymentMethodText = PaymentMethods?.FirstOrDefault(m => m.PaymentMethodKey == familyPass.PaymentMethodKey)?.PaymentOptionAccountNumberText;
            }

            FamilyPass = familyPass;
            DrawerSteps = new List<IStep>
            {
                new TextDrawer(),
                new ProfilePaymentMethodDrawer(),
                new ProfileCvvRequiredDrawer(),
                new AutoRenewEnabledDrawer(familyPass),
                new AutoRenewDisabledDrawer()
            };
        }

        protected override Task OnParameterChange(ProfileDetailViewModelParameters parameter)
        {
            IsRedirectedFromFamilyPass = parameter.IsRedirectedFromFamilyPass;
            return Task.CompletedTask;
        }

        #endregion
    }
}
