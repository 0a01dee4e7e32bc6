/*
 * Overrides back navigation on the value-add students page. A back press calls SetTcs and then
 * HandleBackPress on the bound ValueAddStudentsViewModel, and leaving the page also calls SetTcs.
 * With any other binding context, both paths do nothing.
 */
using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    public partial class ValueAddStudentsPage : BaseContentPage
    {

        public ValueAddStudentsPage()
        {
            InitializeComponent();
            EnableBackButtonOverride = true;
            CustomBackButtonAction =
                ()=>
                {
                    var viewModel = BindingContext as ValueAddStudentsViewModel ;
                    if(viewModel == null)
                    {
                        return;
                    }
                    viewModel.SetTcs();
                    viewModel.HandleBackPress();
                };


        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            var viewModel = BindingContext as ValueAddStudentsViewModel;
            if(viewModel!=null)
            {
                viewModel.SetTcs();
            }
        }
    }
}
