using System.Collections.Generic;
using SylaTra.Application.Common.Enums;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// MinSetPrice and MaxSetPrice bound an amount the buyer sets; 0 means no bound.
    /// </summary>
    public class Product
    {
        public string ProductKey { get; set; }
        public string ClientKey { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public ProductType ProductType { get; set; }
        public decimal MinSetPrice { get; set; }
        public decimal MaxSetPrice { get; set; }
        public List<StockOption> StockOptions { get; set; } = new List<StockOption>();
    }
}
