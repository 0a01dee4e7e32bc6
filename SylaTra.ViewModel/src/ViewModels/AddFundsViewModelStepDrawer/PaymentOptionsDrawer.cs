/*
 * Payment options drawer, identified only as step 1 of adding funds.
 */
using SylaTra.Application.Common.Interfaces;

namespace SylaTra.ViewModel.ViewModels.AddFundsViewModelStepDrawer
{
    public class PaymentOptionsDrawer : IStep
    {
        public int Step => 1;
    }
}
