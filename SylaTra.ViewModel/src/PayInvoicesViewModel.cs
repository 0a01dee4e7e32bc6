/*
 * Lets a user pick outstanding invoices and pay them. Start loads invoices and payment methods,
 * sets up each invoice as the basket does, and fills the lists. Every change to the list or to the
 * chosen method goes through a property setter that refreshes the fee with UpdateProgramFee, and
 * tapping an invoice or returning from the options screen rebuilds the list to trigger that.
 * PayCommand pays the picked invoices with the chosen method and shows the confirmations, while
 * AddToBasketCommand adds them to the session basket and publishes the new cart count.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;
using static SylaTra.Application.Common.SystemConfiguration;

namespace SylaTra.ViewModel
{
    /// <summary>
    /// The outstanding invoices to pick. Each picked invoice is paid as its payment option says
    /// (Invoice.Payment), at once with the chosen method or through the basket.
    /// </summary>
    public class PayInvoicesViewModel : BaseFormsViewModel, IQueryAttributable
    {
        private readonly IMessageDialog _messageDialog;
        private double _lineLength;
        private double _invoicesListHeight;
        /// <summary>
        /// Starts empty so Total and SelectedPayments work before Start has filled it.
        /// </summary>
        private ObservableCollection<Invoice> _invoices = new ObservableCollection<Invoice>();
        /// <summary>
        /// Null until Start has loaded the methods.
        /// </summary>
        private ObservableCollection<PaymentMethod> _paymentMethods;
        private PaymentMethod _selectedPaymentMethod;
        private ProgramFee _programFee;
        private string _cardVerificationCode;
        private bool _displayCvv;
        private IEnumerable<FundingConfirmationItem> _confirmationItems;
        private ICommand _invoiceTappedCommand;
        private ICommand _payCommand;
        private ICommand _addToBasketCommand;

        public PayInvoicesViewModel()
        {
            // Resolved once from the container and used for every error dialog.
            _messageDialog = Ioc.Resolve<IMessageDialog>();
        }

        public double LineLength
        {
            get => _lineLength;
            set => SetProperty(ref _lineLength, value);
        }

        public double InvoicesListHeight
        {
            get => _invoicesListHeight;
            set => SetProperty(ref _invoicesListHeight, value);
        }

        /// <summary>
        /// Invoice raises no change notifications, so the list is set again to show a new pick or
        /// payment option.
        /// </summary>
        public ObservableCollection<Invoice> Invoices
        {
            get => _invoices;
            set
            {
                // Assigned directly rather than through SetProperty, so notifications go out even
                // when an equal list comes back; Total is raised too because it is computed from
                // the list.
                _invoices = value;
                RaisePropertyChanged(() => Invoices);
                RaisePropertyChanged(() => Total);
                // The fee refresh is started and not awaited, so the setter returns before the fee
                // arrives.
                _ = UpdateProgramFee();
            }
        }

        public ObservableCollection<PaymentMethod> PaymentMethods
        {
            get => _paymentMethods;
            set => SetProperty(ref _paymentMethods, value);
        }

        public PaymentMethod SelectedPaymentMethod
        {
            get => _selectedPaymentMethod;
            set
            {
                // Stored first so the fee refresh below reads the new method.
                SetProperty(ref _selectedPaymentMethod, value);
                // The cards that need their security code are those checkout asks it for.
                CardVerificationCode = string.Empty;
                DisplayCvv = value != null && CheckoutViewModel.NeedsSecurityCode(value);
                // A different method can carry a different fee, so the fee is fetched again.
                _ = UpdateProgramFee();
            }
        }

        public string CardVerificationCode
        {
            get => _cardVerificationCode;
            set => SetProperty(ref _cardVerificationCode, value);
        }

        public bool DisplayCvv
        {
            get => _displayCvv;
            set => SetProperty(ref _displayCvv, value);
        }

        /// <summary>
        /// Fee and total of paying the picked invoices with the chosen method; null until both are
        /// chosen.
        /// </summary>
        public ProgramFee ProgramFee
        {
            get => _programFee;
            set => SetProperty(ref _programFee, value);
        }

        /// <summary>
        /// The result of each district's payment, once paid.
        /// </summary>
        public IEnumerable<FundingConfirmationItem> ConfirmationItems
        {
            get => _confirmationItems;
            set => SetProperty(ref _confirmationItems, value);
        }

        /// <summary>
        /// What the picked invoices cost now.
        /// </summary>
        public decimal Total => Invoices.Where(i => i.IsSelected).Sum(i => i.Payment);

        /// <summary>
        /// Builds a new list on every read, so code that checks it and then uses it should read it
        /// once, as UpdateProgramFee does.
        /// </summary>
        private List<InvoicePaymentModel> SelectedPayments => Invoices.Where(i => i.IsSelected)
            .Select(i => new InvoicePaymentModel { ClientKey = i.ClientKey, InvoiceKey = i.InvoiceKey, Payment = i.Payment }).ToList();

        public ICommand InvoiceTappedCommand => _invoiceTappedCommand ?? (_invoiceTappedCommand = new Command<Invoice>(invoice =>
        {
            // The invoice's own selection command runs after the flip, so it sees the new
            // IsSelected.
            invoice.IsSelected = !invoice.IsSelected;
            invoice.OnSelectionChangedCommand.Execute(invoice);
            // A new collection over the same invoices goes through the setter, which refreshes the
            // view, Total and the fee.
            Invoices = new ObservableCollection<Invoice>(Invoices);
        }));

        public ICommand PayCommand => _payCommand ?? (_payCommand = new AsyncCommand(async () =>
        {
            Log.Debug("[PayInvoicesViewModel] PayCommand.");
            // Without a method or a picked invoice, the command does nothing and shows nothing.
            if (SelectedPaymentMethod == null || !SelectedPayments.Any()) return;

            // The code is checked as at checkout.
            if (DisplayCvv && !CheckoutViewModel.IsSecurityCodeComplete(SelectedPaymentMethod, CardVerificationCode))
            {
                // An incomplete code stops the payment before any call is made.
                _messageDialog.SendMessage(TextProvider.GetText<PayInvoicesViewModel>("SecurityCodeErrorMessage"),
                    TextProvider.GetText<PayInvoicesViewModel>("a1MDnZ2umo"));
                return;
            }

            FundingConfirmation confirmation = null;
            await DoApiWorkAsync(client =>
            {
                // The code is sent only when the card needs it; otherwise an empty string goes.
                confirmation = client.InvoicesPayment(SelectedPayments, SelectedPaymentMethod.PaymentMethodKey, SessionState.SecurityContext.SessionToken, DisplayCvv ? CardVerificationCode : string.Empty);
            });

            // A failed call has been shown by DoApiWorkAsync and leaves no confirmation.
            if (confirmation != null)
            {
                ConfirmationItems = confirmation.Items;
            }
            Log.Debug("[PayInvoicesViewModel] PayCommand Completed.");
        }));

        public ICommand AddToBasketCommand => _addToBasketCommand ?? (_addToBasketCommand = new AsyncCommand(async () =>
        {
            Log.Debug("[PayInvoicesViewModel] AddToBasketCommand.");
            if (!SelectedPayments.Any()) return;

            // Stays null if the call fails, so no second error is shown below.
            AddBasketModel basketResponse = null;
            await DoApiWorkAsync(client =>
            {
                // The basket is read back after the add, even when the add did not succeed, so
                // SessionState.Basket holds what the service has; if the add throws, the read is
                // skipped.
                basketResponse = client.AddInvoiceBasketItems(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey, SelectedPayments);
                SessionState.Basket = client.GetBasket(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey);
            });

            if (basketResponse?.Succeeded == true)
            {
                // The cart count comes from the refreshed basket; with no messenger, nothing is
                // published.
                _messenger?.Publish(new CartAmountMessage(this)
                {
                    CartCount = SessionState.Basket.BasketItems.Count
                });
            }
            else if (basketResponse != null)
            {
                // A reply without success shows an error using the product detail screen's texts.
                _messageDialog.SendMessage(TextProvider.GetText<ProductDetailViewModel>("OJX3aT4Z3a"),
                    TextProvider.GetText<ProductDetailViewModel>("a1MDnZ2umo"));
            }
            Log.Debug("[PayInvoicesViewModel] AddToBasketCommand Completed.");
        }));

        public override async Task Start()
        {
            Log.Debug("[PayInvoicesViewModel] Start.");
            // The base start runs before any invoices are loaded.
            await base.Start();

            var invoices = new List<Invoice>();
            var paymentMethods = new List<PaymentMethod>();
            // Both loads share one call; if it fails partway, whatever was added so far is still
            // shown, possibly nothing.
            await DoApiWorkAsync(client =>
            {
                invoices.AddRange(client.GetOutstandingInvoices(SessionState.SecurityContext.SessionToken));
                paymentMethods.AddRange(client.GetPaymentMethods(SessionState.SecurityContext.SessionToken, null));
            });

            // The invoices get the same selection and payment option handling as in the basket.
            invoices.ForEach(i => BasketViewModel.UpdateInvoice(i, this));
            // Setting the list also starts a fee refresh, which clears ProgramFee while no method
            // is chosen.
            Invoices = new ObservableCollection<Invoice>(invoices);
            PaymentMethods = new ObservableCollection<PaymentMethod>(paymentMethods);
            Log.Debug("[PayInvoicesViewModel] Start Completed.");
        }

        /// <summary>
        /// An invoice coming back from the payment options screen is already in the list, with
        /// its new option.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            // Only a query whose parameter resolves to an Invoice rebuilds the list; the invoice
            // itself is not used here.
            if (query.ContainsKey("parameter") && ParameterHelper.Instance.TryGetParameter(query["parameter"], out Invoice _))
            {
                Invoices = new ObservableCollection<Invoice>(Invoices);
            }
        }

        private async Task UpdateProgramFee()
        {
            // Read once so the check and the fee call use the same picked invoices.
            var payments = SelectedPayments;
            if (SelectedPaymentMethod == null || !payments.Any())
            {
                // With nothing to price, the fee is cleared.
                ProgramFee = null;
                return;
            }

            ProgramFee programFee = null;
            await DoApiWorkAsync(client =>
            {
                programFee = client.GetInvoicesFees(payments, SelectedPaymentMethod.PaymentMethodKey, SessionState.SecurityContext.SessionToken);
            });
            // A failed call leaves programFee null, so the fee is cleared rather than left stale.
            ProgramFee = programFee;
        }
    }
}
