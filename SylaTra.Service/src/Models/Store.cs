/*
 * Models for the store. GetProductsResponse lists product summaries with their stock options, and
 * MobileProduct is the full product with its price and quantity rules and eligible students.
 * MobileProductHouseholdStudent says whether one student may buy and at which option prices.
 * Summary and option prices are doubles, while set-price limits and student option prices are
 * decimals.
 */
using System.Collections.Generic;

namespace SylaTra.Service.Models
{
    public class GetProductsResponse : BaseStoreResponse
    {
        public List<MobileProductSummary> Products { get; set; }
    }

    public class MobileProductSummary
    {
        public string ProductKey { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// "standard" or "donation".
        /// </summary>
        public string ProductType { get; set; }
        public string ProductDesc { get; set; }
        public string ClientKey { get; set; }
        public List<SummaryStockOption> StockOptions { get; set; }
    }

    public class SummaryStockOption
    {
        public string StockOptionId { get; set; }
        public string StockOptionName { get; set; }
        /// <summary>
        /// The option's price as a double.
        /// </summary>
        public double StockOptionPrice { get; set; }
        public string Eligibility { get; set; }
    }

    public class MobileProduct
    {
        public string ProductKey { get; set; }
        public string ProductType { get; set; }
        public string ClientKey { get; set; }
        public string Name { get; set; }
        public string ShortDesc { get; set; }
        public string Desc { get; set; }
        /// <summary>
        /// When AllowSetPrice is true, MinSetPrice and MaxSetPrice bound the price;
        /// AllowSetQuantity says whether the quantity can be changed.
        /// </summary>
        public bool AllowSetPrice { get; set; }
        public decimal MaxSetPrice { get; set; }
        public decimal MinSetPrice { get; set; }
        public bool AllowSetQuantity { get; set; }
        public double StandardPrice { get; set; }
        public string LastPurchaseOrderId { get; set; }
        public string LastPurchaseDate { get; set; }
        /// <summary>
        /// RequiredProductRef and RequiredProductName name another product that this one depends
        /// on.
        /// </summary>
        public string RequiredProductRef { get; set; }
        public string RequiredProductName { get; set; }
        public string PromptStudentName { get; set; }
        /// <summary>
        /// Eligible students are given only as text keys.
        /// </summary>
        public List<string> EligibleStudents { get; set; }
        public List<MobileWebForm> WebForms { get; set; }
        public List<MobileStockOption> StockOptions { get; set; }
    }

    public class MobileStockOption
    {
        public string StockOptionID { get; set; }
        public string HistoricalStockOptionKey { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public double Price { get; set; }
        /// <summary>
        /// Stock is held as a count plus a separate QuantityUnlimited flag.
        /// </summary>
        public int QuantityAvailable { get; set; }
        public bool QuantityUnlimited { get; set; }
        public bool IsStandardOption { get; set; }
        public int SortOrder { get; set; }
        public string Eligibility { get; set; }
    }

    public class GetStudentProductStockOptionsResponse
    {
        public List<MobileStockOption> StockOptions { get; set; }
    }

    public class GetProductGroupsResponse : BaseStoreResponse
    {
        public List<MobileProductGroup> ProductGroups { get; set; }
    }

    public class MobileProductGroup
    {
    }

    public class MobileWebForm
    {
    }

    public class MobileWebFormAttachment
    {
    }

    public class MobileAttachment
    {
    }

    public class MobileProductHouseholdStudent
    {
        public string StudentNumber { get; set; }
        /// <summary>
        /// CanStudentPurchase and QuantityAvailableToStudent apply to this one student;
        /// ErrorMessages is an array of texts.
        /// </summary>
        public bool CanStudentPurchase { get; set; }
        public int QuantityAvailableToStudent { get; set; }
        public string[] ErrorMessages { get; set; }
        public List<StockOptionModel> StockOptions { get; set; }
    }

    public class StockOptionModel
    {
        public string StockOptionID { get; set; }
        /// <summary>
        /// Price as a decimal, unlike the double prices of the other stock option models.
        /// </summary>
        public decimal StockOptionPrice { get; set; }
    }
}
