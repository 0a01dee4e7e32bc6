/*
 * Fetches a basket by key and returns its contents split into store items, invoice items and meal
 * payments, on top of the fields it inherits from BaseStoreResponse.
 */
using System.Collections.Generic;
using CALNOREN.JsonService.Client;

namespace SylaTra.Service.Models
{
    [Route("mobileapi/9.0/parent/basket/{BasketKey}", false)]
    public class GetBasketRequest : IReturn<GetBasketResponse>
    {
        [HttpHeader("token")]
        public string Token { get; set; }

        public string BasketKey { get; set; }
    }

    public class GetBasketResponse : BaseStoreResponse
    {
        public string BasketKey { get; set; }

        /// <summary>
        /// Each of the three lists starts as an empty list on construction.
        /// </summary>
        public List<MobileStoreBasketItem> StoreItems { get; set; } = new();

        public List<MobileInvoiceBasketItem> InvoiceItems { get; set; } = new();

        public List<MobileMealBasketItem> MealPayments { get; set; } = new();
    }
}
