/*
 * Chat page that loads its XAML content and then sets dark status bar text on itself.
 */
using SylaTra.Application.Common;
using SylaTra.Application.Common.Controls;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.ViewModel.ViewModels;
using SylaTra.ViewModel.ViewModels.Chat;
using Telerik.XamarinForms.ConversationalUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    public partial class AwsChatPage
	{
		public AwsChatPage()
        {
            InitializeComponent();
            StatusBar.SetStatusBarStyle(this, StatusBarStyle.DarkText);
        }
	}
}
