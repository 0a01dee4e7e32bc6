namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// A quick link card of a school; GroupTitle is the school's group title.
    /// </summary>
    public class QuickLinkSchoolCardItems
    {
        public string Id { get; set; }
        public string ClientKey { get; set; }
        public string GroupTitle { get; set; }
        public QuickLinkItemLink Link { get; set; }
    }
}
