/*
 * Wraps one form value with its validation state: assigning Value runs the validation function,
 * publishes IsValid and ErrorText, then notifies the owner.
 */
using SylaTra.Application.Common.ViewModels;
using System;

namespace SylaTra.ViewModel.ViewModels
{
    public class ValidationField<T> : ObservableViewModel
    {
        private readonly Action _callback;
        private string _errorText;
        private bool _isValid;
        private T _value;
        private string _purchaseLimitWarningMessage;

        /// <summary>
        /// The default value is stored without running validation, and initialValid sets IsValid
        /// until a value is assigned.
        /// </summary>
        public ValidationField(Func<T, (bool, string)> isValidFunc, T @default, Action callback = null, bool initialValid = true)
        {
            IsValidFunc = isValidFunc;
            _value = @default;
            _callback = callback;
            _isValid = initialValid;
        }

        public T Value
        {
            get => _value;
            set
            {
                // Null assignments are dropped, so this setter never clears the value to null.
                if (value == null)
                    return;

                if (SetProperty(ref _value, value))
                {
                    // Without a validation function the value counts as valid, with empty error
                    // text.
                    var data = IsValidFunc?.Invoke(value);

                    IsValid = data?.Item1 ?? true;

                    ErrorText = data?.Item2 ?? string.Empty;

                    // Runs only after a real change, once IsValid and ErrorText are updated.
                    _callback?.Invoke();
                }
            }
        }

        public bool IsValid { get => _isValid; set => SetProperty(ref _isValid, value); }

        public string ErrorText { get => _errorText; set => SetProperty(ref _errorText, value); }

        public string PurchaseLimitWarningMessage { get => _purchaseLimitWarningMessage; set => SetProperty(ref _purchaseLimitWarningMessage, value); }

        public Func<T, (bool, string)> IsValidFunc { get; }
    }
}
