/*
 * Requests the family pass registration with only a token header, with
 * MobileFamilyPassRegistration and StatusResponseV2 as its type arguments.
 */
using CALNOREN.JsonService.Client;
using Newtonsoft.Json;

namespace SylaTra.Service.Models
{
    [Route("mobileapi/9.0/familypass", false)]
    public class GetFamilyPassRegistrationRequest : IReturn<MobileFamilyPassRegistration, StatusResponseV2>
    {
        [HttpHeader("token")]
        [JsonIgnore]
        public string Token { set; get; }

    }
}
