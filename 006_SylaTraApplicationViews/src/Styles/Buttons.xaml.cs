using SylaTra.Application.Common;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.Styles
{
    [XamlFilePath("Styles/Buttons.xaml")]
    public partial class Buttons
    {
        /// <summary>
        /// Code-behind only loads the button styles declared in XAML.
        /// </summary>
        public Buttons()
        {
            InitializeComponent();
        }
    }
}
