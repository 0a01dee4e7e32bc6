using System.Collections.Generic;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Group of baskets
    /// </summary>
    public class BasketGroup
    {
        /// <summary>
        /// User's first name
        /// </summary>
        public string FirstName { get; set; }
        /// <summary>
        /// Order ID
        /// </summary>
        public string OrderId { get; set; }
        /// <summary>
        /// Items in the basket
        /// </summary>
        public List<BasketItem> Items { get; set; }
    }
}
