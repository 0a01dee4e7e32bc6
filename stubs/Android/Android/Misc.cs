// Stands in for Android.Graphics, Android.Net, Android.Provider and Android.Hardware.Fingerprints of
// Xamarin.Android (Mono.Android): bitmaps (no pixels), Uri, the settings actions, and the platform fingerprint
// namespace (nothing of it is called: the code uses AndroidX's FingerprintManagerCompat).
namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
    }

    public static class BitmapFactory
    {
        /// <summary>The headless device decodes no images: the bitmap is a blank placeholder.</summary>
        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id) => new Bitmap();
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _uriString;

        Uri(string uriString)
        {
            _uriString = uriString;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => _uriString;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}

namespace Android.Hardware.Fingerprints
{
    /// <summary>The platform fingerprint manager; the code reaches fingerprints through AndroidX instead.</summary>
    public sealed class FingerprintManager : Java.Lang.Object
    {
        FingerprintManager()
        {
        }
    }
}
