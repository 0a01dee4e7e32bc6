/*
 * Shapes the basket data passed between the app and the service. A basket line is a
 * MobileBasketItem, and the store, invoice and meal kinds derive from it. StoreBasketItemAdd,
 * MealPaymentBasketItemAdd and BasketItemUpdate are the requests that add or change lines, and the
 * Add responses return the BasketKey the lines went into. MobileOrder groups a basket's lines by
 * kind with its fees and subtotal. Processing a basket gives a ProcessBasketResponse holding
 * MobileCartConfirmation results.
 */
using System.Collections.Generic;

namespace SylaTra.Service.Models
{
    /// <summary>
    /// What every basket line has; the store, invoice and meal lines add their own fields.
    /// </summary>
    public class MobileBasketItem
    {
        public string BasketItemKey { get; set; }
        public string ClientKey { get; set; }
        public string StudentKey { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Price is a double here, while order and confirmation amounts are decimal, so a value
        /// moving between them needs a conversion.
        /// </summary>
        public double Price { get; set; }
    }

    public class MobileStoreBasketItem : MobileBasketItem
    {
        public string ProductKey { get; set; }
        /// <summary>
        /// StockOptionId picks one of the product's stock options; the add request spells it
        /// StockOptionID and names the schedule ScheduleKey where this line has ScheduleId.
        /// </summary>
        public string StockOptionId { get; set; }
        public int Quantity { get; set; }
        public double FinalPayment { get; set; }
        public double AmountBeforePromoCode { get; set; }
        public string ScheduleType { get; set; }
        public string ScheduleId { get; set; }
    }

    public class MobileInvoiceBasketItem : MobileBasketItem
    {
        public string InvoiceKey { get; set; }
        public string PaymentType { get; set; }
    }

    /// <summary>
    /// Declares no fields of its own, so a meal line carries only the base line's data; its type
    /// lets MobileOrder keep it in MealPayments.
    /// </summary>
    public class MobileMealBasketItem : MobileBasketItem
    {
    }

    public class StoreBasketItemAdd
    {
        public string ProductKey { get; set; }
        public string StudentKey { get; set; }
        public string ClientKey { get; set; }
        public string StockOptionID { get; set; }
        /// <summary>
        /// UnitPrice is text here, unlike the double Price of a basket line, and BasketItemUpdate
        /// sends it as text too.
        /// </summary>
        public string UnitPrice { get; set; }
        public int Quantity { get; set; }
        public string ScheduleType { get; set; }
        public string ScheduleKey { get; set; }
        public bool EnableSchedule { get; set; }
    }

    public class MealPaymentBasketItemAdd
    {
        public string ClientKey { get; set; }
        public string StudentKey { get; set; }
        /// <summary>
        /// FundingAmount is text as well, not a number.
        /// </summary>
        public string FundingAmount { get; set; }
    }

    public class BasketItemUpdate
    {
        /// <summary>
        /// The line to change is found by BasketItemKey; Quantity and UnitPrice carry the new
        /// values.
        /// </summary>
        public string BasketItemKey { get; set; }
        public int Quantity { get; set; }
        public string UnitPrice { get; set; }
    }

    public class AddStoreBasketItemsResponse : BaseStoreResponse
    {
        public string BasketKey { get; set; }
    }

    public class AddInvoiceBasketItemsResponse : BaseStoreResponse
    {
        public string BasketKey { get; set; }
    }

    public class UpdateBasketItemsResponse
    {
        public string Status { get; set; }
    }

    public class MobileOrder
    {
        public string ClientKey { get; set; }
        public decimal Fees { get; set; }
        public decimal OrderSubTotal { get; set; }
        /// <summary>
        /// Lines are split by kind into three typed lists; none is initialised, so each stays null
        /// until set.
        /// </summary>
        public List<MobileStoreBasketItem> StoreItems { get; set; }
        public List<MobileInvoiceBasketItem> InvoiceItems { get; set; }
        public List<MobileMealBasketItem> MealPayments { get; set; }
    }

    /// <summary>
    /// OrderItems starts empty, so store lines can be added straight away.
    /// </summary>
    public class MobileCartConfirmation
    {
        public string OrderId { get; set; }
        public string ClientKey { get; set; }
        public string Result { get; set; }
        public List<string> ProductKeys { get; set; }
        /// <summary>
        /// Typed as the base line, so this one list can hold store, invoice and meal lines
        /// together.
        /// </summary>
        public List<MobileBasketItem> BasketItems { get; set; }
        public List<MobileOrderItem> OrderItems { get; set; } = new List<MobileOrderItem>();
        public decimal Total { get; set; }
        public decimal TotalSavings { get; set; }
        public decimal SalesTax { get; set; }
        public decimal ProgramFee { get; set; }
        public decimal FPProgramFeeDiscount { get; set; }
        public decimal SupplementalFee { get; set; }
    }

    public class MobileOrderItem
    {
        public string ProductKey { get; set; }
        public int Quantity { get; set; }
    }

    public class ProcessBasketResponse
    {
        public string Result { get; set; }
        public List<MobileCartConfirmation> Confirmations { get; set; }
    }
}
