/*
 * Fetches one district by the client key in its route and returns it as a MobileDistrict inside a
 * StatusResponseV2.
 */
using System.Runtime.Serialization;
using CALNOREN.JsonService.Client;

namespace SylaTra.Service.Models
{
    [Route("mobileapi/9.0/utils/districts/{ClientKey}", true)]
    public class GetDistrictRequest : Return<GetDistrictResponse>
    {
        public string ClientKey { get; set; }

        [HttpHeader("token")]
        public string Token { get; set; }
    }

    public class GetDistrictResponse : StatusResponseV2
    {
        [DataMember]
        public MobileDistrict District { get; set; }
    }
}
