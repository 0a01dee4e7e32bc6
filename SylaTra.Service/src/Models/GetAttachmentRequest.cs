/*
 * Builds the request for one catalog attachment, addressed by the client, product and web form
 * keys in the route, and wraps the resulting MobileAttachment in a store response.
 */
using System.Runtime.Serialization;
using CALNOREN.JsonService.Client;

namespace SylaTra.Service.Models
{
    [Route("mobileapi/9.0/utils/districts/{ClientKey}/catalog/{ProductKey}/attachment/{WebFormId}", true)]
    public class GetAttachmentRequest : Return<GetAttachmentResponse>
    {
        [HttpHeader("token")]
        public string Token { get; set; }

        public string ClientKey { get; set; }

        public string ProductKey { get; set; }

        /// <summary>
        /// Serialized under the name "webFormId".
        /// </summary>
        [DataMember(Name = "webFormId")]
        public string WebFormId { get; set; }
    }

    public class GetAttachmentResponse : BaseStoreResponse
    {
        public MobileAttachment Attachment { get; set; }
    }
}
