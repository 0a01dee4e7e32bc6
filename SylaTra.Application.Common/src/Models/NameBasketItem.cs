namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// A section header row; BasketItemName holds its title.
    /// </summary>
    public class NameBasketItem : BasketItem
    {
    }
}
