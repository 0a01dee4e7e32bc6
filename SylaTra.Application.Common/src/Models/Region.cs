/*
 * Holds a region's key and its description as strings.
 */
namespace SylaTra.Application.Common.Models
{
    public class Region
    {
        public string RegionKey { get; set; }
        public string Description { get; set; }
    }
}
