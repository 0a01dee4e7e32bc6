/*
 * Loads the page layout and, on every size change, sets the top padding to the iOS safe-area top
 * inset.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace SylaTra.Application.Views
{
    public partial class EditProfileDetailsPage : BaseContentPage
    {
        public EditProfileDetailsPage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            var info = On<iOS>().SafeAreaInsets();
            // The bottom padding is always set to zero, so no bottom inset is applied.
            this.Padding = new Thickness(this.Padding.Left, info.Top, this.Padding.Right, 0);
        }
    }
}
