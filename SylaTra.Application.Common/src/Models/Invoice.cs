using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SylaTra.Application.Common.Enums;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// An outstanding invoice. The text, selection and command members hold the payment choice
    /// made for it on screen.
    /// </summary>
    public class Invoice
    {
        public string InvoiceKey { get; set; }
        public string InvoiceID { get; set; }
        public string ClientKey { get; set; }
        public string AutopaySubscriptionKey { get; set; }
        public string DeveloperSubscriptionKey { get; set; }
        public bool CanSetupAutoPay { get; set; }
        public bool CanSelectPaymentOptions { get; set; }
        public PaymentSchedule PaymentSchedule { get; set; }
        public PaymentScheduleDetails PaymentScheduleDetails { get; set; }
        public List<InvoiceItem> Items { get; set; } = new List<InvoiceItem>();

        public bool IsSelected { get; set; }
        public string PaymentModeText { get; set; }
        public string PaymentOptionText { get; set; }
        public string SelectedPaymentOption { get; set; }
        public string SelectedInstallmentPlanKey { get; set; }
        public bool AutoPaySubscriptionSelected { get; set; }
        public string InstallmenOrSubscriptiontText { get; set; }
        public string NextInstallmentDueText { get; set; }
        public ICommand OnInvoiceSelectedCommand { get; set; }
        public ICommand OnSelectionChangedCommand { get; set; }

        /// <summary>
        /// The amount due, the sum of the items.
        /// </summary>
        public decimal Balance => Items.Sum(i => i.InvoiceItemTotalPayments);

        /// <summary>
        /// The amount paid now: the next installment on an automatic plan, else the balance.
        /// </summary>
        public decimal Payment => SelectedPaymentOption == nameof(InvoicePaymentOption.Automatic) ? PaymentScheduleDetails?.NextDueAmount ?? Balance : Balance;
    }

    public class InvoiceItem
    {
        public decimal InvoiceItemTotalPayments { get; set; }
        public bool IsLastItem { get; set; }
    }

    public class PaymentSchedule
    {
        public string ScheduleKey { get; set; }
    }

    public class PaymentScheduleDetails
    {
        public decimal? NextDueAmount { get; set; }
        public DateTime NextDueDate { get; set; }
    }
}
