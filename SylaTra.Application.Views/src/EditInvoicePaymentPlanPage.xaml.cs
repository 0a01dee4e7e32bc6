/*
 * Code-behind that only loads this page's XAML layout.
 */
namespace SylaTra.Application.Views
{
    public partial class EditInvoicePaymentPlanPage : BaseContentPage
    {
        public EditInvoicePaymentPlanPage()
        {
            InitializeComponent();
        }
    }
}
