/*
 * Edits one student's low-balance warning and meal controls, and removes the student.
 * OnParameterChange copies the student's values into the editable properties. SaveCommand checks
 * them with HomeViewModel's rules, sends them, writes the saved values back onto the same Student
 * object and tells home to refresh before closing. RemoveCommand asks for confirmation and removes
 * the student. On success it refreshes home and the flyout and navigates home; other results show
 * their own localized text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using TinyMessenger;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// The settings of one student: the low-balance warning and, where the district allows, the
    /// meal controls. Save sends them (UpdateNotificationSettingsAndMealControls); remove takes
    /// the student off the household after a confirmation. Either way the home page reloads its
    /// students.
    /// </summary>
    public class StudentSettingsViewModel : ParameterViewModel<Student>
    {
        private readonly IMessageDialog _messageDialog;
        private Student _student;
        private decimal _lowBalanceWarningAmount;
        private bool _willReceiveLowBalanceWarning;
        private decimal _dailySpendingLimit;
        private decimal _weeklySpendingLimit;
        private bool _allowAlaCarte;
        private ICommand _saveCommand;
        private ICommand _removeCommand;

        public StudentSettingsViewModel(IMessageDialog messageDialog)
        {
            _messageDialog = messageDialog;
        }

        public Student Student
        {
            get => _student;
            set => SetProperty(ref _student, value);
        }

        public override string Title => Student?.FirstName;

        /// <summary>
        /// Looked up by the student's ClientKey among the session's associated districts; null when
        /// the district is not among them, and every flag below then reads as no access.
        /// </summary>
        public District District => SystemConfiguration.SessionState.AssociatedDistricts?.FirstOrDefault(d => d.DistrictKey == Student?.ClientKey);

        /// <summary>
        /// A null district counts as None, so no meal controls are shown.
        /// </summary>
        public bool HasMealControls => (District?.MealControlAccess ?? MealControlAccess.None) != MealControlAccess.None;

        /// <summary>
        /// View access alone shows the controls without letting them be edited.
        /// </summary>
        public bool CanEditMealControls => District?.MealControlAccess == MealControlAccess.Edit;

        /// <summary>
        /// The access check runs first, so District is non-null whenever MealOptionsEnabled is
        /// read.
        /// </summary>
        public bool CanEditAlaCarte => CanEditMealControls && District.MealOptionsEnabled;

        public decimal LowBalanceWarningAmount
        {
            get => _lowBalanceWarningAmount;
            set => SetProperty(ref _lowBalanceWarningAmount, value);
        }

        public bool WillReceiveLowBalanceWarning
        {
            get => _willReceiveLowBalanceWarning;
            set => SetProperty(ref _willReceiveLowBalanceWarning, value);
        }

        public decimal DailySpendingLimit
        {
            get => _dailySpendingLimit;
            set => SetProperty(ref _dailySpendingLimit, value);
        }

        public decimal WeeklySpendingLimit
        {
            get => _weeklySpendingLimit;
            set => SetProperty(ref _weeklySpendingLimit, value);
        }

        public bool AllowAlaCarte
        {
            get => _allowAlaCarte;
            set => SetProperty(ref _allowAlaCarte, value);
        }

        /// <summary>
        /// Home's rules, in the order home checks them: the first amount that breaks one is refused
        /// with home's message and nothing is sent. Once saved, the student holds the saved values,
        /// so the detail page and settings opened again show them.
        /// </summary>
        public ICommand SaveCommand => _saveCommand ??= new AsyncCommand(async () =>
        {
            // Rules are checked in order: low balance, then daily, then weekly. For example, a bad
            // low-balance amount together with a bad daily limit shows only the low-balance
            // message. The daily and weekly rules also take the district.
            var message = !HomeViewModel.IsLowBalanceAmountValid(LowBalanceWarningAmount) ? HomeViewModel.LowBalanceValidationMessage
                : !HomeViewModel.IsDailyLimitValid(District, DailySpendingLimit) ? HomeViewModel.DailyLimitValidationMessage(District)
                : !HomeViewModel.IsWeeklyLimitValid(District, WeeklySpendingLimit) ? HomeViewModel.WeeklyLimitValidationMessage(District)
                : null;
            if (message != null)
            {
                _messageDialog.SendMessage(message);
                return;
            }

            var saved = false;
            // AllowAlaCarte true gives the code "mealsoralc" and false gives "mealsonly", matching
            // the comparison in OnParameterChange.
            var settings = new StudentSettings
            {
                StudentKey = Student.StudentSID,
                LowBalanceThreshold = LowBalanceWarningAmount,
                EmailLowBalance = WillReceiveLowBalanceWarning,
                DailySpendingLimitAmt = DailySpendingLimit,
                WeeklySpendingLimitAmt = WeeklySpendingLimit,
                LimitMealOptions = AllowAlaCarte ? "mealsoralc" : "mealsonly"
            };
            await this.DoApiWorkAsync(client =>
            {
                client.UpdateNotificationSettingsAndMealControls(Student.ClientKey, settings, SystemConfiguration.SessionState.SecurityContext.SessionToken);
                // Set only after the call returns, so a throw leaves saved false and the screen
                // open with the values unsaved.
                saved = true;
            });

            if (saved)
            {
                // The values are written onto the shared Student instance, so the detail page
                // holding it shows them without a reload.
                Student.LowBalanceWarningAmount = settings.LowBalanceThreshold;
                Student.WillReceiveLowBalanceWarning = settings.EmailLowBalance;
                Student.MealControlDailySpendingLimit = settings.DailySpendingLimitAmt;
                Student.MealControlWeeklySpendingLimit = settings.WeeklySpendingLimitAmt;
                Student.MealOption = settings.LimitMealOptions;
                // RefreshHomeMessage makes the home page reload its students; nothing is published
                // when no hub is resolved.
                Ioc.Resolve<ITinyMessengerHub>()?.Publish(new RefreshHomeMessage(this));
                await PopViewModel();
            }
        });

        public ICommand RemoveCommand => _removeCommand ??= new AsyncCommand(async () =>
        {
            if (!await _messageDialog.ConfirmAsync(TextProvider.GetText<StudentSettingsViewModel>("RemoveStudentConfirm", Student.FirstName)))
                return;

            // Nullable so a failed call, which never assigns it, shows nothing rather than any
            // result's text.
            RemoveStudentResult? result = null;
            await this.DoApiWorkAsync(client =>
            {
                result = client.RemoveStudent(Student.ClientKey, Student.StudentSID, SystemConfiguration.SessionState.SecurityContext.SessionToken);
            });

            if (result == RemoveStudentResult.Removed)
            {
                var hub = Ioc.Resolve<ITinyMessengerHub>();
                hub?.Publish(new RefreshHomeMessage(this));
                hub?.Publish(new UpdateFlyoutMessage(this));
                // The absolute route leaves both this page and the removed student's detail page.
                await Shell.Current.GoToAsync("//main/home");
            }
            else if (result != null)
            {
                // The answer names why the student stays, e.g. PendingBalanceTransferRequests.
                _messageDialog.SendMessage(TextProvider.GetText<StudentSettingsViewModel>(result.ToString()));
            }
        });

        protected override Task OnParameterChange(Student parameter)
        {
            Student = parameter;
            LowBalanceWarningAmount = parameter.LowBalanceWarningAmount;
            WillReceiveLowBalanceWarning = parameter.WillReceiveLowBalanceWarning;
            DailySpendingLimit = parameter.MealControlDailySpendingLimit;
            WeeklySpendingLimit = parameter.MealControlWeeklySpendingLimit;
            // The comparison ignores case in the current culture; a null or any other option code
            // means meals only.
            AllowAlaCarte = string.Compare("mealsoralc", parameter.MealOption, StringComparison.CurrentCultureIgnoreCase) == 0;
            // An empty name notifies every property, so the derived District, Title and
            // meal-control flags refresh for the new student.
            RaisePropertyChanged(string.Empty);
            return Task.CompletedTask;
        }
    }
}
