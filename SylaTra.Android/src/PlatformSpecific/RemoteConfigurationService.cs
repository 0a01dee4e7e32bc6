using System.Threading.Tasks;
using SylaTra.Application.Common.Interfaces;
using Firebase.RemoteConfig;
using System;
using Newtonsoft.Json;
using Android.Gms.Extensions;

namespace SylaTra.Android.PlatformSpecific
{
    /// <summary>
    /// Remote configuration service
    /// </summary>
    public class RemoteConfigurationService : IRemoteConfigurationService
    {
        private bool _defaultsSet;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteConfigurationService"/> class.
        /// </summary>
        public RemoteConfigurationService()
        {
            var builder = new FirebaseRemoteConfigSettings.Builder();
            // Caps normal fetches to once an hour; FetchAsync below passes 0 to bypass this cap.
            builder.SetMinimumFetchIntervalInSeconds(3600);
            FirebaseRemoteConfig.Instance.SetConfigSettingsAsync(builder.Build());
        }

        /// <summary>
        /// Fetches remote configuration values asynchronously.
        /// </summary>
        /// <returns></returns>
        public async Task FetchAsync()
        {
            // Defaults from the XML resource are loaded once per instance before the first fetch,
            // so Get has values before any remote data arrives.
            if (!_defaultsSet)
            {
                await FirebaseRemoteConfig.Instance.SetDefaultsAsync(Resource.Xml.defaults);
                _defaultsSet = true;
            }

            // Fetch only downloads; values do not change until ActivateAsync is called.
            await FirebaseRemoteConfig.Instance.FetchAsync(0);
        }

        /// <summary>
        /// Gets a remote configuration value.
        /// </summary>
        /// <typeparam name="TInput">The input type to return.</typeparam>
        public TInput Get<TInput>(string key)
        {
            var value = FirebaseRemoteConfig.Instance.GetString(key);

            // Strings are returned raw; other types are parsed as JSON, e.g. "true" gives bool
            // true and "42" gives int 42.
            if (typeof(TInput) == typeof(string))
                return (TInput)(object)value;

            // An empty value yields default(TInput), such as false or 0 or null, rather than a
            // parse error.
            return !string.IsNullOrEmpty(value) ? JsonConvert.DeserializeObject<TInput>(value) : default;
        }

        /// <summary>
        /// Activates the fetched remote configuration values asynchronously.
        /// </summary>
        /// <returns></returns>
        public async Task ActivateAsync()
        {
            await FirebaseRemoteConfig.Instance.Activate();
        }

        /// <summary>
        /// Sets the default remote configuration values asynchronously.
        /// </summary>
        /// <returns></returns>
        public async Task SetDefaults()
        {
            await FirebaseRemoteConfig.Instance.SetDefaultsAsync(Resource.Xml.defaults);
            _defaultsSet = true;
        }
    }
}
