using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Helpers;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// The parent's profile, loaded anew on every appearance: name, email and mobile phone to edit
    /// and save, the Family Pass membership below them, and the deletion of the account.
    /// </summary>
    public class EditProfileViewModel : RefreshableParameterViewModel<ProfileDetailViewModelParameters>
    {
        #region Variable Declarations

        private IMessageDialog _messageDialog;
        private ParentProfile _profile;
        private FamilyPass _familyPass;
        private ICommand _saveCommand;
        private ICommand _deleteAccountCommand;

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
        public FamilyPass FamilyPass
        {
            get => _familyPass;
            set => SetProperty(ref _familyPass, value);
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
                FamilyPass = client.GetFamilyPassRegistration(token)?.FamilyPass;
            });
        }

        protected override Task OnParameterChange(ProfileDetailViewModelParameters parameter)
        {
            IsRedirectedFromFamilyPass = parameter.IsRedirectedFromFamilyPass;
            return Task.CompletedTask;
        }

        #endregion
    }
}
