/*
 * Shows a full-screen page outside shell navigation, with the flyout hidden and disabled.
 */
using Xamarin.Forms;
using Shell = Xamarin.Forms.Shell;
using FlyoutBehavior = Xamarin.Forms.FlyoutBehavior;

namespace SylaTra.Application.Views
{
    public partial class LoginPage : BaseContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            Shell.SetFlyoutItemIsVisible(this, false);
            Shell.SetNavBarIsVisible(this, false);
            Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);

            // KeyboardFlags.None turns off capitalization, spellcheck and suggestions for the
            // username.
            Username.Keyboard = Keyboard.Create(KeyboardFlags.None);
        }
    }
}
