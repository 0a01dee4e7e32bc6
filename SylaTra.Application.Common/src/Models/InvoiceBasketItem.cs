namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// An invoice payment line of the basket; BasketItemId holds the invoice key.
    /// </summary>
    public class InvoiceBasketItem : BasketItem
    {
    }
}
