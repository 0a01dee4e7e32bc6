using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.ViewModels;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Shown once the sign-up has created the account and signed in with it. SignUpViewModel leaves
    /// its account step under "account"; continuing opens the main tabs.
    /// </summary>
    public class SignUpCompleteViewModel : BaseFormsViewModel
    {
        private ICommand _continueCommand;

        public SignUpCompleteViewModel()
        {
            Account = ParameterHelper.Instance.GetParameter<AccountInfoStep>("account");
        }

        public AccountInfoStep Account { get; }

        public string Message => TextProvider.GetText<SignUpViewModel>("AccountCreated");

        public ICommand ContinueCommand => _continueCommand ??= new AsyncCommand(async () =>
        {
            await Shell.Current.GoToAsync("///main");
        });
    }
}
