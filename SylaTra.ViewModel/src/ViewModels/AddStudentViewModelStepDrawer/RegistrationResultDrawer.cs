/*
 * Carries the header, flags and departments the result drawer binds to, and forwards its two
 * buttons to actions that the owner assigns. Through IStep it always reports step 1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels.AddStudentViewModelStepDrawer
{
    /// <summary>
    /// Drawer 1: why the student could not be added, with the district's departments to contact.
    /// The same instance is reused, so its values notify when they change.
    /// </summary>
    public class RegistrationResultDrawer : ObservableViewModel, IStep
    {
        private bool _alreadyAdded;
        private bool _showTryAgain;
        private string _header;
        private List<Department> _departments;

        public int Step => 1;

        public Action DismissAction { get; set; }

        public Action TryAgainAction { get; set; }

        /// <summary>
        /// A new Command is built on each read, around whatever DismissAction holds at that moment.
        /// The action must therefore be set before the view reads the command, since Command does
        /// not accept a null action.
        /// </summary>
        public ICommand DismissCommand => new Command(DismissAction);

        public ICommand TryAgainCommand => new Command(TryAgainAction);

        public bool AlreadyAdded
        {
            get => _alreadyAdded;
            set => SetProperty(ref _alreadyAdded, value);
        }

        public bool ShowTryAgain
        {
            get => _showTryAgain;
            set => SetProperty(ref _showTryAgain, value);
        }

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public List<Department> Departments
        {
            get => _departments;
            set => SetProperty(ref _departments, value);
        }
    }
}
