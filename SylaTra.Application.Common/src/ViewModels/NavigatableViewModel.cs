using System;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common.Interfaces;
using static Xamarin.Forms.Page;

namespace SylaTra.Application.Common.ViewModels
{
    /// <summary>
    /// Allows for Navigating to other ViewModels
    /// </summary>
    public class NavigatableViewModel : ObservableViewModel
    {
        /// <summary>
        /// Gets the back command.
        /// </summary>
        /// <returns>The back command.</returns>
        public virtual ICommand BackCommand => _backCommand ?? (_backCommand = new AsyncCommand(async () => { await Xamarin.Forms.Shell.Current.GoToAsync(".."); }));


        /// <summary>
        /// Navigates to the specified View Model
        /// </summary>
        /// <param name="parameter"></param>
        /// <typeparam name="TViewModel">The ViewModel to navigate to.</typeparam>
        public async Task ShowViewModel<TViewModel>(object parameter = default(object))
            where TViewModel : BaseFormsViewModel
        {
            // The navigation service is resolved on every call rather than cached. Resolution
            // fails if none is registered.
            INavigationService navigationService = Ioc.Resolve<INavigationService>();
            await navigationService.PushAsync(typeof(TViewModel), parameter);
        }

        /// <summary>
        /// Same as ShowViewModel, but the target is pushed as a modal page.
        /// </summary>
        public async Task ShowModalViewModel<TViewModel>(object parameter = default)
            where TViewModel : BaseFormsViewModel
        {
            INavigationService navigationService = Ioc.Resolve<INavigationService>();
            await navigationService.PushModalAsync(typeof(TViewModel), parameter);
        }

        /// <summary>
        /// Forwards to the Type overload, which always pushes the new root with wrapInNavigation
        /// set to true.
        /// </summary>
        public void ShowViewModelAsRoot<TViewModel>(object parameter = default(object)) where TViewModel : BaseFormsViewModel
        {
            ShowViewModelAsRoot(typeof(TViewModel), parameter);
        }

        /// <summary>
        /// Pops the view model back to its previous one.
        /// </summary>
        public async Task PopViewModel(object parameter = default(object))
        {
            INavigationService navigationService = Ioc.Resolve<INavigationService>();
            await navigationService.PopAsync(parameter);
        }

        public void ShowViewModelAsRoot(Type viewModel, object parameter = default(object))
        {
            INavigationService navigationService = Ioc.Resolve<INavigationService>();
            // Replaces the root rather than pushing onto the current stack. wrapInNavigation is
            // fixed to true for every root.
            navigationService.PushRoot(viewModel, wrapInNavigation: true, parameter);
        }

        public async Task PopModalViewModel(object parameter = default(object))
        {
            INavigationService navigationService = Ioc.Resolve<INavigationService>();
            await navigationService.PopModalAsync(parameter);
        }

        /// <summary>
        /// Returns to the root of the current navigation stack. ContinueShoppingCommand relies on
        /// this.
        /// </summary>
        public async Task PopToRoot()
        {
            INavigationService navigationService = Ioc.Resolve<INavigationService>();
            await navigationService.PopToRootAsync();
        }
        
        ICommand _backCommand;
    }
}
