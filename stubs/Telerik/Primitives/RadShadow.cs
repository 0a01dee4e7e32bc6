// Stands in for Telerik UI for Xamarin's RadShadow (Telerik.XamarinForms.Primitives): a content view that draws its content with a shadow.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    public class RadShadow : ContentView
    {
    }
}
