/*
 * Whole-invoice statuses whose four members match InvoiceItemStatus values 0 to 3.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum InvoiceStatus
    {
        Unknown,
        Cancelled,
        Closed,
        Pending
    }
}
