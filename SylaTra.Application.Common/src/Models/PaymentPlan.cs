namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// An installment plan on an invoice, or an autopay subscription (HasAutopaySubscription).
    /// For a subscription OrderKey holds the subscription key.
    /// </summary>
    public class PaymentPlan
    {
        public string ClientKey { get; set; }
        public string OrderKey { get; set; }
        public string InvoiceItemKey { get; set; }
        public bool HasAutopaySubscription { get; set; }
        public string PaymentPlanName { get; set; }
        public string PaymentMethodShortDesc { get; set; }
        public string InstallmentFrequencyDescription { get; set; }
        public decimal InstallmentPaymentMaximum { get; set; }
        public string MerchantName { get; set; }
        public string SubscriptionName { get; set; }
        public string SubscriptionStartDate { get; set; }
        public string SubscriptionEndDate { get; set; }
    }
}
