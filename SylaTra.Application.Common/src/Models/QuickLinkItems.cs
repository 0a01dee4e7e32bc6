namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// A quick link card; GroupTitle is the title of the group it is listed under.
    /// </summary>
    public class QuickLinkItems
    {
        public string Id { get; set; }
        public string ClientKey { get; set; }
        public string GroupTitle { get; set; }
        public QuickLinkItemLink Link { get; set; }
    }
}
