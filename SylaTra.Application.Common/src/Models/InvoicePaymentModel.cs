namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// The amount to pay on one invoice.
    /// </summary>
    public class InvoicePaymentModel
    {
        public string ClientKey { get; set; }
        public string InvoiceKey { get; set; }
        public decimal Payment { get; set; }
    }
}
