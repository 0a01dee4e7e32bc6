/*
 * Full-screen marketing screen that hides both Shell bars and offers a handler that pauses any
 * video playing in the embedded web view by running a script inside it.
 */
using FFImageLoading.Forms;
using Lottie.Forms;
using SylaTra.Application.Common;
using SylaTra.Application.Common.ApplicationResource;
using SylaTra.Application.Common.Controls;
using SylaTra.Application.Common.Helpers;
using SylaTra.Models.Greenlight;
using SylaTra.Models.Greenlight.Marketing;
using SylaTra.Models.IncomingFund;
using SylaTra.Models.Logging;
using SylaTra.ViewModel.Common;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.ViewModels;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.Primitives;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static SylaTra.Application.Common.Helpers.EventConstant.EventConstant;
using static SylaTra.ViewModel.Common.Constants;
using static SylaTra.ViewModel.Helpers.EventClass.EventArgs;
using static SylaTra.ViewModel.Helpers.EventConstant.EventMethod;

namespace SylaTra.Application.Views
{
	/// <summary>
	/// GreenlightMarketing Page.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GreenLightMarketingPage : BaseContentPage
	{
		#region Constructor

		/// <summary>
		/// Init Constructor
		/// </summary>
		public GreenLightMarketingPage()
		{
			InitializeComponent();
			Shell.SetTabBarIsVisible(this, false);
			Shell.SetNavBarIsVisible(this, false);
		}
		#endregion

		/// <summary>
		/// Both arguments are ignored, so this handler can be attached to any event that should
		/// halt playback.
		/// </summary>
		private void StopVideo(object sender, System.EventArgs e)
		{
			// querySelectorAll returns a NodeList, so Array forEach is borrowed through call to
			// pause each video; a page with no video elements makes this a no-op.
			var javascriptToExecute = @"var videos = document.querySelectorAll('video');  
                                           [].forEach.call(videos, function(video) { video.pause(); });";
			// The task is not awaited, so the handler returns before the script finishes.
			GLVideoWebview.EvaluateJavaScriptAsync(javascriptToExecute);
		}
	}
}
