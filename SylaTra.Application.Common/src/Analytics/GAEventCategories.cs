/*
 * Fixed category names for analytics events, kept as constants so that call sites share a single
 * spelling for each category.
 */
namespace SylaTra.Application.Common.Analytics
{
    public static class GAEventCategories
    {
        public const string Account        = "Account";
        public const string PasswordReset  = "PasswordReset";
        public const string Student        = "Student";
        public const string PaymentMethod  = "PaymentMethod";
        public const string CafeteriaMeals = "CafeteriaMeals";
        public const string Invoices       = "Invoices";
        public const string PaymentPlan    = "PaymentPlan";
    }
}
