namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// A store product line of the basket; BasketItemId holds the product key.
    /// </summary>
    public class StoreBasketItem : BasketItem
    {
        public string ProductKey { get; set; }
        public string StockOptionId { get; set; }

        /// <summary>
        /// The product's stock option with StockOptionId; null until set from the product.
        /// </summary>
        public StockOption StockOption { get; set; }

        int _quantity;
        /// <summary>
        /// The basket writes a changed quantity into the row it shows, so the texts made from it
        /// are raised as well.
        /// </summary>
        public override int Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(QuantityText));
                RaisePropertyChanged(nameof(SubTotal));
            }
        }

        /// <summary>
        /// True when the stock option is limited and holds fewer than the quantity in the basket.
        /// </summary>
        public bool IsOutOfStock => StockOption != null && !StockOption.QuantityUnlimited && StockOption.QuantityAvailable < Quantity;
    }
}
