/*
 * Profile edit screen: it shows the navigation bar, pads its top to the iOS safe area and may
 * scroll the content to the bottom.
 */
using SylaTra.Application.Common.Helpers;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Page = Xamarin.Forms.Page;

namespace SylaTra.Application.Views
{
	/// <summary>
	/// Edit Profile Page.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditProfilePage : BaseContentPage
	{
		#region Constructor

		/// <summary>
		/// Init Constructor
		/// </summary>
		public EditProfilePage()
		{
			InitializeComponent();

			Shell.SetNavBarIsVisible(this, true);
		}
		#endregion

		#region Protected Methods
		protected override async void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			var safeInset = On<iOS>().SafeAreaInsets();
			// Left and right padding are kept as they are; the top follows the safe-area inset and
			// the bottom is set to 0.
			Padding = new Thickness(Padding.Left, safeInset.Top, Padding.Right, 0);

			var viewModel = this.BindingContext as EditProfileViewModel;
			// This is checked on each size change, so every layout pass with the flag set
			// schedules another scroll.
			if (viewModel != null && viewModel.IsRedirectedFromFamilyPass)
			{
				await Task.Delay(100);
				// Returning false makes the timer fire once, so the scroll starts about 400 ms
				// after the layout pass.
				Device.StartTimer(TimeSpan.FromMilliseconds(300), () =>
				{
					ProfileScrollView.ScrollToAsync(0, ProfileScrollView.ContentSize.Height, true);
					return false;
				});
			}
		}
		#endregion
	}
}
