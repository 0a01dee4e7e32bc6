/*
 * Requests a price preview of a basket, with the basket named in the route and the payment method
 * in a header. It receives fees, tax, totals, orders and promo code results. The same response
 * type is used for both type arguments of IReturn.
 */
using System.Collections.Generic;
using CALNOREN.JsonService.Client;

namespace SylaTra.Service.Models
{
    [Route("mobileapi/9.0/parent/basket/{BasketKey}/preview", false)]
    public class GetBasketPreviewRequest : IReturn<GetBasketPreviewResponse, GetBasketPreviewResponse>
    { 
        [HttpHeader("token")]
        public string Token { get; set; }

        /// <summary>
        /// Sent as the "paymentMethodKey" header rather than in the route.
        /// </summary>
        [HttpHeader("paymentMethodKey")]
        public string PaymentMethodKey { get; set; }

        public string BasketKey { get; set; }
    }

    public class GetBasketPreviewResponse
    {
        public string BasketKey { get; set; }

        public decimal ProgramFee { get; set; }

        public decimal FPProgramFeeDiscount { get; set; }

        public decimal SupplementalFee { get; set; }

        public decimal SalesTax { get; set; }

        public decimal SubTotal { get; set; }

        public decimal CartTotal { get; set; }

        public decimal TotalSavings { get; set; }

        /// <summary>
        /// This list and the two promo code lists start empty when the object is constructed.
        /// </summary>
        public List<MobileOrder> Orders { get; set; } = new List<MobileOrder>();
        public bool IsPromoCodeValid { get; set; }
        public decimal SubTotalBeforePromoCodes { get; set; }
        public List<PromoCodeResponse> AppliedPromoCodes { get; set; } = new List<PromoCodeResponse>();
        public List<PromoCodeResponse> FailedPromoCodes { get; set; } = new List<PromoCodeResponse>();
        public decimal PromoCodeTotal { get; set; }
        public decimal TotalAmount { get; set; }
    }
}
