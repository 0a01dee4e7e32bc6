/*
 * Which profile detail page to open: either security question, or password reset.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum ProfileDetailsPageOption
    {
        FirstSecurityQuestion,
        SecondSecurityQuestion,
        PasswordReset
    }
}
