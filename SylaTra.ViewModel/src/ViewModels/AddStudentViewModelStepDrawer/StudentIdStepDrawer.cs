using System;
using System.Windows.Input;
using SylaTra.Application.Common.Interfaces;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels.AddStudentViewModelStepDrawer
{
    /// <summary>
    /// Drawer 0: help on where to find the student ID.
    /// </summary>
    public class StudentIdStepDrawer : IStep
    {
        public int Step => 0;

        public Action DismissAction { get; set; }

        public ICommand DismissCommand => new Command(DismissAction);
    }
}
