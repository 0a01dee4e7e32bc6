using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;

namespace SylaTra.Application.Views
{
    public partial class AddStudentPage : BaseContentPage
    {
        public AddStudentPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The search text goes to the view model, which looks up the districts or schools that
        /// start with it.
        /// </summary>
        private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            (BindingContext as AddStudentViewModel)?.TextChangedCommand.Execute(e);
        }
    }
}
