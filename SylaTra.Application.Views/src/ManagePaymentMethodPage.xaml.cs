/*
 * Sets an empty back-button title through the NavigationPage attached property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManagePaymentMethodPage : BaseContentPage
    {
        public ManagePaymentMethodPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);

        }
    }
}
