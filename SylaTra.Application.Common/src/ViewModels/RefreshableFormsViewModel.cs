using System;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SylaTra.Application.Common.ViewModels
{
    public class RefreshableFormsViewModel : BaseFormsViewModel, IRefreshableViewModel
    {
        /// <summary>
        /// Refresh this instance.
        /// </summary>
        public virtual async Task Refresh()
        {
            // The parameterless form always shows the loading indicator.
            await Refresh(true);
        }

        /// <summary>
        /// Refreshes the specified show loading indicator.
        /// </summary>
        /// <returns>The refresh.</returns>
        /// <param name="showLoadingIndicator">If set to <c>true</c> show loading indicator.</param>
        public virtual async Task Refresh(bool showLoadingIndicator)
        {

        }

        private ICommand _refreshCommand;

        /// <summary>
        /// Gets the refresh command.
        /// </summary>
        public virtual ICommand RefreshCommand
        {
            get
            {
                // The command is always executable. Overlapping runs are stopped by the
                // IsRefreshing check in ExecuteRefreshCommand instead.
                return _refreshCommand ?? (_refreshCommand = new Command(ExecuteRefreshCommand, () => true));
            }
        }

        private bool _isRefreshing = false;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is refreshing.
        /// </summary>
        /// <value><c>true</c> if is refreshing; otherwise, <c>false</c>.</value>
        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                // Raises a change notification on every assignment, even when the value is the
                // same.
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        /// <summary>
        /// Executes the refresh command.
        /// </summary>
        public void ExecuteRefreshCommand()
        {
            // Ignores a second pull while a refresh is still in progress.
            if (IsRefreshing)
                return;

            IsRefreshing = true;
            (RefreshCommand as Command)?.ChangeCanExecute();

            // Blocks until Refresh(false) completes. False is passed so the loading indicator is
            // not shown on top of the pull-to-refresh spinner.
            AsyncHelpers.RunSync(() => Refresh(false));

            IsRefreshing = false;
            (RefreshCommand as Command)?.ChangeCanExecute();
        }

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <returns>The view model.</returns>
        /// <param name="parameters">Parameters.</param>
        /// <typeparam name="TViewModel">The 1st type parameter.</typeparam>
        public TViewModel GetViewModel<TViewModel>(params object[] parameters) where TViewModel : BaseFormsViewModel
        {
            // Constructor arguments are supplied through Ioc.Construct in the order given.
            TViewModel viewModel = Ioc.Construct<TViewModel>(parameters);

            if (viewModel is IRefreshableViewModel refreshableViewModel)
            {
                refreshableViewModel.IsRefreshing = true;
                AsyncHelpers.RunSync(() => refreshableViewModel.Refresh());
                refreshableViewModel.IsRefreshing = false;
            }
            
            return viewModel;
        }

        /// <summary>
        /// Checks and provides permissions.
        /// </summary>
        /// <returns>The resulting permission status.</returns>
        /// <param name="permission">Permission.</param>
        /// <typeparam name="TPermission">The 1st type parameter.</typeparam>
        protected async Task<PermissionStatus> CheckPermissionAsync<TPermission>(TPermission permission)
            where TPermission : Xamarin.Essentials.Permissions.BasePermission, new()
        {
            // A permission request is made only when the current status is not already Granted.
            var permStatus = await Xamarin.Essentials.Permissions.CheckStatusAsync<TPermission>();

            if (permStatus != PermissionStatus.Granted)
            {
                permStatus = await Xamarin.Essentials.Permissions.RequestAsync<TPermission>();

                // warn about denied status
                if (permStatus != PermissionStatus.Granted && permStatus != PermissionStatus.Unknown)
                {
                    // A dialog service must be registered. Without one, a denied permission throws
                    // instead of prompting.
                    if (!Ioc.TryResolve(out IMessageDialog dialogService))
                        throw new Exception("Config error: Looking for type 'IMessageDialog' in the Ioc and it was not found.");
                        
                    // Settings open only if the user confirms. The method still returns the denied
                    // status either way.
                    if (await dialogService.ConfirmAsync($"Cannot continue, please allow the application's {typeof(TPermission).Name} access.", "Access Denied", "Open Settings", "Cancel"))
                        AppInfo.ShowSettingsUI();
                }
            }

            return permStatus;
        }
    }
}
