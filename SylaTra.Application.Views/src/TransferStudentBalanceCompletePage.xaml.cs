/*
 * Code-behind for the page shown when a balance transfer completes, a BaseContentPage whose
 * constructor only loads its XAML.
 */
using SylaTra.Application.Common;
using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    public partial class TransferStudentBalanceCompletePage : BaseContentPage
    {

        public TransferStudentBalanceCompletePage()
        {
            InitializeComponent();
        }
    }
}
