/*
 * Code-behind for the Borders style markup; the constructor only loads its XAML.
 */
using SylaTra.Application.Common;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.Styles
{
    public partial class Borders
    {
        public Borders()
        {
            InitializeComponent();
        }
    }
}
