/*
 * Posts to the basket's promoCode route with no code segment, sending Token as a header and
 * expecting a basket preview back.
 */
using SylaTra.Service.Models;
using CALNOREN.JsonService.Client;
using CALNOREN.JsonService.Client.Attributes;
using System.Runtime.Serialization;

namespace SylaTra.Service
{
    [DataContract]
    [HttpPost]
    [Route("mobileapi/9.0/parent/basket/{BasketKey}/promoCode", false)]
    public class DeletePromoCodeRequest : IReturn<GetBasketPreviewResponse>
    {
        [HttpHeader("token")]
        public string Token { get; set; }
        public string BasketKey { get; set; }
    }
}
