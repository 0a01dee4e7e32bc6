/*
 * Settings model filled from appsettings.json, covering the environment, country, feature switches
 * and chat settings.
 */
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// The contents of appsettings.json.
    /// </summary>
    public class AppSettings : IApplicationSettings
    {
        public ApplicationEnvironment Environment { get; set; }

        public bool UsePendo { get; set; }

        public ApplicationCountry Country { get; set; }

        public EnvironmentSettings EnvironmentSettings { get; set; }

        public ChatSettings ChatSettings { get; set; }

        /// <summary>
        /// Explicit interface member, so IApplicationSettings exposes the chat settings as
        /// IChatSettings while the public property keeps the concrete ChatSettings type with
        /// setters.
        /// </summary>
        IChatSettings IApplicationSettings.ChatSettings => ChatSettings;

        public bool IsDemoMode { get; set; }

        public bool QAMode { get; set; }
    }

    public class ChatSettings : IChatSettings
    {
        public string PodName { get; set; }

        public string OrgId { get; set; }

        public string DeploymentId { get; set; }

        public string ButtonId { get; set; }
    }
}
