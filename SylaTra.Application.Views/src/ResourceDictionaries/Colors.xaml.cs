/*
 * Code-behind that loads this resource dictionary's colour entries from its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.ResourceDictionaries
{
    public partial class Colors : ResourceDictionary
    {
        public Colors()
        {
            InitializeComponent();
        }
    }
}
