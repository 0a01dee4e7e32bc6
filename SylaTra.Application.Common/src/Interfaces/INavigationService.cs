/*
 * Navigation contract keyed by view model type rather than by page. PushRoot replaces the root,
 * optionally wrapped in navigation, while the push and pop calls move through the normal or modal
 * stack and accept an optional parameter object. Swipe navigation can be turned off and on.
 */
using System.Threading.Tasks;
using System;
using Xamarin.Forms;

namespace SylaTra.Application.Common.Interfaces
{
    public interface INavigationService
    {
        Page CurrentPage { get; }

        CustomNavigationPage NavPage { get; set; }

        Task PushRoot(Type viewModel, bool wrapInNavigation = true, object parameter = null);

        Task PushAsync(Type viewModel, object parameter = null);

        Task PushModalAsync(Type viewModel, object parameter = null);

        Task PopAsync(object parameter = null);

        Task PopModalAsync(object parameter = null);

        Task PopToRootAsync();

        void DisableSwipe();

        void EnableSwipe();
    }
}
