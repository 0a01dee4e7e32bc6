/*
 * Kind of item a funding confirmation covers; Unknown is the zero default.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum FundConfirmationItemType
    {
        Unknown,
        MealPayment,
        InvoicePayment
    }
}
