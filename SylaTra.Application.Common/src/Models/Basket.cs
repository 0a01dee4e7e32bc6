using System.Collections.Generic;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Basket.
    /// </summary>
    public class Basket
    {
        /// <summary>
        /// Gets or sets the basket key.
        /// </summary>
        /// <value>The basket key.</value>
        public string BasketKey { get; set; }

        /// <summary>
        /// Gets or sets the basket items.
        /// </summary>
        /// <value>The basket items.</value>
        public List<BasketItem> BasketItems { get; set; } = new List<BasketItem>();
    }
}
