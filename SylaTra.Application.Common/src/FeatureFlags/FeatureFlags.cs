/*
 * Holds the string keys used to look up feature flag values; the class names keys only and reads
 * no values itself.
 */
namespace SylaTra.FeatureFlags.Common
{
    /// <summary>
    /// The feature flag keys the app asks for.
    /// </summary>
    public static class FeatureFlags
    {
        /// <summary>
        /// Keys declared with nameof equal the constant's own name, so renaming such a constant
        /// also changes the key string that is looked up.
        /// </summary>
        public const string IsAWSChatEnabled = nameof(IsAWSChatEnabled);
        public const string AWSAccessKey = nameof(AWSAccessKey);
        public const string AWSSecretAccessKey = nameof(AWSSecretAccessKey);
        public const string AWSBotId = nameof(AWSBotId);
        public const string AWSBotAliasId = nameof(AWSBotAliasId);
        public const string AWSInstanceId = nameof(AWSInstanceId);
        public const string AWSContactFlowId = nameof(AWSContactFlowId);
        public const string DisplayDonations = nameof(DisplayDonations);
        public const string EnableCreditCardCVV = nameof(EnableCreditCardCVV);
        /// <summary>
        /// These three keys are fixed strings that differ from their constant names, so renaming
        /// the constant leaves the looked-up key unchanged.
        /// </summary>
        public const string EnableInvoices = "FF-EnableInvoices";
        public const string LiveAgentChat = "SF-LIVECHAT-ENABLED";
        public const string StudentBalanceTransfer = "FF-StudentBalanceTransferRequest";
    }
}
