namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// A meal-account funding line of the basket.
    /// </summary>
    public class MealBasketItem : BasketItem
    {
    }
}
