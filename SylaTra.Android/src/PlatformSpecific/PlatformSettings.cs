/*
 * Android implementation of IPlatformSettings. Values live in a private shared-preferences file
 * named SylaTra. Objects pass through Json.NET, so GetValue<T> returns null for an absent key, and
 * SetValue<T> with a null object stores null. Writes use Apply, which updates the in-memory values
 * at once and saves them to disk in the background. Device details come from Build and from the
 * current UI culture.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.OS;
using Newtonsoft.Json;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;

namespace SylaTra.Android.PlatformSpecific
{
    /// <summary>
    /// Settings kept in the app's shared preferences (objects as JSON), and what the device tells of itself.
    /// </summary>
    public class PlatformSettings : IPlatformSettings
    {
        private const string DeviceIdKey = "DeviceUniqueIdentifier";

        /// <summary>
        /// Opened from the application context when the instance is created, so the preferences do
        /// not depend on any activity.
        /// </summary>
        private readonly ISharedPreferences _preferences = global::Android.App.Application.Context.GetSharedPreferences("SylaTra", FileCreationMode.Private);

        public string GetValue(string key) => _preferences.GetString(key, null);

        public T GetValue<T>(string key) where T : class
        {
            var value = GetValue(key);
            return value == null ? null : JsonConvert.DeserializeObject<T>(value);
        }

        /// <summary>
        /// A key that was never set reads as false.
        /// </summary>
        public bool GetBooleanValue(string key) => _preferences.GetBoolean(key, false);

        public void SetValue(string key, string value) => _preferences.Edit().PutString(key, value).Apply();

        public void SetValue<T>(string key, T obj) where T : class => SetValue(key, obj == null ? null : JsonConvert.SerializeObject(obj));

        public void SetBooleanValue(string key, bool value) => _preferences.Edit().PutBoolean(key, value).Apply();

        /// <summary>
        /// Keeps three parts of the assembly version, for example 2.4.1 from 2.4.1.0.
        /// </summary>
        public string GetAppVersion() => typeof(PlatformSettings).Assembly.GetName().Version.ToString(3);

        public string GetOperatingSystem() => "Android";

        public string GetOperatingSystemVersion() => Build.VERSION.Release;

        public string GetDeviceModel() => Build.Model;

        public string GetDeviceManufacturer() => Build.Manufacturer;

        public string GetDeviceUniqueIdentifier()
        {
            // The first call creates a GUID and stores it, so later calls, including those after a
            // restart, return that same id for as long as the preferences are kept.
            var id = GetValue(DeviceIdKey);
            if (id == null)
            {
                id = Guid.NewGuid().ToString();
                SetValue(DeviceIdKey, id);
            }
            return id;
        }

        public string GetPreferredLanguages() => CultureInfo.CurrentUICulture.Name;

        public void LogException(Exception ex)
        {
            // Nothing is logged when no ICrashLogger has been registered yet.
            if (Ioc.TryResolve(out ICrashLogger crashLogger))
            {
                crashLogger.LogException(ex);
            }
        }
    }
}
