using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
	/// <summary>
	/// Edit greenlight account info screen.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditGLAccountInfoPage : BaseContentPage
	{
		#region Constructor

		/// <summary>
		/// Edit greenlight account info screen contructor.
		/// </summary>
		public EditGLAccountInfoPage()
		{
			InitializeComponent();
			Shell.SetTabBarIsVisible(this, false);
			SetBackButton("\uF060", null, 16);
			// Tapping the drop-down row focuses the hidden picker, so the whole row opens the
			// payment method list rather than only the picker itself.
			paymentMethodDropDown.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
					// Focus is marshalled to the main thread because opening a picker is a UI
					// operation.
					Device.BeginInvokeOnMainThread(() =>
					{ pickerPaymentMethod.Focus(); });
				})
			});
		}
		#endregion
	}
}
