/*
 * Welcome page code-behind tied to WelcomePage.xaml; its constructor only loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    [XamlFilePath("WelcomePage.xaml")]
    public partial class WelcomePage : BaseContentPage
    {
        public WelcomePage()
        {
            InitializeComponent();
        }
    }
}
