using SylaTra.Application.Common.Models;
using Xamarin.Forms;

namespace SylaTra.Application.Views
{
    public class BasketItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate HeaderTemplate { get; set; }
        public DataTemplate StoreItemTemplate { get; set; }
        public DataTemplate MealItemTemplate { get; set; }
        public DataTemplate InvoiceItemTemplate { get; set; }
        public DataTemplate FeeTemplate { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        /// <summary>
        /// A section's NameBasketItem is drawn as its title, its FeeBasketItem as its totals, a
        /// store line with its quantity buttons, a meal or invoice line with its edit button, and
        /// every other line as itself. A template that is not given falls back to the line itself.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            switch (item)
            {
                case NameBasketItem _:
                    return HeaderTemplate;
                case FeeBasketItem _:
                    return FeeTemplate ?? ItemTemplate;
                case StoreBasketItem _:
                    return StoreItemTemplate ?? ItemTemplate;
                case MealBasketItem _:
                    return MealItemTemplate ?? ItemTemplate;
                case InvoiceBasketItem _:
                    return InvoiceItemTemplate ?? ItemTemplate;
                default:
                    return ItemTemplate;
            }
        }
    }
}
