/*
 * Fetches payments for one invoice; InvoiceKey fills the route placeholder, and both properties
 * are JsonIgnore, so neither goes into a JSON body.
 */
using SylaTra.Service.Models;
using CALNOREN.JsonService.Client;
using CALNOREN.JsonService.Client.Attributes;

namespace SylaTra.Service
{
    [Route("mobileapi/9.0/invoices/{InvoiceKey}/payments", false)]
    public class GetInvoicePaymentsRequest : IReturn<GetInvoicePaymentsResponse>
    {
        [Newtonsoft.Json.JsonIgnore]
        [HttpHeader("token")]
        public string Token { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string InvoiceKey { get; set; }
    }
}
