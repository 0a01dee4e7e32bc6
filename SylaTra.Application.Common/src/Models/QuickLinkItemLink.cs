namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Url may be relative to the environment's base address.
    /// </summary>
    public class QuickLinkItemLink
    {
        public string Text { get; set; }
        public string Url { get; set; }
    }
}
