using SylaTra.Application.Common.Enums;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// A saved card or bank account. The name, address and expiry fields are what
    /// AddPaymentMethod and UpdatePaymentMethod send.
    /// </summary>
    public class PaymentMethod
    {
        public string PaymentMethodKey { get; set; }
        public PaymentMethodType PaymentMethodType { get; set; }
        public string AccountNumber { get; set; }
        public string NameOnAccount { get; set; }
        public string StreetLine1 { get; set; }
        public string StreetLine2 { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string Zip { get; set; }
        public string CardExpirationDate { get; set; }
        public string CardVerificationCode { get; set; }

        public bool IsSelected { get; set; }
        public bool IsVerified { get; set; }
        public bool HasExpired { get; set; }
        public bool HasDeclined { get; set; }
        public bool HasExpiredWithScheduledPayments { get; set; }

        /// <summary>
        /// True when scheduled payments would fail on this method.
        /// </summary>
        public bool HasScheduledPaymentIssue => HasExpiredWithScheduledPayments || HasDeclined;

        public string AccountTypeText => PaymentMethodType.ToString();

        /// <summary>
        /// For example "Visa *1111".
        /// </summary>
        public string PaymentOptionAccountNumberText => $"{AccountTypeText} *{AccountNumber}";
    }
}
