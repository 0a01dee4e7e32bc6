/*
 * Sets the back-button glyph every time the page appears, rather than only once in the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    public partial class MessagesPage : BaseContentPage
    {
        public MessagesPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SetBackButton("\uF060");
        }
    }
}
