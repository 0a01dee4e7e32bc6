/*
 * Summary row for a basket or checkout list that carries a fee price, a subtotal, a promotional
 * subtotal and a promotion switch, each announcing its changes so bound views update.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SylaTra.Application.Common.Models
{
    public class FeeBasketItem : BasketItem, INotifyPropertyChanged
    {
        decimal _price;
        /// <summary>
        /// Every setter stores the value and calls RaisePropertyChanged without checking for an
        /// equal old value, so reassigning the same amount still notifies.
        /// </summary>
        public override decimal Price
        {
            get { return _price; }
            set
            {
                _price = value;
                RaisePropertyChanged();
            }
        }
        decimal _subTotal;
        public decimal SubTotal
        {
            get { return _subTotal; }
            set
            {
                _subTotal = value;
                RaisePropertyChanged();
            }
        }
        decimal _promoSubTotal;
        public decimal PromoSubTotal
        {
            get { return _promoSubTotal; }
            set
            {
                _promoSubTotal = value;
                RaisePropertyChanged();
            }
        }

        bool _isPromoEnabled;
        public bool IsPromoEnabled
        {
            get { return _isPromoEnabled; }
            set
            {
                _isPromoEnabled = value;
                RaisePropertyChanged();
            }
        }
    }
}
