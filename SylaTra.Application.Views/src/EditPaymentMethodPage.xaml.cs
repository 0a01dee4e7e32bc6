using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
	/// <summary>
	/// Edit Payment Method screen.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditPaymentMethodPage : BaseContentPage
	{
		#region Constructor

		/// <summary>
		/// Edit Payment Method screen contructor.
		/// </summary>
		public EditPaymentMethodPage()
		{
			InitializeComponent();
			// The state label acts as the visible trigger; tapping it focuses the picker so its
			// selection list opens.
			StateLabel.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command(() =>
				{
					ThePicker.Focus();
				})
			});
		}
		#endregion
	}
}
