/*
 * Invoice line statuses, adding Installment and Declined to those in InvoiceStatus.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum InvoiceItemStatus
    {
        Unknown,
        Cancelled,
        Closed,
        Pending,
        Installment,
        Declined
    }
}
