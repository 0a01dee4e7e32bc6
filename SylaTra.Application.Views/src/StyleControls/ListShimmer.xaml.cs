/*
 * Grid-based placeholder whose content is defined entirely in its compiled XAML; the constructor
 * only loads that markup.
 */
using SylaTra.Application.Views.StyleControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.StyleControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListShimmer : Grid
    {
        public ListShimmer()
        {
            InitializeComponent();
        }
    }
}
