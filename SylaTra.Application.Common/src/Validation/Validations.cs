using System.Text.RegularExpressions;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// The value's length lies between min and max, both included.
    /// </summary>
    public class LengthValidation : IValidate
    {
        private readonly int _min;
        private readonly int _max;

        public LengthValidation(int min, int max)
        {
            _min = min;
            _max = max;
        }

        public string Message => BaseFormsViewModel.TextProvider.GetText<LengthValidation>("InvalidLength", _min, _max);

        public bool IsValid(string value) => (value ?? string.Empty).Length >= _min && (value ?? string.Empty).Length <= _max;
    }

    /// <summary>
    /// The value has the form name@domain.tld.
    /// </summary>
    public class EmailValidation : IValidate
    {
        public string Message => BaseFormsViewModel.TextProvider.GetText<EmailValidation>("InvalidEmail");

        public bool IsValid(string value) => Regex.IsMatch(value ?? string.Empty, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }

    /// <summary>
    /// The value equals the password it was built with.
    /// </summary>
    public class PasswordMatchValidation : IValidate
    {
        private readonly string _password;

        public PasswordMatchValidation(string password)
        {
            _password = password;
        }

        public string Message => BaseFormsViewModel.TextProvider.GetText<PasswordMatchValidation>("yOG6uQEqFQ");

        public bool IsValid(string value) => (value ?? string.Empty) == (_password ?? string.Empty);
    }
}
