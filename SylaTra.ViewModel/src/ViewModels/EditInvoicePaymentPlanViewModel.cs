/*
 * Lets the user change which payment method pays an invoice payment plan or an autopay
 * subscription, or stop either one. OnParameterChange stores the plan and fills the titles, the
 * stop button text and the stop button sizes, with different text and sizes for autopay and for an
 * ordinary plan. Start and Refresh load the payment methods through DoApiWorkAsync, with an
 * add-method placeholder at the top of the list. The SelectedPaymentMethod setter turns away
 * placeholder, expired and declined choices. Save and Stop call the update or delete endpoint that
 * matches HasAutopaySubscription. The message dialog is resolved in Init, and the setter, the
 * commands and Start all use it.
 */
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    public class EditInvoicePaymentPlanViewModel : RefreshableParameterViewModel<PaymentPlan>
    {
        #region Private properties        	

        /// <summary>
        /// Set only by OnParameterChange and exposed read-only through PaymentPlan; Start treats a
        /// null value as an error and leaves the screen.
        /// </summary>
        PaymentPlan _paymentPlan;
        /// <summary>
        /// Null until Init resolves it.
        /// </summary>
        private IMessageDialog _messageDialog;
        private string _paymentPlanTitle;
        private string _paymentPlanName;
        private string _stopButtonText;
        /// <summary>
        /// Set in OnParameterChange: 150 for autopay, 100 for a payment plan.
        /// </summary>
        private int _stopButtonWidth;
        /// <summary>
        /// Set in OnParameterChange: 19 for autopay, 21 for a payment plan.
        /// </summary>
        private int _stopButtonFontSize;
        private ObservableCollection<PaymentMethod> _paymentMethods;
        private PaymentMethod _selectedPaymentMethod;
        private string _autopaySubscriptionDesc;
        /// <summary>
        /// Localized default; OnParameterChange replaces it only when the plan has a non-empty
        /// PaymentMethodShortDesc.
        /// </summary>
        private string _paymentMethodPlaceholderText = TextProvider.GetText<EditInvoicePaymentPlanViewModel>(LocalizationKeys.UPDATE_PAYMENT_METHOD);

        /// <summary>
        /// Localized default, replaced with the autopay title when the plan has an autopay
        /// subscription.
        /// </summary>
        private string _pageTitle = TextProvider.GetText<EditInvoicePaymentPlanViewModel>(LocalizationKeys.EDIT_PAYMENT_PLAN_TITLE);
        #endregion
        #region Public Properties

        /// <summary>
        /// Has no setter, so OnParameterChange raises its change notification by hand.
        /// </summary>
        public PaymentPlan PaymentPlan => _paymentPlan;
        public string PaymentPlanTitle
        {
            get { return _paymentPlanTitle; }
            set
            {
                _paymentPlanTitle = value;
                RaisePropertyChanged(() => PaymentPlanTitle);
            }
        }

        public string PaymentPlanName
        {
            get { return _paymentPlanName; }
            set
            {
                _paymentPlanName = value;
                RaisePropertyChanged(() => PaymentPlanName);
            }
        }

        public string StopButtonText
        {
            get { return _stopButtonText; }
            set
            {
                _stopButtonText = value;
                RaisePropertyChanged(() => StopButtonText);
            }
        }

        public int StopButtonWidth
        {
            get { return _stopButtonWidth; }
            set
            {
                _stopButtonWidth = value;
                RaisePropertyChanged(() => StopButtonWidth);
            }
        }

        public int StopButtonFontSize
        {
            get { return _stopButtonFontSize; }
            set
            {
                _stopButtonFontSize = value;
                RaisePropertyChanged(() => StopButtonFontSize);
            }
        }

        public ObservableCollection<PaymentMethod> PaymentMethods
        {
            get { return _paymentMethods; }
            set
            {
                _paymentMethods = value;
                RaisePropertyChanged(() => PaymentMethods);
            }
        }

        public PaymentMethod SelectedPaymentMethod
        {
            get { return _selectedPaymentMethod; }
            // The setter does not always keep the incoming value. The placeholder opens the add
            // screen, expired or declined methods show a message, and all of these leave the
            // selection null. Only a usable method is stored.
            set
            {
                Log.Debug("[EditInvoicePaymentPlanViewModel] SelectedPaymentMethod Get.");
                // The placeholder is always the first entry of PaymentMethods. Choosing it
                // navigates to AddPaymentMethodViewModel and resets the selection, so the row does
                // not stay selected.
                if (value is AddPaymentMethodPlaceHolder)
                {
                    ShowViewModel<AddPaymentMethodViewModel>(null);
                    _selectedPaymentMethod = null;
                    RaisePropertyChanged(() => SelectedPaymentMethod);
                    return;
                }

                // A null value assigns nothing, so any earlier selection is kept, and the
                // notifications below make the view read it back.
                if (value != null)
                {
                    // Expiry is tested before decline, so a method that is both expired and
                    // declined shows only the expired message.
                    if (value.HasExpired || value.HasExpiredWithScheduledPayments)
                    {
                        _messageDialog.SendMessage(TextProvider.GetText<EditInvoicePaymentPlanViewModel>(LocalizationKeys.PAYMENT_METHOD_EXPIRED), TextProvider.GetText<EditInvoicePaymentPlanViewModel>(LocalizationKeys.CHANGE_PAYMENT_METHOD));

                        _selectedPaymentMethod = null;
                    }
                    else if (value.HasDeclined)
                    {
                        _messageDialog.SendMessage(TextProvider.GetText<EditInvoicePaymentPlanViewModel>(LocalizationKeys.PAYMENT_METHOD_DECLINED), TextProvider.GetText<EditInvoicePaymentPlanViewModel>(LocalizationKeys.CHANGE_PAYMENT_METHOD));

                        _selectedPaymentMethod = null;
                    }
                    else
                    {
                        _selectedPaymentMethod = value;
                    }
                }
                RaisePropertyChanged(() => SelectedPaymentMethod);
                // IsValid is computed from SelectedPaymentMethod, so it has to be raised whenever
                // the selection may have changed.
                RaisePropertyChanged(() => IsValid);
                Log.Debug("[EditInvoicePaymentPlanViewModel] SelectedPaymentMethod Get Completed.");
            }
        }

        /// <summary>
        /// Is false when no method is selected.
        /// </summary>
        public bool HasPaymentMethodIssue => SelectedPaymentMethod?.HasScheduledPaymentIssue ?? false;

        public string PaymentMethodsPlaceholderText
        {
            get { return _paymentMethodPlaceholderText; }
            set
            {
                _paymentMethodPlaceholderText = value;
                RaisePropertyChanged(() => PaymentMethodsPlaceholderText);
            }
        }

        /// <summary>
        /// True only once the setter has stored a method that is neither expired nor declined.
        /// </summary>
        public bool IsValid => SelectedPaymentMethod != null;

        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                _pageTitle = value;
                RaisePropertyChanged(() => PageTitle);
            }
        }

        public string AutopaySubscriptionDesc
        {
            get { return _autopaySubscriptionDesc; }
            set
            {
                _autopaySubscriptionDesc = value;
                RaisePropertyChanged(() => AutopaySubscriptionDesc);
            }
        }
        #endregion

        #region Commands

        private ICommand _cancelCommand;
        /// <summary>
        /// The command is created on first access and cached, so every read returns the same
        /// instance.
        /// </summary>
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new Command(async () =>
        {
            Log.Debug("[EditInvoicePaymentPlanViewModel] CancelCommand.");
            await PopViewModel();
            Log.Debug("[EditInvoicePaymentPlanViewModel] CancelCommand Completed.");
        }));

        private ICommand _saveCommand;
        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new AsyncCommand(ExecuteSaveCommand));

        /// <summary>
        /// The first delegate makes the API call with the client. The second receives the outcome
        /// and checks args.Exception to tell success from failure. The call reads
        /// SelectedPaymentMethod.PaymentMethodKey, so it expects a selection, which is what IsValid
        /// reports.
        /// </summary>
        private async Task ExecuteSaveCommand()
        {
           Log.Debug("[EditInvoicePaymentPlanViewModel] ExecuteSaveCommand.");

            await DoApiWorkAsync(
                client =>
                {
                    if (PaymentPlan.HasAutopaySubscription)
                    {
                        // The autopay endpoint takes the order key first, an empty string and a
                        // default last argument; the plan endpoint below takes the session token
                        // first.
                        client.UpdateAutopaySubscriptionPaymentMethod(PaymentPlan.OrderKey, SelectedPaymentMethod.PaymentMethodKey, string.Empty, PaymentPlan.ClientKey, SystemConfiguration.SessionState.SecurityContext.SessionToken, default);
                    }
                    else
                    {
                        client.UpdatePaymentPlan(
                            SystemConfiguration.SessionState.SecurityContext.SessionToken,
                            PaymentPlan.ClientKey,
                            PaymentPlan.OrderKey,
                            SelectedPaymentMethod.PaymentMethodKey);
                    }
                },
                async args =>
                {
                    // Analytics, the toast and the return to the previous screen follow only a
                    // call that succeeded; a failed one shows an error and stays.
                    if (args.Exception == null)
                    {
                        Log.Debug("[EditInvoicePaymentPlanViewModel] ExecuteSaveCommand. Payment Plan Updated.");
                        // Track on Success
                        Ioc.Resolve<IEventTracker>().TrackEvent("Invoices", "Updated", "PaymentMethod");
                        _messageDialog.SendToastMessage("Payment Plan Updated");
                        await PopViewModel();
                    }
                    else
                    {
                        // On failure only a generic error is shown, and the user stays on the
                        // screen to retry.
                        _messageDialog.SendMessage(TextProvider.GetText<EditInvoicePaymentPlanViewModel>(LocalizationKeys.ERROR_UNKNOWN), null);
                    }
                });

            Log.Debug("[EditInvoicePaymentPlanViewModel] ExecuteSaveCommand Completed.");
        }

        private ICommand _stopCommand;
        /// <summary>
        /// Builds the title, the message and the destructive button text for the kind of plan, then
        /// shows a confirmation whose cancel button reads No. The delete runs only in the callback.
        /// </summary>
        public ICommand StopCommand => _stopCommand ?? (_stopCommand = new Command(() =>
        {
            Log.Debug("[EditInvoicePaymentPlanViewModel] StopCommand.");
            string title = string.Empty, message = string.Empty, destructiveButtonText = string.Empty;

            if (PaymentPlan.HasAutopaySubscription)
            {
                // For autopay the message and the destructive button share the TurnOffAutopay
                // text. The title is formatted with the merchant name, the subscription name and
                // the start date.
                message = destructiveButtonText = TextProvider.GetText<EditInvoicePaymentPlanViewModel>("TurnOffAutopay");
                title = TextProvider.GetText<EditInvoicePaymentPlanViewModel>("StopPaymentPopupMessage", PaymentPlan.MerchantName, PaymentPlan.SubscriptionName, PaymentPlan.SubscriptionStartDate);
            }
            else
            {
                // For a payment plan all three texts come from separate localization keys.
                title = TextProvider.GetText<EditInvoicePaymentPlanViewModel>(LocalizationKeys.STOP_PAYMENT_PLAN_TITLE);
                message = TextProvider.GetText<EditInvoicePaymentPlanViewModel>(LocalizationKeys.STOP_PAYMENT);
                destructiveButtonText = TextProvider.GetText<EditInvoicePaymentPlanViewModel>("StopPayments");
            }

            _messageDialog.SendMessage(
                title,
                message,
                TextProvider.GetText<EditInvoicePaymentPlanViewModel>(LocalizationKeys.NO),
                async button =>
                {
                    // Only button 1 runs the delete; any other value does nothing here.
                    if (button == 1)
                    {
                        await DoApiWorkAsync(
                        client=>
                        {
                            if (PaymentPlan.HasAutopaySubscription)
                            {
                                client.DeleteAutopaySubscription(PaymentPlan.OrderKey, PaymentPlan.ClientKey, SystemConfiguration.SessionState.SecurityContext.SessionToken, default);
                            }
                            else
                            {
                                client.DeletePaymentPlan(
                                    SystemConfiguration.SessionState.SecurityContext.SessionToken,
                                    PaymentPlan.ClientKey,
                                    PaymentPlan.OrderKey);
                            }
                        },
                        args =>
                        {
                            // Analytics are tracked only on success, but PopViewModel below runs
                            // either way, so the screen closes after a failed delete too.
                            if (args.Exception == null)
                            {
                                Log.Debug("[EditInvoicePaymentPlanViewModel] StopCommand. Payment Plan stopped.");
                                // Track on Success
                                Ioc.Resolve<IEventTracker>().TrackEvent("Invoices", "Removed", "ActivePaymentPlan");
                            }
                            PopViewModel();
                        });
                    }
                },
                new[] { destructiveButtonText },
                true);

            Log.Debug("[EditInvoicePaymentPlanViewModel] StopCommand Completed.");
        }));

        #endregion

        /// <summary>
        /// Resolves the dialog service before base initialization.
        /// </summary>
        public override Task Init()
        {
            _messageDialog = Ioc.Resolve<IMessageDialog>();

            return base.Init();
        }
        public override async Task Start()
        {
            Log.Debug("[EditInvoicePaymentPlanViewModel] Start.");

            // Without a plan there is nothing to load, so the user sees an error and the view
            // model is popped before any API call.
            if (_paymentPlan == null)
            {
                _messageDialog.SendMessage(TextProvider.GetText<EditInvoicePaymentPlanViewModel>(LocalizationKeys.ERROR_UNKNOWN), null);
                PopViewModel();
                return;
            }

            // InitializePaymentMethods runs as API work. The callback re-raises the list, the
            // selection and the placeholder text so the picker redraws after loading.
            await DoApiWorkAsync(InitializePaymentMethods,
               args =>
               {
                   RaisePropertyChanged(() => PaymentMethods);
                   RaisePropertyChanged(() => SelectedPaymentMethod);
                   RaisePropertyChanged(() => PaymentMethodsPlaceholderText);
               });

            Log.Debug("[EditInvoicePaymentPlanViewModel] Start Completed.");
        }

        /// <summary>
        /// Builds the picker source with the placeholder at index 0 and the server's methods after
        /// it. For example, two cards from the server give three entries: the placeholder, then
        /// card one, then card two.
        /// </summary>
        void InitializePaymentMethods(IEndpointClient client)
        {
            Log.Debug("[EditInvoicePaymentPlanViewModel] InitializePaymentMethods.");
            var paymentMethods = new System.Collections.Generic.List<PaymentMethod>();
            paymentMethods.Add(new AddPaymentMethodPlaceHolder());

            System.Collections.Generic.IEnumerable<PaymentMethod> PaymentMethodsFromResponse;
            // An ordinary plan passes its InvoiceItemKey as a one-item list; autopay asks for the
            // client's methods without it.
            if (!PaymentPlan.HasAutopaySubscription)
            {
                PaymentMethodsFromResponse = client.GetPaymentMethods(
                        SystemConfiguration.SessionState.SecurityContext.SessionToken,
                        PaymentPlan.ClientKey,
                        new System.Collections.Generic.List<string> { PaymentPlan.InvoiceItemKey });
            }
            else
            {
                PaymentMethodsFromResponse = client.GetPaymentMethods(
                        SystemConfiguration.SessionState.SecurityContext.SessionToken,
                        PaymentPlan.ClientKey);
            }

            paymentMethods.AddRange(PaymentMethodsFromResponse);
            // Assigning through the setter replaces the whole collection and raises
            // PaymentMethods, rather than editing items in place.
            PaymentMethods = new ObservableCollection<PaymentMethod>(paymentMethods);
            Log.Debug("[EditInvoicePaymentPlanViewModel] InitializePaymentMethods Completed.");
        }

        /// <summary>
        /// Runs when the plan parameter arrives. It stores the plan and sets every display property
        /// that depends on whether the plan has an autopay subscription.
        /// </summary>
        protected override Task OnParameterChange(PaymentPlan parameter)
        {
            _paymentPlan = parameter;

            // An empty short description keeps the localized Update Payment Method placeholder.
            if (!string.IsNullOrEmpty(_paymentPlan?.PaymentMethodShortDesc))
            {
                PaymentMethodsPlaceholderText = _paymentPlan.PaymentMethodShortDesc;
            }

            if (PaymentPlan.HasAutopaySubscription)
            {
                PageTitle = TextProvider.GetText<EditInvoicePaymentPlanViewModel>("EditAutoPaySubscription");

                // The autopay title is formatted with the merchant name. The description below
                // uses the merchant, the subscription name, and the start and end dates.
                PaymentPlanTitle = TextProvider.GetText<EditInvoicePaymentPlanViewModel>("ManageAutopayTitle", PaymentPlan.MerchantName);
                PaymentPlanName = PaymentPlan.SubscriptionName;
                StopButtonText = TextProvider.GetText<EditInvoicePaymentPlanViewModel>("TurnOffAutopay");
                AutopaySubscriptionDesc = TextProvider.GetText<EditInvoicePaymentPlanViewModel>("AutopaySubscriptionDesc", PaymentPlan.MerchantName, PaymentPlan.SubscriptionName, PaymentPlan.SubscriptionStartDate, PaymentPlan.SubscriptionEndDate);
                StopButtonWidth = 150;
                StopButtonFontSize = 19;
            }
            else
            {
                if (PaymentPlan == null)
                {
                    PaymentPlanTitle = TextProvider.GetText<EditInvoicePaymentPlanViewModel>("ActivePaymentPlan");
                }

                // Without a frequency description the title is SendPaymentIndiv with the
                // installment maximum. Otherwise it is SendPaymentIndivEvery with the frequency
                // and then the maximum.
                PaymentPlanTitle = string.IsNullOrEmpty(PaymentPlan.InstallmentFrequencyDescription) ? TextProvider.GetText<EditInvoicePaymentPlanViewModel>("SendPaymentIndiv",PaymentPlan.InstallmentPaymentMaximum) : TextProvider.GetText<EditInvoicePaymentPlanViewModel>("SendPaymentIndivEvery",PaymentPlan.InstallmentFrequencyDescription, PaymentPlan.InstallmentPaymentMaximum);
                PaymentPlanName = PaymentPlan.PaymentPlanName;
                StopButtonText = TextProvider.GetText<EditInvoicePaymentPlanViewModel>(LocalizationKeys.STOP_PAYMENTS);
                StopButtonWidth = 100;
                StopButtonFontSize = 21;
            }
            // PaymentPlan has no setter to raise its own notification, so it is raised here along
            // with the texts the view reads from it.
            RaisePropertyChanged(() => PaymentMethodsPlaceholderText);
            RaisePropertyChanged(() => PaymentPlan);
            RaisePropertyChanged(() => PaymentPlanTitle);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reloads the list the same way Start does, but re-raises only PaymentMethods.
        /// </summary>
        public override async Task Refresh(bool showLoadingIndicator)
        {
            await DoApiWorkAsync(InitializePaymentMethods,
                  args =>
                  {
                      RaisePropertyChanged(() => PaymentMethods);
                  });
        }
    }
}
