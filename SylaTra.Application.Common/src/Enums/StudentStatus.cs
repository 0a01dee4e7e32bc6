/*
 * Student activity status, active or inactive, with Unknown as the zero default.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum StudentStatus
    {
        Unknown,
        Active,
        Inactive
    }
}
