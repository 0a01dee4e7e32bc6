/*
 * Student detail screen with a custom back button; it forwards the drawer-closed event to the
 * DrawerClosed callback on the bound view model.
 */
using FFImageLoading.Transformations;
using Lottie.Forms;
using SylaTra.Application.Common;
using SylaTra.Application.Common.ApplicationResource;
using SylaTra.Application.Common.Controls;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Services;
using SylaTra.ViewModel.Common;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.ViewModels;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.Primitives;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
	/// <summary>
	/// Greenlight Student Detail.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GreenlightStudentDetailPage : BaseContentPage
	{
		#region Constructor
		/// <summary>
		/// init constructor.
		/// </summary>
		public GreenlightStudentDetailPage()
		{
			InitializeComponent();
			SetBackButton("\uF060", null, 16);
		}

		/// <summary>
		/// Runs when the drawer closes and leaves all follow-up work to the view model.
		/// </summary>
		private void Drawer_DrawerClosed(object sender, System.EventArgs e)
		{
			var viewModel = BindingContext as GreenlightStudentDetailViewModel;
			// Both null-conditional operators make this a no-op when the BindingContext is not a
			// GreenlightStudentDetailViewModel or when no DrawerClosed callback has been assigned.
			viewModel?.DrawerClosed?.Invoke();
		}
        #endregion
    }
}
