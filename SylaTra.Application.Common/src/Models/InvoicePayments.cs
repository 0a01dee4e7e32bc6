namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// A payment made on an invoice.
    /// </summary>
    public class InvoicePayments
    {
    }
}
