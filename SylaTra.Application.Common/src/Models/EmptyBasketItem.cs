/*
 * Placeholder basket row whose EmptyText is fetched from the resolved text provider each time an
 * instance is created.
 */
using SylaTra.Localization.Interfaces;

namespace SylaTra.Application.Common.Models
{
    public class EmptyBasketItem : BasketItem
    {
        public override decimal Price { get; set; }
        public string EmptyText { get; set; } = Ioc.Resolve<ITextProvider>().GetText<EmptyBasketItem>("EmptyCart");
    }
}
