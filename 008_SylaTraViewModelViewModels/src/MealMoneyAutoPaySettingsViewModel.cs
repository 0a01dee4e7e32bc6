using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using static SylaTra.Application.Common.SystemConfiguration;
using AsyncCommand = SylaTra.Application.Common.AsyncCommand;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Meal money auto pay of one district at a time: the balance that sets off a payment and the
    /// amount paid for each student, saved with UpdateAutoPaySettings.
    /// </summary>
    public class MealMoneyAutoPaySettingsViewModel : BaseFormsViewModel
    {
        private readonly IMessageDialog _messageDialog;
        private District _selectedDistrict;
        private AutoPaySettings _settings;
        private ICommand _saveCommand;

        public MealMoneyAutoPaySettingsViewModel()
        {
            _messageDialog = Ioc.Resolve<IMessageDialog>();
        }

        /// <summary>
        /// The districts of the household's students.
        /// </summary>
        public List<District> Districts => SessionState.AssociatedDistricts.Where(d => SessionState.Students.Any(s => s.ClientKey == d.DistrictKey)).ToList();

        /// <summary>
        /// Choosing a district loads its settings.
        /// </summary>
        public District SelectedDistrict
        {
            get => _selectedDistrict;
            set
            {
                SetProperty(ref _selectedDistrict, value);
                LoadSettings();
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
                settings = client.GetAutopaySettings(SelectedDistrict.DistrictKey, SessionState.SecurityContext.SessionToken);
            });
            Settings = settings;
        }
    }
}
