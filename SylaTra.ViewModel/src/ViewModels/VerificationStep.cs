using SylaTra.Application.Common.Interfaces;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// The MFA step where the parent chooses how to receive the code; MFADataTemplateSelector
    /// gives it the verification template and the other steps the code template.
    /// </summary>
    public class VerificationStep : IStep
    {
        public int Step => 1;
    }
}
