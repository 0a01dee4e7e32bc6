using SylaTra.Application.Common;
using SylaTra.Application.Common.Controls;
using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;

namespace SylaTra.Application.Views
{
    public partial class AppShell
	{
		public AppShell()
		{
            // The button and shadow are created and discarded before InitializeComponent; nothing
            // else in this constructor reads them.
            var button = new Telerik.XamarinForms.Input.RadButton();
            var shadow = new Telerik.XamarinForms.Primitives.RadShadow();

            InitializeComponent();

			// Construct may yield null, so Init and Start run only when a view model exists, and
			// the binding context may then be null.
			var vm = Application.Common.Ioc.Construct<AppShellViewModel>();
            vm?.Init();
            vm?.Start();
            BindingContext = vm;

            // Nothing navigates by the two routes left out: ValueAddStudentsPage and AddStudentPage
            // are reached by the route App registers for each page, its name in lower case.
            Routing.RegisterRoute("signupcomplete", typeof(SignUpCompletePage));
            //Routing.RegisterRoute("valueaddstudents", typeof(ValueAddStudentsPage));
            //Routing.RegisterRoute("addstudent", typeof(AddStudentPage));
            Routing.RegisterRoute("transactioncomplete", typeof(TransferStudentBalanceCompletePage));

            // Flips the status bar to light content while the flyout is open and back to the
            // default when it closes.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == FlyoutIsPresentedProperty.PropertyName)
                {
                    StatusBar.SetStatusBarStyle(CurrentPage, FlyoutIsPresented ? StatusBarStyle.WhiteText : StatusBarStyle.Default);
                }
            };
		}
    }
}
