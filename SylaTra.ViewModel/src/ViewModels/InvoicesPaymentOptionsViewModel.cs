using System;
using System.Collections.Generic;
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
    /// Chooses how one invoice is paid: in full, by an automatic installment plan, or by autopay.
    /// The choice goes through the invoice's OnSelectionChangedCommand, set by the screen that
    /// opened this one, and the invoice goes back to that screen; a basket line of the invoice is
    /// added again with the new amount first.
    /// </summary>
    public class InvoicesPaymentOptionsViewModel : ParameterViewModel<InvoicesPaymentOptionsParameter>
    {
        private Invoice _invoice;
        private InvoiceBasketItem _invoiceBasketItem;
        private IList<string> _paymentOptions;
        private double _lineLength;
        private ICommand _paymentOptionCommand;

        public double LineLength
        {
            get => _lineLength;
            set => SetProperty(ref _lineLength, value);
        }

        /// <summary>
        /// Called by the page when its drawer closes.
        /// </summary>
        public Action DrawerClosed { get; set; }

        public Invoice Invoice
        {
            get => _invoice;
            set => SetProperty(ref _invoice, value);
        }

        /// <summary>
        /// The texts of the options the invoice offers.
        /// </summary>
        public IList<string> PaymentOptions
        {
            get => _paymentOptions;
            set => SetProperty(ref _paymentOptions, value);
        }

        public ICommand PaymentOptionCommand => _paymentOptionCommand ?? (_paymentOptionCommand = new AsyncCommand<string>(async option =>
        {
            Log.Debug("[InvoicesPaymentOptionsViewModel] PaymentOptionCommand.");
            Invoice.PaymentModeText = Invoice.PaymentOptionText = option;
            Invoice.IsSelected = true;
            Invoice.OnSelectionChangedCommand?.Execute(Invoice);

            if (_invoiceBasketItem != null)
            {
                await DoApiWorkAsync(client =>
                {
                    client.AddInvoiceBasketItems(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey,
                        new[] { new InvoicePaymentModel { ClientKey = Invoice.ClientKey, InvoiceKey = Invoice.InvoiceKey, Payment = Invoice.Payment } });
                    SessionState.Basket = client.GetBasket(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey);
                });
            }

            await PopViewModel(Invoice);
            Log.Debug("[InvoicesPaymentOptionsViewModel] PaymentOptionCommand Completed.");
        }));

        protected override Task OnParameterChange(InvoicesPaymentOptionsParameter parameter)
        {
            Invoice = parameter.Invoice;
            _invoiceBasketItem = parameter.InvoiceBasketItem;

            // Installments need a plan that can pay automatically; autopay needs the subscription
            // the invoice offers.
            var paymentOptions = new List<string> { TextProvider.GetText<PayInvoicesViewModel>("PayInFull") };
            if (Invoice.CanSetupAutoPay)
            {
                paymentOptions.Add(TextProvider.GetText<PayInvoicesViewModel>("AutomaticPaymentPlan"));
            }
            if (!string.IsNullOrEmpty(Invoice.DeveloperSubscriptionKey))
            {
                paymentOptions.Add(TextProvider.GetText<PayInvoicesViewModel>("AutopaySubscribed"));
            }
            PaymentOptions = paymentOptions;

            return Task.CompletedTask;
        }
    }
}
