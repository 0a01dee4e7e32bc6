/*
 * Drives a detail screen for one autopay subscription, held as a PaymentPlan. OnParameterChange
 * fills the title, the toggle state and the payment-option text from the plan, then loads the
 * client's payment methods through the API. A bottom drawer has two steps: step 0 lists payment
 * methods and step 1 asks to confirm turning autopay off. DrawerStep decides the drawer's header,
 * height and title line. Tapping a usable payment method saves it to the server. Confirming
 * turn-off runs the delete command, which leaves the screen.
 */
using SylaTra.Application.Common;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;
using static SylaTra.Application.Common.SystemConfiguration;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.Models;
using SylaTra.ViewModel.ViewModels.AutopaySubscriptionStepDrawer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Gets its PaymentPlan through the RefreshableParameterViewModel base. It also implements
    /// IQueryAttributable so a query string can trigger a reload of payment methods.
    /// </summary>
    public class AutoPaySubscriptionDetailViewModel : RefreshableParameterViewModel<PaymentPlan>, IQueryAttributable
    {
        private IMessageDialog _messageDialog;

        /// <summary>
        /// The drawer entries sit at positions 0 and 1, the same values the commands assign to
        /// DrawerStep. The turn-off confirm callback clears the toggle before deleting. The cancel
        /// callback sets it back to true and closes the drawer, undoing the flip made by
        /// AutopaySubscriptionToggledCommand.
        /// </summary>
        public AutoPaySubscriptionDetailViewModel()
        {
            _messageDialog = Ioc.Resolve<IMessageDialog>();
            DrawerContents = new List<IStep>
            {
                new InvoicePaymentOptionsDrawer(),
                new TurnOffAutoPayDrawer(() =>
                {
                    HasAutopaySubscription = false;
                    // Execute starts the async delete without awaiting it. The command checks
                    // SubscriptionName itself before calling the server.
                    DeleteAutopaySubscriptionCommand.Execute(null);
                },
                () =>
                {
                    HasAutopaySubscription = true;
                    ShowDrawer = false;
                })
            };

        }

        /// <summary>
        /// Starts as an empty plan so AutopaySubscription is never null before OnParameterChange
        /// replaces it.
        /// </summary>
        private PaymentPlan _autopaySubscription = new PaymentPlan();
        public PaymentPlan AutopaySubscription
        {
            get
            {
                return _autopaySubscription;
            }

            set
            {
                _autopaySubscription = value;
                RaisePropertyChanged(() => AutopaySubscription);
            }
        }

        private string _autoPayTitle;
        public string AutoPayTitle
        {
            get
            {
                return _autoPayTitle;
            }

            set
            {
                _autoPayTitle = value;
                RaisePropertyChanged(() => AutoPayTitle);
            }
        }

        /// <summary>
        /// Holds the screen's toggle state. It is separate from
        /// AutopaySubscription.HasAutopaySubscription, which is copied in once from the parameter
        /// and is what ExecuteSaveCommand checks.
        /// </summary>
        private bool _hasAutopaySubscription;
        public bool HasAutopaySubscription
        {
            get
            {
                return _hasAutopaySubscription;
            }

            set
            {
                _hasAutopaySubscription = value;
                RaisePropertyChanged(() => HasAutopaySubscription);
            }
        }

        public IList<IStep> DrawerContents { get; }

        private bool _showDrawer;
        /// <summary>
        /// DrawerLength has no setter and DrawerStep does not announce it, so it is raised here.
        /// The commands set DrawerStep before ShowDrawer, so the height is re-read for the new step
        /// when the drawer opens.
        /// </summary>
        public bool ShowDrawer
        {
            get
            {
                return _showDrawer;
            }
            set
            {
                _showDrawer = value;
                RaisePropertyChanged(() => DrawerLength);
                RaisePropertyChanged(() => ShowDrawer);
            }
        }

        private int _drawerStep;
        /// <summary>
        /// Announces the properties computed from the step. IsDrawerGesturesEnabled is stored, not
        /// computed, so the commands assign it before changing the step.
        /// </summary>
        public int DrawerStep
        {
            get
            {
                return _drawerStep;
            }
            set
            {
                _drawerStep = value;
                RaisePropertyChanged(() => DrawerHeader);
                RaisePropertyChanged(() => DrawerStep);
                RaisePropertyChanged(() => ShowTitleLine);
                RaisePropertyChanged(() => IsDrawerGesturesEnabled);
                RaisePropertyChanged(nameof(DrawerStep));
            }
        }

        /// <summary>
        /// Step 0 shows a localized header, step 1 returns null, and any other step gives an empty
        /// string.
        /// </summary>
        public string DrawerHeader
        {
            get
            {
                switch (DrawerStep)
                {
                    case 0:
                        return TextProvider.GetText<AutoPaySubscriptionDetailViewModel>("E7fiCOMgnj");
                    case 1:
                        return null;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Heights by step: 0 gives 400, 1 gives 450 and any other value gives 300.
        /// </summary>
        public double DrawerLength
        {
            get
            {
                switch (DrawerStep)
                {
                    case 0:
                        return 400;
                    case 1:
                        return 450;
                    default:
                        return 300;
                }
            }
        }

        /// <summary>
        /// Only step 0, the payment-method list, shows the title line.
        /// </summary>
        public bool ShowTitleLine
        {
            get
            {
                switch (DrawerStep)
                {
                    case 0:
                        return true;
                    case 1:
                        return false;
                    default:
                        return false;
                }
            }
        }

        private bool _isDrawerGesturesEnabled;
        public bool IsDrawerGesturesEnabled
        {
            get
            {
                return _isDrawerGesturesEnabled;
            }

            set
            {
                SetProperty(ref _isDrawerGesturesEnabled, value);
            }
        }

        private ObservableCollection<PaymentMethod> _paymentMethods;
        public ObservableCollection<PaymentMethod> PaymentMethods
        {
            get
            {
                return _paymentMethods;
            }

            set
            {
                SetProperty(ref _paymentMethods, value);
            }
        }

        private PaymentMethod _selectedPaymentMethod;
        public PaymentMethod SelectedPaymentMethod
        {
            get
            {
                return _selectedPaymentMethod;
            }

            set
            {
                SetProperty(ref _selectedPaymentMethod, value);
            }
        }

        public string _paymentOptionText;
        public string PaymentOptionText
        {
            get
            {
                return _paymentOptionText;
            }

            set
            {
                SetProperty(ref _paymentOptionText, value);
            }
        }

        /// <summary>
        /// Runs inside DoApiWorkAsync and calls the client synchronously. The returned methods come
        /// first and an AddPaymentMethodPlaceHolder is appended last. For example, two returned
        /// methods become a three-item list whose last entry opens the add screen. The whole
        /// collection is replaced, so earlier PaymentMethod instances are dropped.
        /// </summary>
        private void InitializePaymentMethods(IEndpointClient client)
        {
            Log.Debug($"[MealMoneyAutoPaySettingsViewModel] InitializePaymentMethods.");

            var paymentMethods = new List<PaymentMethod>();

            // Uses the current plan's ClientKey. OnParameterChange assigns AutopaySubscription
            // before starting this load.
            var getPaymentMethodsResults = client.GetPaymentMethods(SessionState.SecurityContext.SessionToken, AutopaySubscription.ClientKey);
            paymentMethods.AddRange(getPaymentMethodsResults);
            paymentMethods.Add(new AddPaymentMethodPlaceHolder());
            PaymentMethods = new ObservableCollection<PaymentMethod>(paymentMethods);

            Log.Debug($"[MealMoneyAutoPaySettingsViewModel] InitializePaymentMethods Completed.");
        }

        private ICommand _backCommand;
        /// <summary>
        /// Passes IsDirtyMonitoring to PopViewModel. The select and delete paths set it to true.
        /// </summary>
        public override ICommand BackCommand
        {
            get
            {
                return _backCommand ??
                    (_backCommand = new AsyncCommand(async () => 
                    {
                        await PopViewModel(IsDirtyMonitoring);
                    }));
            }
        }

        private ICommand _paymentMethodOptionTappedCommand;
        public ICommand PaymentMethodOptionTappedCommand
        {
            get
            {
                // Checks run in order. The placeholder opens the add screen. An expired method
                // opens the edit screen with its type. A declined method only shows a message. Any
                // other method becomes the selection. The placeholder test comes first, so its
                // expiry flags are never read.
                return _paymentMethodOptionTappedCommand ??
                    (_paymentMethodOptionTappedCommand = new AsyncCommand<PaymentMethod>(async s =>
                    {
                        if (s is AddPaymentMethodPlaceHolder)
                        {
                            await ShowViewModel<AddPaymentMethodViewModel>();
                        }
                        else if (s.HasExpired || s.HasExpiredWithScheduledPayments)
                        {
                            await ShowViewModel<EditPaymentMethodViewModel>(new PaymentMethodViewModelParameters
                            {
                                PaymentMethod = s,
                                PaymentMethodType = s.PaymentMethodType
                            });
                        }
                        else if (s.HasDeclined)
                        {
                            _messageDialog.SendMessage(TextProvider.GetText<AutoPaySubscriptionDetailViewModel>("MV6NGWrwQn"),
                                    TextProvider.GetText<AutoPaySubscriptionDetailViewModel>("a1MDnZ2umo"), null, null, null, true);

                        }
                        else
                        {
                            // Marks the tapped method, shows its account-number text and closes
                            // the drawer before saving. ExecuteSaveCommand returns before the
                            // server call finishes, so IsDirtyMonitoring is set while the save may
                            // still be running.
                            SelectedPaymentMethod = s;
                            s.IsSelected = true;
                            PaymentOptionText = s.PaymentOptionAccountNumberText;
                            ShowDrawer = false;
                            ExecuteSaveCommand();
                            IsDirtyMonitoring = true;
                        }
                    }));
            }
        }

        /// <summary>
        /// Starts the API work without awaiting it. The closing log line can therefore be written
        /// before the update or its toast happens.
        /// </summary>
        private void ExecuteSaveCommand()
        {
            Log.Debug($"[ScheduledPaymentDetailViewModel] ExecuteSaveCommand.");

            this.DoApiWorkAsync(client =>
            {
                // Uses the plan's flag from the parameter, not the screen toggle. For a plan
                // without a subscription, no request is sent and the selection stays on this
                // screen only.
                if (AutopaySubscription.HasAutopaySubscription)
                {
                    client.UpdateAutopaySubscriptionPaymentMethod(AutopaySubscription.OrderKey,
                                                                    SelectedPaymentMethod.PaymentMethodKey,
                                                                    string.Empty,
                                                                    AutopaySubscription.ClientKey,
                                                                    SessionState.SecurityContext.SessionToken);
                }
            }, async (args) =>
            {
                // A save that updated the plan on the server shows a toast, and a failed save an
                // error. A choice kept only on this screen shows neither.
                if (args.Exception == null && AutopaySubscription.HasAutopaySubscription)
                {
                    Log.Debug($"[ScheduledPaymentDetailViewModel] ExecuteSaveCommand. AutoPay Subscription Payment Plan Updated.");
                    _messageDialog.SendToastMessage("AutoPay Subscription Payment Plan Updated");
                }
                else if (args.Exception != null)
                {
                    // Any exception from the update shows the same generic unknown-error text,
                    // with no title.
                    _messageDialog.SendMessage(TextProvider.GetText<AutoPaySubscriptionDetailViewModel>(LocalizationKeys.ERROR_UNKNOWN), null);
                }
            });

            Log.Debug($"[EditInvoicePaymentPlanViewModel] ExecuteSaveCommand Completed.");
        }

        private ICommand _autopaySubscriptionToggledCommand;
        public ICommand AutopaySubscriptionToggledCommand
        {
            get
            {
                return _autopaySubscriptionToggledCommand ??
                    (_autopaySubscriptionToggledCommand = new AsyncCommand(async () =>
                    {
                        // The flag is flipped first. Only turning off opens the drawer, at step 1
                        // with gestures disabled, so the confirm and cancel callbacks decide the
                        // outcome. Turning on changes only the flag and calls no server method.
                        HasAutopaySubscription = !HasAutopaySubscription;

                        if (!HasAutopaySubscription)
                        {
                            IsDrawerGesturesEnabled = false;
                            DrawerStep = 1;
                            ShowDrawer = true;
                        }
                    }));
            }
        }

        private ICommand _paymentMethodCommand;
        public ICommand PaymentMethodCommand
        {
            get
            {
                return _paymentMethodCommand ??
                    (_paymentMethodCommand = new AsyncCommand(async () =>
                    {
                        // Gestures are enabled and the step set to 0 before opening. Every
                        // IsSelected flag is cleared, then the item whose PaymentMethodKey equals
                        // the current selection's key is marked. The match is by key because
                        // InitializePaymentMethods may have replaced the list with new objects.
                        // For example, a selection with key 7 marks the list entry with key 7, if
                        // one exists.
                        IsDrawerGesturesEnabled = true;
                        DrawerStep = 0;
                        PaymentMethods?.ForEach(x =>
                        {
                            x.IsSelected = false;
                        });

                        if (SelectedPaymentMethod != null)
                        {
                            var matchedPayment = PaymentMethods.FirstOrDefault(x => x.PaymentMethodKey == SelectedPaymentMethod?.PaymentMethodKey);
                            if (matchedPayment != null)
                            {
                                matchedPayment.IsSelected = true;
                            }
                        }          

                        ShowDrawer = true;
                    }));
            }
        }

        private ICommand _deleteAutopaySubscriptionCommand;
        public ICommand DeleteAutopaySubscriptionCommand
        {
            get
            {
                return _deleteAutopaySubscriptionCommand ??
                    (_deleteAutopaySubscriptionCommand = new AsyncCommand(async () =>
                    {
                        // A plan with an empty SubscriptionName makes the command do nothing.
                        if (!string.IsNullOrEmpty(AutopaySubscription.SubscriptionName))
                        {
                            await this.DoApiWorkAsync(client =>
                            {
                                client.DeleteAutopaySubscription(AutopaySubscription.OrderKey,
                                                                AutopaySubscription.ClientKey,
                                                                SessionState.SecurityContext.SessionToken);
                            }, (args) =>
                            {
                                // A failed delete sets the toggle back on and shows a localized
                                // message. A successful one only logs.
                                if (args.Exception == null)
                                {
                                    Log.Debug($"[InvoicesPaymentOptionsViewModel] AutoPay TurnOff. AutoPay Subscription is stopped.");
                                }
                                else
                                {
                                    HasAutopaySubscription = true;
                                    _messageDialog.SendMessage(TextProvider.GetText<AutoPaySubscriptionDetailViewModel>("a0GSP5T2Ez"),
                                                TextProvider.GetText<AutoPaySubscriptionDetailViewModel>("jMkm6Z0IcY"), null, null, null, true);

                                }
                            });

                            // Runs after the awaited API work whichever way it ended, so the
                            // screen is popped as dirty even when the delete failed.
                            IsDirtyMonitoring = true;
                            await PopViewModel(IsDirtyMonitoring);
                        }
                    }));
            }
        }

        /// <summary>
        /// Reloads payment methods only when the "parameter" key resolves to a PaymentMethod
        /// through ParameterHelper. The resolved value is used only as that check. The base method
        /// then handles the same query.
        /// </summary>
        void IQueryAttributable.ApplyQueryAttributes(IDictionary<string, string> query)
        {
            if (query.ContainsKey("parameter") && ParameterHelper.Instance.TryGetParameter(query["parameter"], out PaymentMethod parameter))
            {
                this.DoApiWorkAsync(client =>
                {
                    InitializePaymentMethods(client);
                });
            }

            base.ApplyQueryAttributes(query);
        }

        /// <summary>
        /// Copies the plan and its toggle state, then builds the option text from
        /// PaymentMethodShortDesc. The first word gives the type, with "Checking" shown as
        /// "eCheck", and the last word gives the suffix. "Checking 1234" becomes "eCheck *1234".
        /// "Visa ending 4321" becomes "Visa *4321". A null description leaves the previous text.
        /// </summary>
        protected override Task OnParameterChange(PaymentPlan parameter)
        {
            AutopaySubscription = parameter;
            HasAutopaySubscription = parameter.HasAutopaySubscription;

            if (parameter.PaymentMethodShortDesc != null)
            {
                string[] results = parameter.PaymentMethodShortDesc.Split(' ');
                var resultType = results.First();
                PaymentOptionText = $"{(resultType.Equals("Checking") ? "eCheck" : resultType)} *{results.Last()}";
            }            

            AutoPayTitle = parameter.MerchantName;

            // The payment-method load is started without awaiting, so the returned task completes
            // before PaymentMethods is filled.
            this.DoApiWorkAsync(client =>
            {
                InitializePaymentMethods(client);
            });

            return Task.CompletedTask;
        }

    }
}
