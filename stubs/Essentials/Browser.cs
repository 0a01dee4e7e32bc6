// Stands in for Xamarin.Essentials.Browser: records each URI it is asked to open (see DeviceLog).
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            DeviceLog.Record($"Browser open {uri}");
            return Task.CompletedTask;
        }
    }
}
