/*
 * Request to the studentsmatch route carrying only the token header, answered with a list of
 * student registrations.
 */
using CALNOREN.JsonService.Client;
using System.Runtime.Serialization;

namespace SylaTra.Service
{
    [DataContract]
    [Route("mobileapi/9.0/parent/studentsmatch", false)]
    public class GetHouseholdStudentsRequest : IReturn<GetHouseholdStudentsResponse>
    {
        [HttpHeader("token")]
        public string Token { get; set; }
    }
}
