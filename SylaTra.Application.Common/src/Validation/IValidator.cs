using System.Collections.Generic;

namespace SylaTra.Application.Common
{
    public interface IValidator
    {
        /// <summary>
        /// Checks the value against one rule.
        /// </summary>
        PasswordValidationResult Validate(IValidate validation, string value);

        /// <summary>
        /// Checks the value against each of the validator's rules, one result per rule.
        /// </summary>
        List<PasswordValidationResult> Validate(string value);
    }

    /// <summary>
    /// One validation rule and the message that tells it.
    /// </summary>
    public interface IValidate
    {
        string Message { get; }

        bool IsValid(string value);
    }
}
