using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.Models;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Asks the signed-in parent for a mobile phone number, or to be asked no more. Home waits on
    /// FinishSource until this screen is left.
    /// </summary>
    public class MissingPhoneViewModel : ParameterViewModel<MissingProfileInfoParameter>
    {
        #region Variable Declarations

        private MissingProfileInfoParameter _parameter;
        private string _mobilePhone;
        private ICommand _saveCommand;
        private ICommand _dismissCommand;

        #endregion

        #region Properties

        public string MobilePhone
        {
            get => _mobilePhone;
            set
            {
                SetProperty(ref _mobilePhone, value);
                ((AsyncCommand)SaveCommand).ChangeCanExecute();
            }
        }

        #endregion

        #region Commands

        public ICommand SaveCommand => _saveCommand ??= new AsyncCommand(async () =>
        {
            _parameter.Profile.MobilePhone = MobilePhone;
            if (await this.SaveProfileAsync(_parameter.Profile))
            {
                await PopModalViewModel();
            }
        }, () => !string.IsNullOrEmpty(MobilePhone));

        /// <summary>
        /// Home reads the dismissal on every refresh, so the prompt does not come back.
        /// </summary>
        public ICommand DismissCommand => _dismissCommand ??= new AsyncCommand(async () =>
        {
            Ioc.Resolve<IPlatformSettings>().SetBooleanValue(SystemConfiguration.DISMISS_MOBILE_PHONE_PROMPT_KEY, true);
            await PopModalViewModel();
        });

        #endregion

        #region Methods

        /// <summary>
        /// Lets home go on; called however the screen is left.
        /// </summary>
        public void SetTcs()
        {
            _parameter?.FinishSource?.TrySetResult(true);
        }

        public Task HandleBackPress()
        {
            return PopModalViewModel();
        }

        protected override Task OnParameterChange(MissingProfileInfoParameter parameter)
        {
            _parameter = parameter;
            return Task.CompletedTask;
        }

        #endregion
    }
}
