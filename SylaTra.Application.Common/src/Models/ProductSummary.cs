/*
 * Holds a product's key, its client key, name and description as strings.
 */
namespace SylaTra.Application.Common.Models
{
    public class ProductSummary
    {
        public string ProductKey { get; set; }
        public string ClientKey { get; set; }
        public string ProductName { get; set; }
        public string ProductDesc { get; set; }
    }
}
