/*
 * Wraps a single token string in a settable property.
 */
namespace SylaTra.FeatureFlags.Common
{
    public class User
    {
        public string Token { get; set; }
    }
}
