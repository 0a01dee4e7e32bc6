namespace SylaTra.Application.Common
{
    public class PasswordValidationResult
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public ValidationGroup Group { get; set; }
    }

    public enum ValidationGroup
    {
        Input
    }

    /// <summary>
    /// A rule in the password help list, ticked off when the password passes it.
    /// </summary>
    public class InputErrors : ViewModels.ObservableViewModel
    {
        private bool _isPassed;

        public string ErrorMessage { get; set; }

        public bool IsPassed
        {
            get => _isPassed;
            set => SetProperty(ref _isPassed, value);
        }
    }
}
