// Stands in for the AndroidX.Core bindings (Xamarin.AndroidX.Core): ContextCompat, FingerprintManagerCompat,
// CancellationSignal. The headless device has no fingerprint sensor.
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>The headless device grants the app every permission it asks about.</summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
    }
}

namespace AndroidX.Core.OS
{
    public class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }

        public void Cancel() => IsCanceled = true;
    }
}

namespace AndroidX.Core.Hardware.Fingerprint
{
    /// <summary>The fingerprint manager of a device without a sensor.</summary>
    public class FingerprintManagerCompat : Java.Lang.Object
    {
        /// <summary>FINGERPRINT_ERROR_HW_UNAVAILABLE.</summary>
        const int FingerprintErrorHwUnavailable = 1;

        FingerprintManagerCompat()
        {
        }

        public static FingerprintManagerCompat From(Context context) => new FingerprintManagerCompat();

        public bool IsHardwareDetected => false;

        public bool HasEnrolledFingerprints => false;

        /// <summary>Without a sensor the request ends at once with the hardware-unavailable error.</summary>
        public void Authenticate(CryptoObject crypto, int flags, AndroidX.Core.OS.CancellationSignal cancel, AuthenticationCallback callback, Android.OS.Handler handler)
        {
            callback.OnAuthenticationError(FingerprintErrorHwUnavailable, new Java.Lang.JavaString("Fingerprint hardware not available."));
        }

        public abstract class AuthenticationCallback : Java.Lang.Object
        {
            public virtual void OnAuthenticationSucceeded(AuthenticationResult result)
            {
            }

            public virtual void OnAuthenticationError(int errMsgId, Java.Lang.ICharSequence errString)
            {
            }

            public virtual void OnAuthenticationFailed()
            {
            }
        }

        public class AuthenticationResult : Java.Lang.Object
        {
        }

        public class CryptoObject : Java.Lang.Object
        {
        }
    }
}
