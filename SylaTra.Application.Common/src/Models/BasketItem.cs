namespace SylaTra.Application.Common.Models
{
    using System.Runtime.CompilerServices;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System;
    using SylaTra.Application.Common.Helpers;
    using SylaTra.Localization.Interfaces;

    /// <summary>
    /// Basket item.
    /// </summary>
    public class BasketItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Takes the property name from the expression, so renaming the property keeps the
        /// notification name in step with it.
        /// </summary>
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = this.GetPropertyNameFromExpression(property);
            RaisePropertyChanged(name);
        }

        public void RaisePropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Gets or sets the name of the school.
        /// </summary>
        /// <value>The name of the school.</value>
        public string SchoolName { get; set; }

        /// <summary>
        /// Gets or sets the basket item key.
        /// </summary>
        /// <value>The basket item key.</value>
        public string BasketItemKey { get; set; }

        /// <summary>
        /// Gets or sets the basket item identifier.
        /// </summary>
        /// <value>The basket item identifier.</value>
        public string BasketItemId { get; set; }

        /// <summary>
        /// Gets or sets the order identifier.
        /// </summary>
        /// <value>The order identifier.</value>
        public string OrderId { get; set; }

        /// <summary>
        /// Returns true if there's an order id.
        /// </summary>
        /// <value></value>
        public bool OrderIdFlag { get; set; }

        /// <summary>
        /// Gets or sets the name of the basket item.
        /// </summary>
        /// <value>The name of the basket item.</value>
        public string BasketItemName { get; set; }

        /// <summary>
        /// Error message
        /// </summary>
        public string ResultText { get; set; }

        /// <summary>
        /// Returns ErrorMessage Is Returning.
        /// </summary>
        public bool IsErrorMessage { get; set; } = false;

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>The quantity.</value>
        public virtual int Quantity { get; set; }

        /// <summary>
        /// Gets Quantity Text.
        /// </summary>
        public string QuantityText
        {
            get
            {
                // Resolves the text provider from Ioc on every read and formats the current
                // Quantity into the "BasketQuantity" text.
                return TextProviderExtensions.GetText<BasketItem>(Ioc.Resolve<ITextProvider>(), "BasketQuantity", Quantity);
            }
        }

        /// <summary>
        /// Gets or sets the price.
        /// </summary>
        /// <value>The price.</value>
        public virtual decimal Price { get; set; }

        /// <summary>
        /// Gets or sets the amount before applying promo codes.
        /// </summary>
        /// <value>The amount before promo code.</value>
        private decimal _amountBeforePromoCode;
        /// <summary>
        /// Raises a change notification on every assignment, even when the value is unchanged.
        /// </summary>
        public decimal AmountBeforePromoCode
        {
            get => _amountBeforePromoCode;
            set
            {
                _amountBeforePromoCode = value;
                RaisePropertyChanged(nameof(AmountBeforePromoCode));
            }
        } 

        /// <summary>
        /// Gets or sets whether the promo code is applied.
        /// </summary>
        /// <value>Is Promo Applied</value>
        private bool _isPromoApplied;
        /// <summary>
        /// Raises a change notification on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsPromoApplied
        {
            get => _isPromoApplied;
            set
            {
                _isPromoApplied = value;
                RaisePropertyChanged(nameof(IsPromoApplied));
            }
        } 

        /// <summary>
        /// Gets or sets the amount after applying promo codes.
        /// </summary>
        /// <value>The amount after promo code.</value>
        private decimal _promoPrice;
        /// <summary>
        /// Raises a change notification on every assignment, even when the value is unchanged.
        /// </summary>
        public decimal PromoPrice
        {
            get => _promoPrice;
            set
            {
                _promoPrice = value;
                RaisePropertyChanged(nameof(PromoPrice));
            }
        } 

        /// <summary>
        /// Gets the promo sub total.
        /// </summary>
        /// <value>The quantity multiplied by the promo price.</value>
        public decimal PromoSubTotal
        {
            get
            {
                // Computed like SubTotal, from PromoPrice. For example, 3 × 2.50 gives 7.50. No
                // notification is raised for it, so bindings to this value do not update when
                // Quantity or PromoPrice change.
                return Quantity * PromoPrice;
            }
        }

        /// <summary>
        /// Gets or sets the student.
        /// </summary>
        /// <value>The student.</value>
        public Student Student { get; set; }

        /// <summary>
        /// Gets or sets the client key.
        /// </summary>
        /// <value>The client key.</value>
        public string ClientKey { get; set; }

        /// <summary>
        /// Gets or sets the sub total.
        /// </summary>
        /// <value>The sub total.</value>
        public decimal SubTotal
        {
            get
            {
                // Computed from Quantity and Price on every read. For example, 4 × 1.25 gives
                // 5.00.
                return Quantity * Price;
            }
        }

        /// <summary>
        /// Gets or sets if the basket item is a donation.
        /// </summary>
        /// <value>If it's a donation flag.</value>
        public bool IsDonation { get; set; }
    }
}
