// Stands in for Plugin.Fingerprint's CrossFingerprint and the phone's fingerprint reader, whose answers the host sets; by default the phone has no reader.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; set; } = new FingerprintReader();

        /// <summary>The Android activity the prompt would show over; the stand-in only keeps it.</summary>
        public static Func<object> CurrentActivityResolver { get; private set; }

        public static void SetCurrentActivityResolver(Func<object> resolver) => CurrentActivityResolver = resolver;
    }

    /// <summary>
    /// The phone's reader. The host says whether the phone has one with a finger enrolled, and how
    /// the next scan ends.
    /// </summary>
    public class FingerprintReader : IFingerprint
    {
        public bool IsAvailable { get; set; }

        public FingerprintAuthenticationResultStatus ScanResult { get; set; } = FingerprintAuthenticationResultStatus.Failed;

        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
        {
            return Task.FromResult(IsAvailable);
        }

        /// <summary>
        /// Prints the prompt and answers with the scan result, or NotAvailable on a phone without a reader.
        /// </summary>
        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
        {
            Console.WriteLine($"[Fingerprint] {authRequestConfig.Title}: {authRequestConfig.Reason}");
            return Task.FromResult(new FingerprintAuthenticationResult
            {
                Status = IsAvailable ? ScanResult : FingerprintAuthenticationResultStatus.NotAvailable
            });
        }
    }
}
