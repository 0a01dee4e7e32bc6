// Stands in for Android.Manifest of Xamarin.Android (Mono.Android): the permission names the code checks.
namespace Android
{
    public sealed class Manifest
    {
        public static class Permission
        {
            public const string UseBiometric = "android.permission.USE_BIOMETRIC";
        }
    }
}
