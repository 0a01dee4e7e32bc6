/*
 * Family pass states; Unknown is the zero, default value.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum FamilyPassStatus
    {
        Unknown,
        Expired,
        Canceled,
        Active
    }
}
