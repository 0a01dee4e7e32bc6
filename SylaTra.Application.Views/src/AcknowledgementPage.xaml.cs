/*
 * Code-behind that only loads this page's XAML layout, compiled at build time, and adds no
 * behavior.
 */
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AcknowledgementPage : BaseContentPage
    {
        public AcknowledgementPage()
        {
            InitializeComponent();
        }
    }
}
