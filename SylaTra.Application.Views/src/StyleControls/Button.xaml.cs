/*
 * A CustomRadButton subclass whose constructor only loads its paired XAML markup.
 */
using SylaTra.Application.Common.Controls;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views.StyleControls
{
    public partial class Button : CustomRadButton
    {
        public Button()
        {
            InitializeComponent();
        }
    }
}
