/*
 * Asks for a basket key using only the token header, and reads the key back from the response
 * along with a result and errors.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CALNOREN.JsonService.Client;


namespace SylaTra.Service.Models
{
    [Route("mobileapi/9.0/baskets/basketkey", false)]
    public class GetBasketKeyRequest : IReturn<GetBasketKeyResponse>
    {
        [HttpHeader("token")]
        public string Token { get; set; }
    }

    [DataContract]
    public class GetBasketKeyResponse
    {
        [DataMember]
        public string Result { get; set; }

        /// <summary>
        /// The key arrives in the JSON field "responseString", not under its own name.
        /// </summary>
        [DataMember(Name = "responseString")]
        public string BasketKey { get; set; }

        [DataMember]
        public List<string> Errors { get; set; } = new List<string>();
    }
}
