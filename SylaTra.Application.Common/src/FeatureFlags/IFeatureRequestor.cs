namespace SylaTra.FeatureFlags.Common
{
    public interface IFeatureRequestor
    {
        bool GetFeatureFlag(string flag, bool invalidateCache);

        bool GetFeatureFlag(string flag, string clientKey);

        string GetFeatureFlagValue(string flag, bool invalidateCache);

        /// <summary>
        /// Sets the user whose token the flags are asked with.
        /// </summary>
        void Setup(User user);
    }
}
