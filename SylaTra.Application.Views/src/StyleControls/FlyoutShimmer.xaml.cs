/*
 * Grid-based placeholder whose layout comes from its compiled XAML, exposing its own bindable
 * WidthRequest that defaults to 250 and flows one way.
 */
using SylaTra.Application.Views.StyleControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.StyleControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlyoutShimmer : Grid
    {
        /// <summary>
        /// Created as a separate property from the inherited VisualElement.WidthRequestProperty, so
        /// values set here are stored under this key only.
        /// </summary>
        public static readonly BindableProperty WidthRequestProperty =
            BindableProperty.Create("WidthRequest", typeof(double), typeof(FlyoutShimmer), 250D, BindingMode.OneWay);

        public double WidthRequest
        {
            get
            {
                return (double)GetValue(WidthRequestProperty);
            }
            set
            {
                SetValue(WidthRequestProperty, value);
            }
        }

        public FlyoutShimmer ()
		{
			InitializeComponent ();
		}
	}
}
