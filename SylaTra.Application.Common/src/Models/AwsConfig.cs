using System;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Security.Authentication;

using SylaTra.FeatureFlags.Common;

namespace SylaTra.Application.Common.Models
{
    public class AwsConfig
    {
        /// <summary>
        /// Determines whether or not to use and enable the AWS chat.
        /// </summary>
        public bool AwsChatEnabled { get; private set; }

        /// <summary>
        /// These fields are static, so every AwsConfig instance sees the same values once any
        /// instance has loaded them.
        /// </summary>
        private static string _accessKey;
        public string AccessKey => _accessKey;

        private static string _secretAccessKey;
        public string SecretAccessKey => _secretAccessKey;

        private static string _botId;
        public string BotId => _botId;

        private static string _botAliasId;
        public string BotAliasId => _botAliasId;

        private static string _instanceId;
        public string InstanceId => _instanceId;

        private static string _contactFlowId;
        public string ContactFlowId => _contactFlowId;

        /// <summary>
        /// Loads the AWS settings from the feature flags.
        /// </summary>
        public Task Load() => Task.Run(LoadFlags);

        /// <summary>
        /// Fills the field only while it is null or empty; once set, a value is never replaced by a
        /// later load. A district's own flag (null when it has none) takes precedence, and the
        /// requestor is used only when there is no district.
        /// </summary>
        public void SetFlag(ref string field, District district, string flagName, IFeatureRequestor requestor) => 
            field = string.IsNullOrEmpty(field)
                ? district != null
                    ? district.GetFeatureFlag(flagName)
                    : requestor.GetFeatureFlagValue(flagName, false)
                : field;

        /// <summary>
        /// Throws ArgumentNullException when no feature requestor is registered. Through Load this
        /// runs on a thread-pool thread.
        /// </summary>
        private void LoadFlags()
        {
            if (!Ioc.TryResolve(out IFeatureRequestor requestor))
                throw new ArgumentNullException();

            // Only the first associated district is consulted. A null session or an empty district
            // list falls back to the requestor.
            var district = SystemConfiguration.SessionState
                ?.AssociatedDistricts
                ?.FirstOrDefault();

            // Unlike the static settings below, this flag is read again on every load.
            AwsChatEnabled = requestor.GetFeatureFlag(FeatureFlags.Common.FeatureFlags.IsAWSChatEnabled, false);
            SetFlag(ref _accessKey, district, FeatureFlags.Common.FeatureFlags.AWSAccessKey, requestor);
            SetFlag(ref _secretAccessKey, district, FeatureFlags.Common.FeatureFlags.AWSSecretAccessKey, requestor);
            SetFlag(ref _botId, district, FeatureFlags.Common.FeatureFlags.AWSBotId, requestor);
            SetFlag(ref _botAliasId, district, FeatureFlags.Common.FeatureFlags.AWSBotAliasId, requestor);
            SetFlag(ref _instanceId, district, FeatureFlags.Common.FeatureFlags.AWSInstanceId, requestor);
            SetFlag(ref _contactFlowId, district, FeatureFlags.Common.FeatureFlags.AWSContactFlowId, requestor);
        }
    }
}
