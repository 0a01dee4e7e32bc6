using SylaTra.Application.Common.Interfaces;

namespace SylaTra.ViewModel.ViewModels.AutopaySubscriptionStepDrawer
{
    /// <summary>
    /// Drawer 0: the payment methods to choose from.
    /// </summary>
    public class InvoicePaymentOptionsDrawer : IStep
    {
        public int Step => 0;
    }
}
