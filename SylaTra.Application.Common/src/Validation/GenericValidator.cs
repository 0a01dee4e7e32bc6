/*
 * Runs one string through every rule the validator was built with and returns one result per rule,
 * each marked as an input check.
 */
using System.Collections.Generic;
using System.Linq;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// Checks values against the rules it is built with.
    /// </summary>
    public class GenericValidator : IValidator
    {
        private readonly List<IValidate> _validations;

        public GenericValidator(List<IValidate> validations)
        {
            _validations = validations;
        }

        public PasswordValidationResult Validate(IValidate validation, string value)
        {
            return new PasswordValidationResult
            {
                Success = validation.IsValid(value),
                Message = validation.Message,
                Group = ValidationGroup.Input
            };
        }

        public List<PasswordValidationResult> Validate(string value)
        {
            // Rules run in list order, and every rule runs even after one fails. An empty rule
            // list gives an empty result.
            return _validations.Select(v => Validate(v, value)).ToList();
        }
    }
}
