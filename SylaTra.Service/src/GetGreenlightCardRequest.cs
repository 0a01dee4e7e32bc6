/*
 * Greenlight family-info request: Token goes as a header and RefreshGreenlightCache as the
 * refreshGreenlightCache query parameter; the reply is a card response or StatusResponseV2.
 */
using SylaTra.Service.Models;
using CALNOREN.JsonService.Client;
using CALNOREN.JsonService.Client.Attributes;

namespace SylaTra.Service
{
    [Route("mobileapi/9.0/greenlight/familyInfo",false)]
    public class GetGreenlightCardRequest : IReturn<GetGreenlightCardResponse,StatusResponseV2>
    {
        [HttpHeader("token")]
        public string Token { get; set; }
        [QueryString("refreshGreenlightCache")]
        public bool RefreshGreenlightCache { get; set; }
    }
}
