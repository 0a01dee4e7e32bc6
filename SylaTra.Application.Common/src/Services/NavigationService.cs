using System;
using System.Threading.Tasks;
using SylaTra.Application.Common.Interfaces;
using Xamarin.Forms;

namespace SylaTra.Application.Common.Services
{
    /// <summary>
    /// Navigates the Shell by view model: XViewModel opens the route of XPage, the page name in
    /// lower case. A parameter is left in ParameterHelper under a new key passed as
    /// ?parameter=key.
    /// </summary>
    public class NavigationService : INavigationService
    {
        public Page CurrentPage => Shell.Current?.CurrentPage;

        public CustomNavigationPage NavPage { get; set; }

        public Task PushRoot(Type viewModel, bool wrapInNavigation = true, object parameter = null)
        {
            return GoTo("//" + GetRoute(viewModel), parameter);
        }

        public Task PushAsync(Type viewModel, object parameter = null)
        {
            return GoTo(GetRoute(viewModel), parameter);
        }

        /// <summary>
        /// Shell shows a page modally when the page's Shell.PresentationMode says so; the route
        /// is the same.
        /// </summary>
        public Task PushModalAsync(Type viewModel, object parameter = null)
        {
            return GoTo(GetRoute(viewModel), parameter);
        }

        public Task PopAsync(object parameter = null)
        {
            return GoTo("..", parameter);
        }

        public Task PopModalAsync(object parameter = null)
        {
            return GoTo("..", parameter);
        }

        public Task PopToRootAsync()
        {
            return Shell.Current.Navigation.PopToRootAsync();
        }

        public void DisableSwipe()
        {
            Shell.Current.FlyoutBehavior = FlyoutBehavior.Disabled;
        }

        public void EnableSwipe()
        {
            Shell.Current.FlyoutBehavior = FlyoutBehavior.Flyout;
        }

        private static string GetRoute(Type viewModel)
        {
            string name = viewModel.Name.EndsWith("ViewModel") ? viewModel.Name.Substring(0, viewModel.Name.Length - 9) : viewModel.Name;
            return (name + "Page").ToLowerInvariant();
        }

        private static Task GoTo(string route, object parameter)
        {
            if (parameter != null)
            {
                string key = Guid.NewGuid().ToString("N");
                ParameterHelper.Instance.SetParameter(key, parameter);
                route += "?parameter=" + key;
            }

            return Device.InvokeOnMainThreadAsync(() => Shell.Current.GoToAsync(route));
        }
    }
}
