using System;
using System.Collections.Generic;
using System.Windows.Input;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels.AddStudentViewModelStep
{
    /// <summary>
    /// One page of the add-student wizard.
    /// </summary>
    public interface IAddStudentStep
    {
        bool IsValid { get; }
        void RaisePropertyChanges();
        void UpdateDistrict(District district);
        void UpdateDepartments(IEnumerable<Department> departments);
    }

    /// <summary>
    /// Holds the wizard's navigation action. The page moves on through NavigateCommand, passing
    /// the index of the step to go to, as SignUpViewModel.SetStepCommand does.
    /// </summary>
    public abstract class AddStudentStepBase : ObservableViewModel, IAddStudentStep
    {
        private ICommand _navigateCommand;

        protected AddStudentStepBase(Action<int> navAction)
        {
            NavAction = navAction;
        }

        protected Action<int> NavAction { get; }

        public ICommand NavigateCommand => _navigateCommand ??= new Command<string>(s =>
        {
            if (int.TryParse(s, out int step))
                NavAction(step);
        });

        public virtual bool IsValid => true;

        /// <summary>
        /// Tells the bindings that every property may have changed.
        /// </summary>
        public void RaisePropertyChanges() => RaisePropertyChanged(string.Empty);

        public virtual void UpdateDistrict(District district) { }

        public virtual void UpdateDepartments(IEnumerable<Department> departments) { }
    }
}
