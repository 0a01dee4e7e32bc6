/*
 * Carry quick link cards in titled groups. Each card can have an image, a link and a badge, each
 * held as its own object.
 */
using System.Collections.Generic;

namespace SylaTra.Service.Models
{
    public class MobileQuickLinkGroups
    {
        public string Title { get; set; }
        public List<MobileQuickLinkItems> CardList { get; set; }
    }

    public class MobileQuickLinkItems
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public MobileQuickLinkItemImage Image { get; set; }
        public MobileQuickLinkItemLink Link { get; set; }
        public MobileQuickLinkItemBadge Badge { get; set; }
    }

    public class MobileQuickLinkItemImage
    {
        public string Source { get; set; }
    }

    public class MobileQuickLinkItemLink
    {
        public string Text { get; set; }
        /// <summary>
        /// The link is given as BaseUrl and Url in separate fields, with Target beside them.
        /// </summary>
        public string BaseUrl { get; set; }
        public string Url { get; set; }
        public string Target { get; set; }
    }

    public class MobileQuickLinkItemBadge
    {
        /// <summary>
        /// The badge's only field is named type, in lower case.
        /// </summary>
        public string type { get; set; }
    }
}
