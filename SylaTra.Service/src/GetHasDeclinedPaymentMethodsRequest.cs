/*
 * GET to the hasDeclined route; the header name here is "Token" with a capital, and HTTP header
 * names are case-insensitive.
 */
using CALNOREN.JsonService.Client;
using CALNOREN.JsonService.Client.Attributes;

namespace SylaTra.Service
{
    [HttpGet]
    [Route("mobileapi/9.0/parent/paymentMethods/hasDeclined", false)]
    public class GetHasDeclinedPaymentMethodsRequest: IReturn<GetHasDeclinedPaymentMethodsResponse>
    {
        [HttpHeader("Token")]
        public string Token { get; set; }
    }
}
