using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using static SylaTra.Application.Common.SystemConfiguration;
using Xamarin.Forms;
using AsyncCommand = SylaTra.Application.Common.AsyncCommand;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Meal money auto pay of one district at a time: the schedule as stored, the billing account
    /// whose payment method the drawer changes, the balance that sets off a payment (set in the
    /// drawer) and the amount paid for each student, saved with UpdateAutoPaySettings.
    /// </summary>
    public class MealMoneyAutoPaySettingsViewModel : BaseFormsViewModel
    {
        private readonly IMessageDialog _messageDialog;
        private District _selectedDistrict;
        private AutoPaySettings _settings;
        private ICommand _saveCommand;
        private List<PaymentMethod> _paymentMethods;
        private bool _drawerOpen;
        private int _drawerStep;
        private ICommand _paymentMethodsCommand;
        private ICommand _lowThresholdCommand;
        private ICommand _paymentMethodTappedCommand;
        private ICommand _closeDrawerCommand;

        public MealMoneyAutoPaySettingsViewModel()
        {
            _messageDialog = Ioc.Resolve<IMessageDialog>();
            // DrawerStep indexes this list: 0 the payment methods, 1 the low balance threshold.
            DrawerSteps = new List<IStep>
            {
                new PaymentMethodsDrawer(),
                new LowThresholdDrawer()
            };
        }

        public IList<IStep> DrawerSteps { get; }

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

        /// <summary>
        /// The parent's payment methods, for the billing account.
        /// </summary>
        public List<PaymentMethod> PaymentMethods
        {
            get => _paymentMethods;
            set => SetProperty(ref _paymentMethods, value);
        }

        /// <summary>
        /// The districts of the household's students.
        /// </summary>
        public List<District> Districts => SessionState.AssociatedDistricts.Where(d => SessionState.Students.Any(s => s.ClientKey == d.DistrictKey)).ToList();

        /// <summary>
        /// Choosing another district loads its settings; the picker setting the same one again
        /// loads nothing.
        /// </summary>
        public District SelectedDistrict
        {
            get => _selectedDistrict;
            set
            {
                if (SetProperty(ref _selectedDistrict, value))
                {
                    LoadSettings();
                }
            }
        }

        public AutoPaySettings Settings
        {
            get => _settings;
            set => SetProperty(ref _settings, value);
        }

        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new AsyncCommand(async () =>
        {
            string status = null;
            await this.DoApiWorkAsync(client =>
            {
                status = client.UpdateAutoPaySettings(Settings.ClientKey, Settings, SessionState.SecurityContext.SessionToken);
            });

            if (status != null)
            {
                _messageDialog.SendMessage(TextProvider.GetText<MealMoneyAutoPaySettingsViewModel>("SettingsSaved"));
            }
        }));

        public ICommand PaymentMethodsCommand => _paymentMethodsCommand ?? (_paymentMethodsCommand = new Command(() =>
        {
            DrawerStep = 0;
            DrawerOpen = true;
        }));

        public ICommand LowThresholdCommand => _lowThresholdCommand ?? (_lowThresholdCommand = new Command(() =>
        {
            DrawerStep = 1;
            DrawerOpen = true;
        }));

        /// <summary>
        /// The billing account is the autopay subscription that pays; the chosen method is saved
        /// on it at once, without a security code as for scheduled payments, and read back.
        /// </summary>
        public ICommand PaymentMethodTappedCommand => _paymentMethodTappedCommand ?? (_paymentMethodTappedCommand = new AsyncCommand<PaymentMethod>(async method =>
        {
            var settings = Settings;
            await this.DoApiWorkAsync(client =>
            {
                client.UpdateAutopaySubscriptionPaymentMethod(settings.BillingAcctKey, method.PaymentMethodKey, string.Empty, settings.ClientKey, SessionState.SecurityContext.SessionToken);
                settings.BillingAcctDesc = client.GetAutopaySubscriptionByKey(settings.BillingAcctKey, settings.ClientKey, SessionState.SecurityContext.SessionToken)?.PaymentMethodShortDesc;
            });
            CloseDrawerCommand.Execute(null);
        }));

        /// <summary>
        /// The settings hold no change notifications, so what the drawer changed is shown again.
        /// </summary>
        public ICommand CloseDrawerCommand => _closeDrawerCommand ?? (_closeDrawerCommand = new Command(() =>
        {
            DrawerOpen = false;
            RaisePropertyChanged(nameof(Settings));
        }));

        public override async Task Start()
        {
            await base.Start();
            SelectedDistrict = Districts.FirstOrDefault();
        }

        private async void LoadSettings()
        {
            AutoPaySettings settings = null;
            await this.DoApiWorkAsync(client =>
            {
                var token = SessionState.SecurityContext.SessionToken;
                settings = client.GetAutopaySettings(SelectedDistrict.DistrictKey, token);
                if (!string.IsNullOrEmpty(settings.BillingAcctKey))
                {
                    settings.BillingAcctDesc = client.GetAutopaySubscriptionByKey(settings.BillingAcctKey, settings.ClientKey, token)?.PaymentMethodShortDesc;
                }
                PaymentMethods = client.GetPaymentMethods(token, settings.ClientKey).ToList();
            });
            Settings = settings;
        }
    }
}
