/*
 * Wraps a single MobileAutopaySubscription under an AutopaySubscription property.
 */
namespace SylaTra.Service.Models
{
    public class GetAutopaySubscriptionByKeyResponse
    {
        public MobileAutopaySubscription AutopaySubscription { get; set; }
    }
}
