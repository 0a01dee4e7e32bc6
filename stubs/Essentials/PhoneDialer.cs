// Stands in for Xamarin.Essentials.PhoneDialer: records each number it is asked to dial (see DeviceLog).
namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            DeviceLog.Record($"PhoneDialer open {number}");
        }
    }
}
