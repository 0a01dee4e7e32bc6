/*
 * Describes the request for the parent's payment methods, which returns a list of
 * MobilePaymentMethod and carries a validACHOnly query flag.
 */
using CALNOREN.JsonService.Client;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SylaTra.Service.Models;

[DataContract]
[Route("mobileapi/9.0/parent/paymentMethods", false)]
public class GetACHPaymentMethodsRequest : IReturn<List<MobilePaymentMethod>>
{
    /// <summary>
    /// The header names come from nameof, so they are sent as "Token" and "ClientKey" with
    /// capitals.
    /// </summary>
    [HttpHeader(nameof(Token))]
    public string Token { get; set; }
    [HttpHeader(nameof(ClientKey))]
    public string ClientKey { get; set; }
    [QueryString("validACHOnly")]
    public bool ValidACHOnly { get; set; }
}
