/*
 * Carries an Invoice and an InvoiceBasketItem together in one object with settable properties.
 */
using Newtonsoft.Json;

using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel
{
    public class InvoicesPaymentOptionsParameter
    {
        public Invoice Invoice { get; set; }
        public InvoiceBasketItem InvoiceBasketItem { get; set; }

        /// <summary>
        /// Both properties stay null until the caller assigns them.
        /// </summary>
        public InvoicesPaymentOptionsParameter() { }

    }
}
