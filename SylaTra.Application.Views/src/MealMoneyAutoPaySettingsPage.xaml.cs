/*
 * Shows a page that has no behavior beyond its XAML.
 */
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MealMoneyAutoPaySettingsPage : BaseContentPage
    {
        public MealMoneyAutoPaySettingsPage()
        {
            InitializeComponent();
        }
    }
}
