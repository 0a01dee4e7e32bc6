using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Models;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Shown by the home page while the household has no students: it offers to add one. However
    /// the modal is left, FinishSource completes, so the home page's refresh goes on.
    /// </summary>
    public class ValueAddStudentsViewModel : ParameterViewModel<ValueAddStudentParameter>
    {
        private TaskCompletionSource<bool> _finishSource;
        private ICommand _addStudentCommand;
        private ICommand _closeCommand;

        /// <summary>
        /// The add-student page opens above this modal, which stays until it is closed.
        /// </summary>
        public ICommand AddStudentCommand => _addStudentCommand ??= new AsyncCommand(() => ShowViewModel<AddStudentViewModel>());

        public ICommand CloseCommand => _closeCommand ??= new AsyncCommand(async () =>
        {
            SetTcs();
            await PopModalViewModel();
        });

        public void SetTcs() => _finishSource?.TrySetResult(true);

        public void HandleBackPress() => CloseCommand.Execute(null);

        protected override Task OnParameterChange(ValueAddStudentParameter parameter)
        {
            _finishSource = parameter.FinishSource;
            return Task.CompletedTask;
        }
    }
}
