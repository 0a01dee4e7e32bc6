using System;

namespace SylaTra.ViewModel.ViewModels.AddStudentViewModelStep
{
    /// <summary>
    /// Step 0, where the parent picks how to add the student. The wizard takes Mode as its lookup
    /// mode when it leaves this step.
    /// </summary>
    public class AddStudentStartStep : AddStudentStepBase
    {
        private LookupMode _mode;

        public AddStudentStartStep(Action<int> navAction) : base(navAction) { }

        public bool StudentAdded { get; set; }

        public LookupMode Mode
        {
            get => _mode;
            set => SetProperty(ref _mode, value);
        }
    }
}
