/*
 * Each time the settings page gets its size, it sets its top padding to the iOS safe-area inset,
 * keeps its left and right padding, and sets the bottom to zero.
 */
using SylaTra.Application.Common;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using PageiOS = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace SylaTra.Application.Views
{
    public partial class StudentSettingsPage : BaseContentPage
    {
        public StudentSettingsPage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            #region For iOS Devices ONLY
            var safeInsets = PageiOS.SafeAreaInsets(this.On<iOS>());
            // Bottom padding is set to 0 on every call, so any bottom padding set in XAML is
            // replaced.
            this.Padding = new Thickness(this.Padding.Left, safeInsets.Top, this.Padding.Right, 0);
            #endregion
        }
    }
}
