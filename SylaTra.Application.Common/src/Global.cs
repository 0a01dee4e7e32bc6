/*
 * Gives app-wide access to settings read from an embedded JSON resource and to a remote
 * configuration step. Settings deserializes appsettings.json the first time AppSettingsFile is
 * read and keeps the result in a static field. ApplicationSettings, Country, EndpointUrl,
 * IsDemoMode and QAMode all read through that one instance. RemoteConfig resolves an optional
 * service from Ioc and, when one is registered, fetches and then activates.
 */
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Models;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// App-wide settings and remote configuration.
    /// </summary>
    public static class Global
    {
        public static class Settings
        {
            private static AppSettings _applicationSettings;

            /// <summary>
            /// Read once from appsettings.json, which ships inside this assembly.
            /// </summary>
            public static IApplicationSettings ApplicationSettings => AppSettingsFile;

            public static AwsConfig AwsConfig { get; } = new AwsConfig();

            public static ApplicationCountry Country => ApplicationSettings.Country;

            /// <summary>
            /// Indexes the endpoints by the configured country first, then by the configured
            /// environment, and returns that entry's Url.
            /// </summary>
            public static string EndpointUrl => ApplicationSettings.EnvironmentSettings.Endpoints[Country][ApplicationSettings.Environment].Url;

            public static bool IsDemoMode => AppSettingsFile.IsDemoMode;

            public static bool QAMode => AppSettingsFile.QAMode;

            private static AppSettings AppSettingsFile
            {
                get
                {
                    // Only the first read loads the resource; later calls return the cached
                    // instance without reading it again.
                    if (_applicationSettings == null)
                    {
                        using (var reader = new StreamReader(typeof(Global).Assembly.GetManifestResourceStream("appsettings.json")))
                            _applicationSettings = JsonConvert.DeserializeObject<AppSettings>(reader.ReadToEnd());
                    }

                    return _applicationSettings;
                }
            }
        }

        public static class RemoteConfig
        {
            /// <summary>
            /// Fetches and activates the remote configuration through the registered service;
            /// without one it does nothing.
            /// </summary>
            public static async Task FetchAndActivate()
            {
                if (!Ioc.TryResolve(out IRemoteConfigurationService remoteConfiguration))
                    return;

                await remoteConfiguration.FetchAsync();
                // Activation is awaited only after the fetch has completed, so it runs on the
                // finished fetch.
                await remoteConfiguration.ActivateAsync();
            }
        }
    }
}
