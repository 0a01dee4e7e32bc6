/*
 * Requests a district's contact-us departments, which come back as a bare list of
 * MobileDepartment.
 */
using CALNOREN.JsonService.Client;
using System.Collections.Generic;

namespace SylaTra.Service.Models
{
    [Route("mobileapi/9.0/utils/districts/{ClientKey}/contactus", false)]
    public class GetDepartmentsRequest : IReturn<IList<MobileDepartment>>
    {
        [HttpHeader("token")]
        public string Token { get; set; }
        /// <summary>
        /// The client key fills the route placeholder and is also sent as the "clientKey" header.
        /// </summary>
        [HttpHeader("clientKey")]
        public string ClientKey { get; set; }
    }

    public class GetDepartmentsResponse : StatusResponseV2
    {
        public IList<MobileDepartment> Departments { get; set; } = new List<MobileDepartment>();
    }
}
