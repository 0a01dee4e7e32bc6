/*
 * Describe the invoices a household owes and the payments made on them. A MobileInvoice holds its
 * line items and payment schedule, and a MobileInvoicePaymentItem asks to pay one invoice.
 * GetInvoicePaymentsResponse lists past payments.
 */
using System;
using System.Collections.Generic;

namespace SylaTra.Service.Models
{
    public class MobileInvoice
    {
        public string InvoiceKey { get; set; }
        public string InvoiceID { get; set; }
        public string ClientKey { get; set; }
        /// <summary>
        /// Two subscription keys are kept side by side; CanSetupAutoPay and CanSelectPaymentOptions
        /// say what the app may offer for this invoice.
        /// </summary>
        public string AutopaySubscriptionKey { get; set; }
        public string DeveloperSubscriptionKey { get; set; }
        public bool CanSetupAutoPay { get; set; }
        public bool CanSelectPaymentOptions { get; set; }
        public MobileScheduleDesc PaymentSchedule { get; set; }
        public MobilePaymentScheduleDetails PaymentScheduleDetails { get; set; }
        public List<MobileInvoiceItem> Items { get; set; }
    }

    public class MobileInvoiceItem
    {
        public string StudentName { get; set; }
        public decimal InvoiceItemTotalPayments { get; set; }
    }

    public class MobileInvoicePaymentItem
    {
        public string ClientKey { get; set; }
        public string InvoiceKey { get; set; }
        /// <summary>
        /// Payment is text, while a recorded MobileInvoicePayment has a decimal Amount.
        /// </summary>
        public string Payment { get; set; }
    }

    /// <summary>
    /// Items starts empty, so a collection initializer can add to it.
    /// </summary>
    public class GetInvoicePaymentsResponse
    {
        public List<MobileInvoicePayment> Items { get; set; } = new List<MobileInvoicePayment>();
    }

    public class MobileInvoicePayment
    {
        public decimal Amount { get; set; }
        public string Notes { get; set; }
        public DateTime PaymentDate { get; set; }
        public string PaymentType { get; set; }
    }
}
