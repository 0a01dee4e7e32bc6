// Stands in for Xamarin.CommunityToolkit.UI.Views.StateView: the content a StateLayout shows for one state.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class StateView : ContentView
    {
        public static readonly BindableProperty StateKeyProperty =
            BindableProperty.Create(nameof(StateKey), typeof(LayoutState), typeof(StateView), LayoutState.None);

        public LayoutState StateKey
        {
            get => (LayoutState)GetValue(StateKeyProperty);
            set => SetValue(StateKeyProperty, value);
        }
    }
}
