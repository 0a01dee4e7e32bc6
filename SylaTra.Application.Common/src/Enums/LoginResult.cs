/*
 * Login outcomes with fixed values; Undefined is -1, so the default zero value means Success.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum LoginResult
    {
        Undefined = -1,
        Success = 0,
        Failed = 1,
        CommunicationError = 2,
        AccountLockedOut = 3,
        IncompleteMFA = 4,
        InvalidOTP = 5,
        SessionExpired = 6
    }
}
