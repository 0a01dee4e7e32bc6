/*
 * Code-behind for the Buttons style markup; its constructor only loads the XAML.
 */
using SylaTra.Application.Common;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.Styles
{
    public partial class Buttons
    {
        public Buttons()
        {
            InitializeComponent();
        }
    }
}
