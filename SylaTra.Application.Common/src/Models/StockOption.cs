/*
 * Describes a stock option; QuantityUnlimited is stored separately from QuantityAvailable, and
 * nothing here ties the two together.
 */
namespace SylaTra.Application.Common.Models
{
    public class StockOption
    {
        public string StockOptionID { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public int QuantityAvailable { get; set; }
        public bool QuantityUnlimited { get; set; }
    }
}
