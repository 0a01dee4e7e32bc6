/*
 * Password reset outcomes, including lockout and failed validation; Unknown is zero.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum ResetPasswordResult
    {
        Unknown,
        Failed,
        Success,
        LockedOut,
        FailedValidation
    }
}
