/*
 * Code-behind for the BadgeViews style markup; the constructor just loads the XAML.
 */
using SylaTra.Application.Common;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.Styles
{
    public partial class BadgeViews
    {
        public BadgeViews()
        {
            InitializeComponent();
        }
    }
}
