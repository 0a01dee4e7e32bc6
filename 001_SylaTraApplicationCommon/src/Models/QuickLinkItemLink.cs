namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Url may be relative to the environment's base address.
    /// </summary>
    public class QuickLinkItemLink
    {
        public string Url { get; set; }
    }
}
