using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.Models
{
    /// <summary>
    /// The family pass as the profile screen's auto-renew drawer shows it.
    /// </summary>
    public class FamilyPassEditProfile : FamilyPass
    {
        /// <summary>
        /// The parent's payment method that the pass renews with, e.g. "Visa *1111".
        /// </summary>
        public string PaymentMethodText { get; set; }
    }
}
