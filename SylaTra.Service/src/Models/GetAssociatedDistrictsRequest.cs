/*
 * Defines the request for the districts tied to a token, and a response type that is itself a list
 * of MobileDistrict.
 */
using System.Collections.Generic;
using CALNOREN.JsonService.Client;

namespace SylaTra.Service.Models
{
    [Route("mobileapi/9.0/parent/districts", true)]
    public class GetAssociatedDistrictsRequest : Return<GetAssociatedDistrictsResponse>
    {
        [HttpHeader("token")]
        public string Token { get; set; }
    }
    public class GetAssociatedDistrictsResponse : List<MobileDistrict>
    {
    }
}
