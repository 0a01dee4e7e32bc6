/*
 * Fixed action names for analytics events, kept as constants so every caller uses one spelling
 * instead of repeating string literals across the app.
 */
namespace SylaTra.Application.Common.Analytics
{
    public static class GAEventActions
    {
        public const string Authenticate   = "Authenticate";
        public const string Logout         = "Logout";
        public const string Added          = "Added";
        public const string Removed        = "Removed";
        public const string Updated        = "Updated";
        public const string Selected       = "Selected";
        public const string Requested      = "Requested";
        public const string Payment        = "Payment";
    }
}
