namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// PasswordResetKey is what ResetPassword expects once Validated is true.
    /// </summary>
    public class SecurityQuestionValidationResult
    {
        public bool Validated { get; set; }
        public string PasswordResetKey { get; set; }
    }
}
