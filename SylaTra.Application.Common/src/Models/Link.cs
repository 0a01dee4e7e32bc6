/*
 * Wraps a URL string in a single settable property.
 */
namespace SylaTra.Application.Common.Models
{
    public class Link
    {
        public string Url { get; set; }
    }
}
