using Lottie.Forms;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Controls;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Application.Views.StyleControls;
using SylaTra.Localization;
using SylaTra.ViewModel.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TinyMessenger;
using Telerik.XamarinForms.ImageEditor;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Primitives;

namespace SylaTra.Application.Views
{
	public partial class HomePage : BaseContentPage
	{
		private double _bottomPadding;

		public HomePage()
		{
			// This is needed to make the StateView object referenced at the end compile correctly in release mode.
			// Without this the Release build optimizes away the StateView declaration.
			var stateView = new StateView();

			// This crazy thing is needed to enable the LoadingView compiled bindings as well. Otherwise they will not be set at runtime.
			StateLayout.GetStateViews(this);

			InitializeComponent();

			SetBackButton("\uF0C9", (string)null);

			if (!SystemConfiguration.SessionState.DisplayStore)
			{
				// The store button is found by Priority 1; if none has it, Remove gets null and
				// nothing is removed.
				var toRemove = ToolbarItems.FirstOrDefault(x => x.Priority == 1);
				ToolbarItems.Remove(toRemove);

				var titleView = Shell.GetTitleView(this) as StackLayout;
				if (titleView != null)
				{
					// Only the first child of the title view is checked, and only when it is an
					// Image.
					var image = titleView?.Children[0] as Image;
					if (image != null)
					{
						switch (Device.RuntimePlatform)
						{
							case Device.iOS:
								// With the store button gone, the logo is pushed right by a
								// per-platform margin; other platforms keep their margin.
								image.Margin = new Thickness(60, 0, 0, 0);
								break;

							case Device.Android:
								image.Margin = new Thickness(50, 0, 0, 0);
								break;
						}
					}
				}

			}
		}
		
		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			// The current bottom padding is recorded on every size change.
			_bottomPadding = Padding.Bottom;
		}

		protected override void OnAppearing()
		{
			Log.Debug("[HomePage] OnAppearing");
			Shell.SetNavBarIsVisible(this, true);
			StatusBar.SetStatusBarStyle(this, StatusBarStyle.DarkText);
			base.OnAppearing();
			Log.Debug("[HomePage] OnAppearing complete");
		}

		/// <summary>
		/// Overriden to call the back button in the view model
		/// instead of NavigatableViewModel basic method.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			var vm = BindingContext as HomeViewModel;
			if (vm != null)
			{
				if (vm.BackCommand != null)
				{
					if (vm.BackCommand.CanExecute(null))
					{
						vm.BackCommand.Execute(null);
					}
				}
			}

			// Always returns true, so the platform never handles back itself, even when there is
			// no HomeViewModel or the command cannot run.
			return true;
		}

		/// <summary>
		/// Actually open and close drawer.
		/// </summary>
		private void DrawerOpenCloseToggle(object sender, EventArgs e)
		{
			Drawer.IsOpen = !Drawer.IsOpen;
		}

		/// <summary>
		/// Show or hide the bottom tabbar depending on what step we're at in the drawer.
		/// </summary>
		private void ShowHideTabbar(bool show, double bottomPadding)
		{
			Shell.SetTabBarIsVisible(this, show);
			Padding = new Thickness(Padding.Left, Padding.Top, Padding.Right, bottomPadding);
		}

		/// <summary>
		/// Saves the edited image to storage.
		/// </summary>
		private async void OnSaveTapped(object sender, EventArgs e)
		{
			var viewModel = BindingContext as HomeViewModel;
			if (viewModel != null)
			{
				var savePath = DependencyService.Get<IPicture>().GetPicturePath(viewModel.PhotoEditedStudent.StudentSID);
				// Any earlier photo for this student is removed first so File.Create starts from
				// an empty file at the same path.
				if (File.Exists(savePath))
				{
					File.Delete(savePath);
				}

				using (var fileStream = File.Create(savePath))
				{
					// The stream stays open until SaveAsync completes; the refresh and drawer
					// update run after the JPEG bytes are written, at quality 0.9 on a 0 to 1
					// scale.
					await imageEditor.SaveAsync(fileStream, ImageFormat.Jpeg, 0.9d);

					Ioc.Resolve<ITinyMessengerHub>()?.Publish(new RefreshHomeMessage(this));

					viewModel.ShowImageEditor = false;

					// Move along
					if (viewModel.DrawerSteps[4] is HomeDrawerStepFive stepFive && viewModel.DrawerOpen)
					{
						await stepFive.Update(viewModel.PhotoEditedStudent);
					}
				}
			}
		}
	}
}
