/*
 * Ways an invoice can be paid; Full is the zero default.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum InvoicePaymentOption
    {
        Full,
        Partial,
        Installment,
        Automatic,
        AutopaySubscription
    }
}
