/*
 * Holds the service's in-memory client data as static members, so one shared copy lives for the
 * whole process and every reader sees whatever any caller last assigned or added. Collections
 * without an initializer start null and must be assigned before use. The basket, balance, token,
 * payment and registration collections start empty, so items can be added at once. FeatureFlags
 * maps flag and setting names to string values.
 */
using SylaTra.Service.Models;
using System.Collections.Generic;

namespace SylaTra.Service
{
    public static class DummyClientData
    {
        public static List<MobileDistrict> Districts { get; set; }
        /// <summary>
        /// A list of pairs rather than a dictionary, so one district key may appear with several
        /// schools, and finding them means scanning the whole list.
        /// </summary>
        public static List<KeyValuePair<string, string>> DistrictsToSchools { get; set; }
        public static List<MobileSchool> Schools { get; set; }
        public static List<MobileStudent> Students { get; set; }
        public static List<MobilePaymentMethod> PaymentMethods { get; set; }
        public static List<MobileInvoice> Invoices { get; set; }
        public static List<MobileScheduleDesc> InvoiceSchedules { get; set; }
        public static MobileScheduleDesc PaymentSchedule { get; set; }
        public static List<MobilePaymentPlan> PaymentPlans { get; set; }
        public static List<MobileProductSummary> Products { get; set; }
        public static List<MobileProductGroup> ProductGroups { get; set; }
        public static List<SummaryStockOption> SummaryStockOptions { get; set; }
        public static List<MobileWebForm> WebForms { get; set; }
        public static List<MobileWebFormAttachment> MobileWebFormAttachments { get; set; }
        public static List<MobileDepartment> DepartmentList { get; set; }
        public static List<MobileQuickLinkGroups> QuickLinksHomeItems { get; set; }       
        public static List<MobileGreenlightCard> GreenlightCards { get; set; }
        /// <summary>
        /// From here the initializers give empty collections, so Add works without a prior null
        /// check.
        /// </summary>
        public static List<MobileStoreBasketItem> StoreBasketList { get; set; } = new List<MobileStoreBasketItem>();
        public static List<MobileInvoiceBasketItem> InvoiceBasketList { get; set; } = new List<MobileInvoiceBasketItem>();
        public static List<MobileGreenlightStudentBalances> GreenlightStudentBalances { get; set; } = new List<MobileGreenlightStudentBalances>();
        public static List<MobileGreenlightStudentTransaction> GreenlightStudentTransactions { get; set; } = new List<MobileGreenlightStudentTransaction>();
        public static List<string> Tokens { get; set; } = new List<string>();
        public static List<MobileMealBasketItem> MealMoneyBasketList { get; set; } = new List<MobileMealBasketItem>();
        public static List<MobilePaymentSummary> Payments { get; set; } = new List<MobilePaymentSummary>();
        /// <summary>
        /// Keyed by string: Dictionary.Add throws on a repeated key, while the indexer replaces the
        /// existing entry.
        /// </summary>
        public static IDictionary<string, MobileFamilyPassRegistration> FamilyPassRegistrations { get; set; } = new Dictionary<string, MobileFamilyPassRegistration>();
        public static MobileRegisterGreenLightAccountResponse MobileGreenLightAccount { get; set; }
        /// <summary>
        /// Defaults to 0 until set, and GreenlightAdLargeHide below defaults to false.
        /// </summary>
        public static int NumCallsUntilTimeout { get; set; }
        public static bool GreenlightAdLargeHide { get; set; }
        public static List<MobileAutoPaySettings> AutoPaySettings { get; set; }
        public static List<MobileAutopaySubscription> AutopaySubscriptions { get; set; }

        /// <summary>
        /// A public field rather than a property, so the whole dictionary can be replaced. Values
        /// are plain strings that are not uniform: FF-Greenlight is "true" but the other flags are
        /// "enabled", so a check must compare against the exact text stored.
        /// </summary>
        public static Dictionary<string, string> FeatureFlags = new Dictionary<string, string>
        {
            {   "FF-Greenlight", "true" },
            {   "FF-StudentBalanceTransferRequest", "enabled" },
            { "FF-EnableInvoices", "enabled" },
            { "FF-FamilyPass", "enabled" },
            // The AWS chat's settings (AwsConfig), plain demo values.
            { "AWSAccessKey", "demo-access-key" },
            { "AWSSecretAccessKey", "demo-secret-key" },
            { "AWSInstanceId", "demo-instance" },
            { "AWSContactFlowId", "demo-contact-flow" }
        };
    }
}
