/*
 * Student ID request outcomes; Error is zero, so the default signals an error.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum StudentIdResponseType
    {
        Error,
        NotSupported,
        EmailInvalid,
        ClientKeyInvalid,
        Success
    }
}
