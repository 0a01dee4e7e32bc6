/*
 * Payment-types request for a basket; Token and BasketKey are both JsonIgnore, so Newtonsoft never
 * writes either into a JSON body.
 */
using CALNOREN.JsonService.Client;
using CALNOREN.JsonService.Client.Attributes;
using Newtonsoft.Json;

namespace SylaTra.Service
{
    [Route("mobileapi/9.0/parent/basket/{BasketKey}/paymenttypes", false)]
    public class GetBasketPaymentTypesRequest : IReturn<GetBasketPaymentTypesResponse>
    {
        [JsonIgnore]
        [HttpHeader("token")]
        public string Token { get; set; }
        [JsonIgnore]
        public string BasketKey { get; set; }
    }
}
