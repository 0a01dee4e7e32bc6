/*
 * Request that posts a promo code to a basket: BasketKey and PromoCode match the route
 * placeholders, Token goes as a header, and the reply is a basket preview or a promo-code failure.
 */
using SylaTra.Service.Models;
using CALNOREN.JsonService.Client;
using CALNOREN.JsonService.Client.Attributes;
using System.Runtime.Serialization;

namespace SylaTra.Service
{
    [DataContract]
    [HttpPost]
    [Route("mobileapi/9.0/parent/basket/{BasketKey}/promoCode/{PromoCode}", false)]
    public class AddPromoCodeRequest : IReturn<GetBasketPreviewResponse, PromoCodeFailedResponse>
    {
        [HttpHeader("token")]
        public string Token { get; set; }
        public string BasketKey { get; set; }
        public string PromoCode { get; set; }
    }
}
