using SylaTra.Application.Common;
using SylaTra.FeatureFlags.Common;

namespace SylaTra.FeatureFlags
{
    /// <summary>
    /// Asks the service for feature flags with the set-up user's token, or the session's token
    /// when no user is set up.
    /// </summary>
    public class FeatureRequestor : IFeatureRequestor
    {
        private User _user;

        public bool GetFeatureFlag(string flag, bool invalidateCache)
        {
            return Ioc.Resolve<IEndpointClient>().GetFeatureFlag(flag, Token, null, invalidateCache);
        }

        public bool GetFeatureFlag(string flag, string clientKey)
        {
            return Ioc.Resolve<IEndpointClient>().GetFeatureFlag(flag, Token, clientKey);
        }

        public string GetFeatureFlagValue(string flag, bool invalidateCache)
        {
            return Ioc.Resolve<IEndpointClient>().GetFeatureFlagValue(flag, Token, null, invalidateCache);
        }

        public void Setup(User user)
        {
            _user = user;
        }

        private string Token => _user?.Token ?? SystemConfiguration.SessionState.SecurityContext.SessionToken;
    }
}
