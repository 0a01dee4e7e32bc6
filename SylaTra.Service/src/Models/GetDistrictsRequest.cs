/*
 * Looks up districts using region and searchText query parameters plus the token header. The
 * districts come back as a string-to-string dictionary on a StatusResponseV2.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CALNOREN.JsonService.Client;

namespace SylaTra.Service.Models
{
    [Route("mobileapi/9.0/utils/districts", true)]
    public class GetDistrictsRequest : Return<GetDistrictsResponse>
    {
        [QueryString("region")]
        public string Region { get; set; }

        [QueryString("searchText")]
        public string SearchText { get; set; }

        [HttpHeader("token")]
        public string Token { get; set; }
    }

    public class GetDistrictsResponse : StatusResponseV2
    {
        /// <summary>
        /// Starts as an empty dictionary on construction.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> Districts { get; set; } = new Dictionary<string, string>();
    }
}
