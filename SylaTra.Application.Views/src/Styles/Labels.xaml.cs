/*
 * Code-behind for the Labels styles; the constructor only loads the XAML.
 */
using SylaTra.Application.Common;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.Styles
{
    public partial class Labels
    {
        public Labels()
        {
            InitializeComponent();
        }
    }
}
