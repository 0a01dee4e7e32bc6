/*
 * Replaces the default back handling with the view model's. The view model's SetTcs is called both
 * on the overridden back press and whenever the page disappears.
 */
using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;

namespace SylaTra.Application.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class MissingProfileInfoPage : BaseContentPage
    {
        public MissingProfileInfoPage()
        {
            InitializeComponent();
            EnableBackButtonOverride = true;

            // Does nothing when the binding context is not a MissingProfileInfoViewModel.
            CustomBackButtonAction = () =>
            {
                if (this.BindingContext is MissingProfileInfoViewModel vm)
                {
                    // SetTcs runs before HandleBackPress.
                    vm.SetTcs();
                    vm.HandleBackPress();
                }
            };
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Covers ways of leaving the page that skip the custom back action.
            if (this.BindingContext is MissingProfileInfoViewModel vm)
            {
                vm.SetTcs();
            }
        }
    }
}
