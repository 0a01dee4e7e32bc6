// Stands in for Telerik UI for Xamarin's RadBadgeView (Telerik.XamarinForms.Primitives): a content view with a badge text beside its content.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public class RadBadgeView : ContentView
    {
        public static readonly BindableProperty BadgeTextProperty =
            BindableProperty.Create(nameof(BadgeText), typeof(string), typeof(RadBadgeView), null);

        public static readonly BindableProperty BadgeOffsetXProperty =
            BindableProperty.Create(nameof(BadgeOffsetX), typeof(double), typeof(RadBadgeView), 0d);

        public string BadgeText
        {
            get => (string)GetValue(BadgeTextProperty);
            set => SetValue(BadgeTextProperty, value);
        }

        public double BadgeOffsetX
        {
            get => (double)GetValue(BadgeOffsetXProperty);
            set => SetValue(BadgeOffsetXProperty, value);
        }
    }
}
