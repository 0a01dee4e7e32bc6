using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using static SylaTra.Application.Common.SystemConfiguration;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// The active installment plans and the autopay subscriptions that pay an outstanding
    /// invoice. A tapped one opens for a new payment method or to be stopped, and the list loads
    /// again when the screen shows again.
    /// </summary>
    public class ScheduledPaymentsViewModel : RefreshableFormsViewModel
    {
        private ObservableCollection<PaymentPlan> _paymentPlans;
        private ICommand _paymentPlanTappedCommand;

        public ObservableCollection<PaymentPlan> PaymentPlans
        {
            get => _paymentPlans;
            set => SetProperty(ref _paymentPlans, value);
        }

        public ICommand PaymentPlanTappedCommand => _paymentPlanTappedCommand ?? (_paymentPlanTappedCommand = new AsyncCommand<PaymentPlan>(async plan =>
        {
            await ShowViewModel<EditInvoicePaymentPlanViewModel>(plan);
        }));

        public override async Task Start()
        {
            Log.Debug("[ScheduledPaymentsViewModel] Start.");
            await base.Start();
            await Refresh();
            Log.Debug("[ScheduledPaymentsViewModel] Start Completed.");
        }

        public override async Task Refresh(bool showLoadingIndicator)
        {
            Log.Debug("[ScheduledPaymentsViewModel] Refresh.");
            var paymentPlans = new List<PaymentPlan>();
            await DoApiWorkAsync(client =>
            {
                paymentPlans.AddRange(client.GetActivePaymentPlans(SessionState.SecurityContext.SessionToken, true));
                foreach (var invoice in client.GetOutstandingInvoices(SessionState.SecurityContext.SessionToken).Where(i => !string.IsNullOrEmpty(i.AutopaySubscriptionKey)))
                {
                    paymentPlans.Add(client.GetAutopaySubscriptionByKey(invoice.AutopaySubscriptionKey, invoice.ClientKey, SessionState.SecurityContext.SessionToken));
                }
            });

            // GetAutopaySubscriptionByKey gives null for a subscription that no longer exists.
            PaymentPlans = new ObservableCollection<PaymentPlan>(paymentPlans.Where(p => p != null));
            Log.Debug("[ScheduledPaymentsViewModel] Refresh Completed.");
        }
    }
}
