// Stands in for Plugin.Fingerprint.Abstractions FingerprintAuthenticationResult and FingerprintAuthenticationResultStatus: how a fingerprint prompt ended.
namespace Plugin.Fingerprint.Abstractions
{
    public enum FingerprintAuthenticationResultStatus
    {
        Succeeded,
        Failed,
        Canceled,
        NotAvailable
    }

    public class FingerprintAuthenticationResult
    {
        public FingerprintAuthenticationResultStatus Status { get; set; }
    }
}
