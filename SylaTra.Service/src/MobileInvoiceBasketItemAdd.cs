/*
 * Basket item for paying an invoice, serialized with camel-case member names; InstallmentDate goes
 * out as installmentStartDate and may be null.
 */
using System;
using System.Runtime.Serialization;

namespace SylaTra.Service
{
    [DataContract]
    public class MobileInvoiceBasketItemAdd
    {
		[DataMember(Name = "clientKey")]
        public string ClientKey { get; set; }
        [DataMember(Name = "invoiceKey")]
        public string InvoiceKey { get; set; }
        [DataMember(Name = "payment")]
        public string Payment { get; set; }
		[DataMember(Name = "installmentStartDate")]
		public DateTime? InstallmentDate { get; set; }
    }
}
