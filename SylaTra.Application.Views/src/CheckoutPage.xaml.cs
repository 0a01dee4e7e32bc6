/*
 * Checkout page whose constructor only loads its XAML and logs before and after; its view model
 * and lifecycle come from BaseContentPage.
 */
using System.Resources;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Controls;
using SylaTra.Application.Common.Logging;
using SylaTra.Localization;
using Xamarin.Forms;

namespace SylaTra.Application.Views
{
    public partial class CheckoutPage : BaseContentPage
    {
        public CheckoutPage()
        {
            Log.Debug("[CheckoutPage] Constructor");
            InitializeComponent();
            Log.Debug("[CheckoutPage] Constructor complete");
        }
    }
}
