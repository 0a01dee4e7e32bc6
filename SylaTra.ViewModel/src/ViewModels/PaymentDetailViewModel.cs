/*
 * Shows a single payment summary. The navigation parameter is stored in Payment, which raises a
 * property change for the bound view. The title comes from localized text.
 */
using System.Threading.Tasks;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// One payment of the payment activity, shown as a modal.
    /// </summary>
    public class PaymentDetailViewModel : ParameterViewModel<PaymentSummary>
    {
        private PaymentSummary _payment;

        public override string Title => TextProvider.GetText<PaymentDetailViewModel>("PaymentDetail");

        public PaymentSummary Payment
        {
            get => _payment;
            set => SetProperty(ref _payment, value);
        }

        protected override Task OnParameterChange(PaymentSummary parameter)
        {
            Payment = parameter;

            return Task.CompletedTask;
        }
    }
}
