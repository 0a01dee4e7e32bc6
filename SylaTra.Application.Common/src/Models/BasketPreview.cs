using System.Collections.Generic;
using SylaTra.Service;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Basket preview.
    /// </summary>
    public class BasketPreview
    {
        /// <summary>
        /// Gets or sets the basket key.
        /// </summary>
        /// <value>The basket key.</value>
        public string BasketKey { get; set; }

        /// <summary>
        /// Gets or sets the program fee.
        /// </summary>
        /// <value>The program fee.</value>
        public decimal ProgramFee { get; set; }

        /// <summary>
        /// Gets the Family friendly discount on the program fee
        /// </summary>
        public decimal FPProgramFeeDiscount { get; set; }

        /// <summary>
        /// Gets or sets the annual program fee.
        /// </summary>
        /// <value>The annual program fee.</value>
        public decimal AnnualProgramFee { get; set; }

        /// <summary>
        /// Gets or sets the sales tax.
        /// </summary>
        /// <value>The sales tax.</value>
        public decimal SalesTax { get; set; }

        /// <summary>
        /// Gets or sets the sub total.
        /// </summary>
        /// <value>The sub total.</value>
        public decimal SubTotal { get; set; }

        /// <summary>
        /// Gets or sets the sub total before promo codes.
        /// </summary>
        /// <value>The sub total before promo code.</value>
        public decimal SubTotalBeforePromoCodes { get; set; }

        /// <summary>
        /// Gets or sets the promo code Total.
        /// </summary>
        /// <value>The promo code total.</value>
        public decimal PromoCodeTotal { get; set; }

        /// <summary>
        /// Gets or sets the total amount.
        /// </summary>
        /// <value>The total amount.</value>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Gets or sets the orders.
        /// </summary>
        /// <value>The orders.</value>
        public List<Order> Orders { get; set; } = new List<Order>();
        
        /// <summary>
        /// Gets or sets the applied promo codes.
        /// </summary>
        /// <value>The applied promo codes.</value>
        public List<PromoCodeResponse> AppliedPromoCodes { get; set; } = new List<PromoCodeResponse>();

        /// <summary>
        /// Gets or sets the failed promo codes.
        /// </summary>
        /// <value>The failed promo codes.</value>
        public List<PromoCodeResponse> FailedPromoCodes { get; set; } = new List<PromoCodeResponse>();

        /// <summary>
        /// Gets or sets the error
        /// </summary>
        public PromoCodeFailedResponse PromoCodeError { get; set; }
    }
}
