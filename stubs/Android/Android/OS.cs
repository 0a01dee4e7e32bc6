// Stands in for Android.OS of Xamarin.Android (Mono.Android): the platform version, Handler and Bundle.
using System.Collections.Generic;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Lollipop = 21,
        O = 26,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The headless device runs Android 13.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;

            public static string Release => "13";
        }

        public static string Manufacturer => "Headless";

        public static string Model => "Host";
    }

    public class Handler : Java.Lang.Object
    {
    }

    /// <summary>A set of named values (an intent's extras, saved state).</summary>
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal void Put(string key, object value) => _values[key] = value;

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public string GetString(string key) => _values.TryGetValue(key, out var value) ? value as string : null;

        public int GetInt(string key, int defaultValue) => _values.TryGetValue(key, out var value) && value is int i ? i : defaultValue;
    }
}
