// Stands in for Xamarin.CommunityToolkit.UI.Views.LayoutState: the state a StateLayout shows.
namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum LayoutState
    {
        None,
        Loading,
        Success
    }
}
