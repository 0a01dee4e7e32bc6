/*
 * Code-behind that only loads this page's XAML layout, compiled at build time, and adds no
 * behavior.
 */
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuickLinksPage : BaseContentPage
    {
        public QuickLinksPage()
        {
            InitializeComponent();
        }
    }
}
