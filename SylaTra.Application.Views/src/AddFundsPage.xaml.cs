/*
 * Code-behind that loads this page's build-time-compiled XAML layout and adds nothing else.
 */
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFundsPage : BaseContentPage
    {
        public AddFundsPage()
        {
            InitializeComponent();
        }
    }
}
