using System.Collections.Generic;
using System.Linq;
using SylaTra.Application.Common;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.ViewModels;

namespace SylaTra.ViewModel.Helpers
{
    public static class ValidationHelper
    {
        /// <summary>
        /// The password rules for the sign-up help list, none passed yet: one entry per rule of the
        /// registered password validator, then the rule that the password must not contain the
        /// user name, which AccountInfoStep adds. The messages are the ones the checks return, so
        /// AccountInfoStep can tick each entry off by its message.
        /// </summary>
        public static List<InputErrors> GetPasswordValidationMessages()
        {
            return Ioc.Resolve<IValidator>().Validate(string.Empty)
                .Select(r => r.Message)
                .Append(BaseFormsViewModel.TextProvider.GetText<SignUpViewModel>("PasswordContainsUsername"))
                .Select(m => new InputErrors { ErrorMessage = m, IsPassed = false })
                .ToList();
        }
    }
}
