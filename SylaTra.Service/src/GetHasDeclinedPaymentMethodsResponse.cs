/*
 * Single boolean result for GetHasDeclinedPaymentMethodsRequest.
 */
namespace SylaTra.Service
{
    public class GetHasDeclinedPaymentMethodsResponse
    {
        public bool ResponseBoolean { get; set; }
    }
}
