/*
 * Models for paying and funding: how a district lets amounts be chosen, a saved payment method,
 * what funding a student costs, what a payment returns, past payments, payment plans and autopay.
 * PaymentResponse gathers one MobilePaymentResponseItem per result. MobileAutoPaySettings holds a
 * per-student list of amounts for a schedule.
 */
using System;
using System.Collections.Generic;

namespace SylaTra.Service.Models
{
    public class MobilePaymentModel
    {
        /// <summary>
        /// Preset amounts to offer; AllowCustomAmount with MinAmount and MaxAmount covers any other
        /// amount.
        /// </summary>
        public List<decimal> Amounts { get; set; }
        public bool AllowCustomAmount { get; set; }
        public decimal MinAmount { get; set; }
        public decimal MaxAmount { get; set; }
    }

    public class MobilePaymentMethod
    {
        public string PaymentMethodKey { get; set; }
        /// <summary>
        /// "visa", "mastercard", "discover", "amex" or "echeck".
        /// </summary>
        public string PaymentMethodType { get; set; }
        /// <summary>
        /// Card and bank details are all text, including CardExpirationDate; the street, city,
        /// region and zip fields hold the billing address.
        /// </summary>
        public string AccountNumber { get; set; }
        public string NameOnAccount { get; set; }
        public string StreetLine1 { get; set; }
        public string StreetLine2 { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string Zip { get; set; }
        public string CardExpirationDate { get; set; }
    }

    public class FundingItem
    {
        /// <summary>
        /// One student and the amount to put on that student's account.
        /// </summary>
        public MobileStudent Student { get; set; }
        public decimal Amount { get; set; }
    }

    public class MobileFundingSummary
    {
        /// <summary>
        /// Fees and the total are decimals; Total is carried as given rather than summed here.
        /// </summary>
        public decimal ServiceFee { get; set; }
        public decimal SupplementalFee { get; set; }
        public decimal Total { get; set; }
    }

    /// <summary>
    /// Items starts empty, so results can be added straight away.
    /// </summary>
    public class PaymentResponse
    {
        public List<MobilePaymentResponseItem> Items { get; set; } = new List<MobilePaymentResponseItem>();
    }

    public class MobilePaymentResponseItem
    {
        public string OrderID { get; set; }
        public string ClientKey { get; set; }
        /// <summary>
        /// One result can cover several students and invoices, so their keys are sequences;
        /// ClientKey and DoingBusinessAs tell which client the order went to.
        /// </summary>
        public IEnumerable<string> StudentKeys { get; set; }
        public IEnumerable<string> InvoiceKeys { get; set; }
        public string DoingBusinessAs { get; set; }
        public string Result { get; set; }
        public decimal ProgramFee { get; set; }
        public decimal SupplementalFee { get; set; }
        public decimal Total { get; set; }
    }

    /// <summary>
    /// One past payment for one student.
    /// </summary>
    public class MobilePaymentSummary
    {
        public string OrderID { get; set; }
        public string ClientKey { get; set; }
        public string DoingBusinessAs { get; set; }
        public DateTime PaymentDate { get; set; }
        public string StudentKey { get; set; }
        public string StudentName { get; set; }
        public decimal Total { get; set; }
    }

    /// <summary>
    /// An installment plan on an invoice.
    /// </summary>
    public class MobilePaymentPlan
    {
        public string ClientKey { get; set; }
        public string OrderKey { get; set; }
        public string InvoiceItemKey { get; set; }
        public string PaymentPlanName { get; set; }
        public string PaymentMethodShortDesc { get; set; }
        public string InstallmentFrequencyDescription { get; set; }
        /// <summary>
        /// The cap on a single installment, as a decimal.
        /// </summary>
        public decimal InstallmentPaymentMaximum { get; set; }
    }

    public class MobileScheduleDesc
    {
        public string ScheduleKey { get; set; }
    }

    public class MobileAutopaySubscription
    {
        public string AutopaySubscriptionKey { get; set; }
        public string StudentName { get; set; }
        public string Status { get; set; }
        public string BillTo { get; set; }
        public string Terms { get; set; }
        public string SubscriptionName { get; set; }
        public string MerchantName { get; set; }
        /// <summary>
        /// Start and end dates are text, not DateTime.
        /// </summary>
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }

    public class MobileAutoPaySettings
    {
        public string Status { get; set; }
        public string ScheduleType { get; set; }
        /// <summary>
        /// ScheduleLowBalanceAmt goes with ScheduleType and Frequency; the schedule dates are text,
        /// and BillingAcctKey picks the account charged.
        /// </summary>
        public decimal ScheduleLowBalanceAmt { get; set; }
        public string Frequency { get; set; }
        public string ScheduleStartDate { get; set; }
        public string ScheduleLastDate { get; set; }
        public string BillingAcctKey { get; set; }
        public List<MobileAutoPayStudentSettingsList> MobileAutoPayStudentSettingsList { get; set; }
    }

    /// <summary>
    /// One student's entry in MobileAutoPaySettings.MobileAutoPayStudentSettingsList.
    /// </summary>
    public class MobileAutoPayStudentSettingsList
    {
        public string StudentID { get; set; }
        public string StudentSID { get; set; }
        /// <summary>
        /// Both StudentID and StudentSID are kept; PaymentAmount is this student's amount in the
        /// autopay.
        /// </summary>
        public decimal PaymentAmount { get; set; }
    }
}
