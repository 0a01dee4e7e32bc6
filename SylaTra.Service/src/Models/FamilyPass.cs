/*
 * Carry a household's family pass: its status, payment method, cancel request and renewal, with a
 * feature flag beside it in the registration.
 */
namespace SylaTra.Service.Models
{
    public class MobileFamilyPassRegistration
    {
        /// <summary>
        /// Sent with the pass so the app gets both the flag and the pass in one object.
        /// </summary>
        public bool FamilyPassFeatureFlag { get; set; }
        public MobileFamilyPass FamilyPass { get; set; }
    }

    /// <summary>
    /// Dates are text in "MMMM dd, yyyy" form.
    /// </summary>
    public class MobileFamilyPass
    {
        public string FamilyPassKey { get; set; }
        public string PaymentMethodKey { get; set; }
        public string FamilyPassStatus { get; set; }
        public string FamilyPassPaymentStatus { get; set; }
        public bool FamilyPassCancelRequested { get; set; }
        public string FamilyPassCancelRequestedDate { get; set; }
        public string FamilyPassStartDate { get; set; }
        public string FamilyPassNextRenewalDate { get; set; }
        /// <summary>
        /// The only amount on the pass, a decimal, while all its dates are text.
        /// </summary>
        public decimal FamilyPassNextRenewalAmount { get; set; }
        public string FamilyPassCreatedDate { get; set; }
        public string FamilyPassModifiedDate { get; set; }
    }
}
