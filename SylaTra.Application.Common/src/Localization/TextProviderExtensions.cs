/*
 * Adds a GetText<T> extension on ITextProvider that passes the key and arguments to the provider's
 * GetText<T>.
 */
namespace SylaTra.Localization.Interfaces
{
    public static class TextProviderExtensions
    {
        public static string GetText<T>(this ITextProvider textProvider, string key, params object[] args)
        {
            return textProvider.GetText<T>(key, args);
        }
    }
}
