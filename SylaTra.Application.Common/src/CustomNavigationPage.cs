using Xamarin.Forms;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// The navigation page the navigation service may hold (INavigationService.NavPage).
    /// </summary>
    public class CustomNavigationPage : NavigationPage
    {
    }
}
