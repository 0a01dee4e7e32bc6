/*
 * Payment method kinds, eCheck and four card brands; Unknown is zero.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum PaymentMethodType
    {
        Unknown,
        eCheck,
        Visa,
        MasterCard,
        Discover,
        Amex
    }
}
