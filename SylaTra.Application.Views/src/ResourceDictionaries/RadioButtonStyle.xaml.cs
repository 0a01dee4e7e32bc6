/*
 * Code-behind that fills this resource dictionary from its XAML markup on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.ResourceDictionaries
{
    public partial class RadioButtonStyle : ResourceDictionary
    {
        public RadioButtonStyle()
        {
            InitializeComponent();
        }
    }
}
