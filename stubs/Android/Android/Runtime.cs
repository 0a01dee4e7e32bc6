// Stands in for Android.Runtime of Xamarin.Android (Mono.Android): the JNI handle ownership enum and the
// resource id fix-up that generated Resource classes call.
namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    public static class ResourceIdManager
    {
        /// <summary>On a device this renumbers library resource ids; the app's own ids are final here.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}
