/*
 * Quick-link reply: Count is a string bound to the count header and defaults to "0", and Items
 * starts as an empty list.
 */
using SylaTra.Service.Models;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SylaTra.Service
{
    public class GetQuickLinkResponse : StatusResponseV2
    {
        [CALNOREN.JsonService.Client.HttpHeader("count")]
        public string Count { get; set; } = "0";
        [DataMember]
        public List<MobileQuickLinkGroups> Items { get; set; } = new List<MobileQuickLinkGroups>();
    }
}
