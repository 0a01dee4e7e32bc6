/*
 * Sets the back-button glyph once, at construction, from the shell location the page is opened
 * from.
 */
using SylaTra.Application.Common.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoicesPage : BaseContentPage
    {
        public InvoicesPage()
        {
            Log.Debug($"[{nameof(InvoicesPage)}] Constructor");
            InitializeComponent();
            // The match is exact and case-sensitive, so any other route, including a longer one,
            // uses the second glyph.
            if (Shell.Current.CurrentState.Location.OriginalString.Equals("//main/home"))
            {
                SetBackButton("\uF060");
            }
            else
            {
                SetBackButton("\uF0C9");
            }
            
            Log.Debug($"[{nameof(InvoicesPage)}] Constructor complete");
        }
    }
}
