/*
 * Holds one localization key whose string value equals its constant name.
 */
namespace SylaTra.Application.Common.Localization
{
    public static class AppLocalizationKeys
    {
        public const string AppName_SylaTra = nameof(AppName_SylaTra);
    }
}
