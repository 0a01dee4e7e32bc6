using SylaTra.Application.Common;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Service.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using TinyMessenger;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Holds one payment date as text with a flag for whether it has been paid; nothing in this
    /// file reads it.
    /// </summary>
    public class PaymentScheduleDates
    {
        public string PaymentDate { get; set; }
        public bool IsPaid { get; set; }
    }
}

namespace SylaTra.ViewModel.ViewModels
{
    public class InvoicesViewModel : BaseFormsViewModel
    {
        private ITinyMessengerHub _messenger;
        private TinyMessageSubscriptionToken _notificationQueuedToken;

        private ICommand _payInvoicesCommand;
        private ICommand _scheduledPaymentsCommand;
        private ICommand _paymentHistoryCommand;

        /// <summary>
        /// Gets the pay invoices command.
        /// </summary>
        /// <value>
        /// The pay invoices command.
        /// </value>
        public ICommand PayInvoicesCommand => _payInvoicesCommand ?? (_payInvoicesCommand = new AsyncCommand(async () =>
        {
            await ShowViewModel<PayInvoicesViewModel>();
        }));

        /// <summary>
        /// Gets the scheduled payments command.
        /// </summary>
        /// <value>
        /// The scheduled payments command.
        /// </value>
        public ICommand ScheduledPaymentsCommand => _scheduledPaymentsCommand ?? (_scheduledPaymentsCommand = new AsyncCommand(async () =>
        {
            await ShowViewModel<ScheduledPaymentsViewModel>();
        }));

        /// <summary>
        /// Gets the payment history command.
        /// </summary>
        /// <value>
        /// The payment history command.
        /// </value>
        public ICommand PaymentHistoryCommand => _paymentHistoryCommand ?? (_paymentHistoryCommand = new AsyncCommand(async () =>
        {
            await ShowViewModel<PaymentActivityViewModel>();
        }));

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public override async Task Start()
        {
            

            Log.Debug("[InvoicesViewModel] Start.");
            var hub = Ioc.Resolve<ITinyMessengerHub>();
            // Start runs each time the screen shows, so the subscription of the call before is
            // replaced and every queued notification triggers one drain.
            hub.Unsubscribe<NotificationQueuedMessage>(_notificationQueuedToken);
            _notificationQueuedToken = hub.Subscribe<NotificationQueuedMessage>(m => { ProcessMessages(); });
            Log.Debug("[InvoicesViewModel] Start Completed.");

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvoicesViewModel" /> class.
        /// </summary>
        public InvoicesViewModel()
        {
            Log.Debug("[InvoicesViewModel] Constructor.");
            // TryResolve leaves _messenger null when no hub is registered, and ProcessMessages
            // then throws on the first dequeued message.
            Ioc.TryResolve(out _messenger);

            Log.Debug("[InvoicesViewModel] Constructor Completed.");
        }

        /// <summary>
        /// Processes the message within the message queue.
        /// </summary>
        public bool ProcessMessages()
        {
            Log.Debug("[InvoicesViewModel] Start Processing messages.");
            bool messageProcessed = false;
            // Drains the shared queue until it is empty, so messages queued while this loop runs
            // are also published in the same pass.
            while (SystemConfiguration.NotificationMessageQueue.TryDequeue(out var message))
            {
                Log.Debug("[InvoicesViewModel] Process message.");
                _messenger.Publish(message);
                messageProcessed = true;
            }
            Log.Debug("[InvoicesViewModel] End Processing messages.");
            // Returns false when the queue was already empty, true if at least one message was
            // published.
            return messageProcessed;
        }
    }
}
