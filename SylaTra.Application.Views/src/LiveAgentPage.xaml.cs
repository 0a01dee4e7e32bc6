/*
 * Shows a page with the shell navigation bar hidden.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveAgentPage : BaseContentPage
    {
        public LiveAgentPage()
        {
            InitializeComponent();
            Shell.SetNavBarIsVisible(this, false);
        }
    }
}
