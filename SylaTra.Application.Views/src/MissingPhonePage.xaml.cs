/*
 * Page that sends back-button presses to its MissingPhoneViewModel, calling SetTcs and then
 * HandleBackPress, and also calls SetTcs each time the page disappears.
 */
using SylaTra.ViewModel.ViewModels;

namespace SylaTra.Application.Views
{
    public partial class MissingPhonePage : BaseContentPage
    {
        public MissingPhonePage()
        {
            InitializeComponent();
            EnableBackButtonOverride = true;

            CustomBackButtonAction = () =>
            {
                var viewModel = BindingContext as MissingPhoneViewModel;
                // SetTcs runs before HandleBackPress; if BindingContext is not a
                // MissingPhoneViewModel, both calls are skipped.
                viewModel?.SetTcs();
                viewModel?.HandleBackPress();
            };
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            var viewModel = BindingContext as MissingPhoneViewModel;
            viewModel?.SetTcs();
        }
    }
}
