/*
 * Code-behind for a XAML resource dictionary, filled from its markup when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.ResourceDictionaries
{
    public partial class ProductFormResourceDictionary : ResourceDictionary
    {
        public ProductFormResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
