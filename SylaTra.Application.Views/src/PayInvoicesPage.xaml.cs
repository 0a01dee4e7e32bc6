/*
 * Sizes the invoice list and a line length from the allocated page size, recalculating on each
 * allocation.
 */
using SylaTra.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayInvoicesPage : BaseContentPage
    {
        public PayInvoicesPage()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            var padding = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());

            // Top padding comes from the iOS safe-area inset. The left and right padding are kept,
            // and the bottom is set to zero.
            Padding = new Thickness(Padding.Left, padding.Top, Padding.Right, 0);

            if (this.BindingContext is PayInvoicesViewModel vm)
            {
                vm.LineLength = width - 55;
                // For example, a height of 800 gives a list height of 500 on Android and 465
                // elsewhere. The return keeps the Android value from being overwritten.
                if (Device.RuntimePlatform == Device.Android)
                {
                    vm.InvoicesListHeight = height - 300;
                    return;
                }
                vm.InvoicesListHeight = height - 335;

            }
        }
    }
}
