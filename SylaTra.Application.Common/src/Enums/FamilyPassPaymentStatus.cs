/*
 * Payment states for a family pass; None is the zero, default value.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum FamilyPassPaymentStatus
    {
        None,
        RenewalPending,
        Success,
        Failed
    }
}
