/*
 * Resizes the layout to the window on every size allocation, and forwards the drawer's close event
 * to the view model's callback.
 */
using SylaTra.Application.Common.Logging;
using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoicesPaymentOptionsPage : BaseContentPage
    {
        public InvoicesPaymentOptionsPage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Top padding comes from the iOS safe-area inset. The left and right padding stay as
            // they are, and the bottom is set to zero.
            var padding = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());

            Padding = new Thickness(Padding.Left, padding.Top, Padding.Right, 0);

            if (this.BindingContext is InvoicesPaymentOptionsViewModel vm)
            {
                // For example, a width of 375 gives a LineLength of 320.
                vm.LineLength = width - 55;
            }
        }
        private void Drawer_DrawerClosed(object sender, System.EventArgs e)
        {
            if (BindingContext is InvoicesPaymentOptionsViewModel vm)
            {
                // If DrawerClosed has not been assigned, nothing happens.
                vm.DrawerClosed?.Invoke();
            }

        }
    }
}
