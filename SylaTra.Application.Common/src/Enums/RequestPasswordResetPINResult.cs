/*
 * Outcomes of a reset PIN request; Failed is zero, so the default means failure.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum RequestPasswordResetPINResult
    {
        Failed,
        CodeAlreadySent,
        Success
    }
}
