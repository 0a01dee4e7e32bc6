/*
 * Platform hooks for settings access, opening the app store, and a download path.
 */
namespace SylaTra.Application.Common
{
    public interface IPlatformUtilities
    {
        bool CanOpenSettings { get; }
        void OpenSettings();
        void OpenAppStore();
        string GetDownloadPath { get; }
    }
}
