/*
 * Requests the autopay settings for one client key, with MobileAutoPaySettings and
 * StatusResponseV3 as its two type arguments.
 */
using CALNOREN.JsonService.Client;
using Newtonsoft.Json;

namespace SylaTra.Service.Models;

[Route("mobileapi/9.0/parent/{ClientKey}/autoPaySettings", false)]
public class GetAutoPaySettingsRequest : IReturn<MobileAutoPaySettings, StatusResponseV3>
{
    /// <summary>
    /// Excluded from JSON serialization; it is sent as the "token" header.
    /// </summary>
    [JsonIgnore]
    [HttpHeader("token")]
    public string Token { get; set; }
    public string ClientKey { get; set; }
}
