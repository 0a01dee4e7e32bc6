using Xamarin.Forms;

namespace SylaTra.Application.Common.Controls
{
    /// <summary>
    /// The status bar look a page asks for, kept on the page for the platform to apply while the
    /// page shows.
    /// </summary>
    public static class StatusBar
    {
        public static readonly BindableProperty StatusBarStyleProperty =
            BindableProperty.CreateAttached("StatusBarStyle", typeof(StatusBarStyle), typeof(StatusBar), StatusBarStyle.Default);

        /// <summary>
        /// A null page (AppShell's CurrentPage before any page shows) is ignored.
        /// </summary>
        public static void SetStatusBarStyle(Page page, StatusBarStyle style)
        {
            page?.SetValue(StatusBarStyleProperty, style);
        }
    }
}
