/*
 * Requests the autopay subscriptions for one client key, returning a list of
 * MobileAutopaySubscription, with StatusResponseV3 as the second type argument.
 */
using CALNOREN.JsonService.Client;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SylaTra.Service.Models
{
    [Route("mobileapi/9.0/parent/{ClientKey}/autopaysubscription", false)]
    public class GetAutopaySubscriptionRequest : IReturn<List<MobileAutopaySubscription>, StatusResponseV3>
    {
        [JsonIgnore]
        [HttpHeader("token")]
        public string Token { get; set; }
        public string ClientKey { get; set; }
    }
}
