// Stands in for Xamarin.Essentials.AppInfo: records a request to show the app's settings (see DeviceLog).
namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static void ShowSettingsUI()
        {
            DeviceLog.Record("AppInfo show settings");
        }
    }
}
