/*
 * Code-behind for the balance transfer page; the constructor only loads its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    public partial class TransferStudentBalancePage : BaseContentPage
    {
        public TransferStudentBalancePage()
        {
            InitializeComponent();
        }
    }
}
