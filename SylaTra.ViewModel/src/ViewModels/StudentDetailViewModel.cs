/*
 * Shows one student and that student's meal history. OnParameterChange stores the student, raises
 * Title so the first name appears, and then fetches the meal history by the student's district key
 * and ID. Settings opens StudentSettingsViewModel with this same Student object, so values saved
 * there show here too.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// One student: the balance and the meal history, from where the student's settings open.
    /// </summary>
    public class StudentDetailViewModel : ParameterViewModel<StudentDetailViewModelParameters>
    {
        private Student _student;
        private List<MealHistoryModel> _mealHistory;
        private ICommand _settingsCommand;

        public Student Student
        {
            get => _student;
            set => SetProperty(ref _student, value);
        }

        public override string Title => Student?.FirstName;

        public List<MealHistoryModel> MealHistory
        {
            get => _mealHistory;
            set => SetProperty(ref _mealHistory, value);
        }

        public ICommand SettingsCommand => _settingsCommand ??= new AsyncCommand(() => ShowViewModel<StudentSettingsViewModel>(Student));

        protected override async Task OnParameterChange(StudentDetailViewModelParameters parameter)
        {
            Student = parameter.Student;
            // Title is computed from Student and has no setter, so its change must be raised by
            // hand.
            RaisePropertyChanged(() => Title);

            await this.DoApiWorkAsync(client =>
            {
                // If the call throws, the assignment never happens and MealHistory keeps its
                // earlier value, which is null on first load.
                MealHistory = client.GetMealHistory(Student.ClientKey, Student.StudentSID, SystemConfiguration.SessionState.SecurityContext.SessionToken).ToList();
            });
        }
    }
}
