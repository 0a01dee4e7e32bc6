/*
 * Holds localization key constants, mostly for payment method and payment plan texts. Each value
 * is produced by nameof, so the key string looked up is exactly the constant's name, and renaming
 * a constant changes the key it asks for.
 */
namespace SylaTra.Application.Common
{
    public static class LocalizationKeys
    {
        public const string PAYMENT_METHOD_EXPIRED = nameof(PAYMENT_METHOD_EXPIRED);
        public const string PAYMENT_METHOD_DECLINED = nameof(PAYMENT_METHOD_DECLINED);
        public const string CHANGE_PAYMENT_METHOD = nameof(CHANGE_PAYMENT_METHOD);
        public const string UPDATE_PAYMENT_METHOD = nameof(UPDATE_PAYMENT_METHOD);
        public const string EDIT_PAYMENT_PLAN_TITLE = nameof(EDIT_PAYMENT_PLAN_TITLE);
        public const string STOP_PAYMENT_PLAN_TITLE = nameof(STOP_PAYMENT_PLAN_TITLE);
        public const string STOP_PAYMENT = nameof(STOP_PAYMENT);
        public const string STOP_PAYMENTS = nameof(STOP_PAYMENTS);
        public const string NO = nameof(NO);
        public const string ERROR_UNKNOWN = nameof(ERROR_UNKNOWN);
    }
}
