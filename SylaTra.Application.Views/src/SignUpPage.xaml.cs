using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;

namespace SylaTra.Application.Views
{
    public partial class SignUpPage : BaseContentPage
    {
        public SignUpPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The district search runs on every change of the search text.
        /// </summary>
        void OnDistrictSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            (BindingContext as SignUpViewModel)?.TextChangedCommand.Execute(e);
        }
    }
}
