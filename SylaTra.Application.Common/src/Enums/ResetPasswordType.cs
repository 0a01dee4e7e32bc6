/*
 * Channel for a password reset, which is SMS, email or code; Unknown is zero.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum ResetPasswordType
    {
        Unknown,
        SMS,
        Email,
        Code
    }
}
