/*
 * Requests one autopay subscription, chosen by the client key and the subscription key that fill
 * the two route placeholders.
 */
using CALNOREN.JsonService.Client;
using Newtonsoft.Json;

namespace SylaTra.Service.Models;

[Route("mobileapi/9.0/parent/{ClientKey}/autopaysubscription/{AutopaySubscriptionKey}", false)]
public class GetAutopaySubscriptionByKeyRequest : IReturn<MobileAutopaySubscription, StatusResponseV3>
{
    [JsonIgnore]
    [HttpHeader("token")]
    public string Token { get; set; }
    public string ClientKey { get; set; }
    public string AutopaySubscriptionKey { get; set; }
}
