/*
 * Runs a screen that offers a family pass and registers it against one of the user's stored
 * payment methods. Start loads the methods through InitializePaymentMethods, which drops eCheck
 * entries and appends an add-method placeholder. Taps go through PaymentMethodOptionTappedCommand,
 * which sends the placeholder and expired methods to the add screen and passes the rest to the
 * SelectedPaymentMethod setter, where expired or declined methods are rejected. JoinNowCommand
 * then either registers at once or opens the security code drawer, where DoneCommand checks the
 * code before registering. DrawerOpen and DrawerStep drive one drawer shared by both steps, and
 * ApplyQueryAttributes reloads the list and preselects a method edited elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    public class FamilyPassPostSellViewModel : RefreshableFormsViewModel, IQueryAttributable
    {
        /// <summary>
        /// Resolved with TryResolve, so it can stay null; the registration failure path calls it
        /// with a null-conditional.
        /// </summary>
        private readonly IEventTracker _eventTracker;
        private ICommand _cancelCommand;
        private string _cardVerificationCode;
        private ICommand _closeModalCommand;
        private int _cvvlength;
        private bool _displayCvv;
        private ICommand _doneCommand;
        private bool _drawerOpen;
        private ICommand _drawerOpenCommand;
        private int _drawerStep;
        private bool _isCVVModalShowing;
        private bool _isPaymentMethodVerified;
        private ICommand _joinNowCommand;
        private readonly IMessageDialog _messageDialog;
        private ICommand _noThanksCommand;
        private ICommand _paymentMethodOptionTappedCommand;
        private ObservableCollection<PaymentMethod> _paymentMethods;
        private ICommand _privacyCommand;
        private PaymentMethod _selectedPaymentMethod;
        private ICommand _showCvvQuestionCommand;
        private ICommand _termsCommand;

        /// <summary>
        /// The message dialog must resolve, while the event tracker is optional.
        /// </summary>
        public FamilyPassPostSellViewModel()
        {
            _messageDialog = Ioc.Resolve<IMessageDialog>();
            Ioc.TryResolve(out _eventTracker);
            // Order matters: DrawerStep indexes this list, so index 0 is the payment method list
            // and index 1 is the security code step.
            DrawerSteps = new List<IStep>
            {
                new PaymentMethodDrawer(),
                new CvvRequiredDrawer()
            };

            // "C0" formats as currency with no decimals in the current culture, rounding the
            // amount; in en-US, 9.99 becomes "$10".
            var formattedCost = string.Format("{0:C0}",
                SystemConfiguration.SessionState.FamilyPassDiscountAmount);

            FamilyPassTryFreeText = TextProvider.GetText<FamilyPassPostSellViewModel>("FamilyPassTryFreeText",
                formattedCost);

            FamilyPassInfoText = TextProvider.GetText<FamilyPassPostSellViewModel>("FamilyPassInfoText",
                formattedCost);
        }

        public bool DrawerOpen
        {
            get => _drawerOpen;
            set => SetProperty(ref _drawerOpen, value);
        }

        public IList<IStep> DrawerSteps { get; }

        public int DrawerStep
        {
            get => _drawerStep;
            set => SetProperty(ref _drawerStep, value);
        }

        /// <summary>
        /// Expected security code length, set by the SelectedPaymentMethod setter: 4 for Amex,
        /// otherwise 3. This matches the length DoneCommand enforces.
        /// </summary>
        public int CvvLength
        {
            get => _cvvlength;
            set
            {
                _cvvlength = value;
                RaisePropertyChanged(() => CvvLength);
            }
        }

        public string CardVerificationCode
        {
            get => _cardVerificationCode;
            set
            {
                _cardVerificationCode = value;
                RaisePropertyChanged(() => CardVerificationCode);
            }
        }

        /// <summary>
        /// Copied from the selected method by JoinNowCommand for the "unverified" policy.
        /// ClearSelectedPaymentMethod resets it to true.
        /// </summary>
        public bool IsPaymentMethodVerified
        {
            get => _isPaymentMethodVerified;
            set
            {
                _isPaymentMethodVerified = value;
                RaisePropertyChanged(() => IsPaymentMethodVerified);
            }
        }

        /// <summary>
        /// Set by JoinNowCommand and read by DoneCommand to decide whether a code must be checked
        /// before registering.
        /// </summary>
        public bool DisplayCvv
        {
            get => _displayCvv;
            set
            {
                _displayCvv = value;
                RaisePropertyChanged(() => DisplayCvv);
            }
        }

        public bool IsCVVModalShowing
        {
            get => _isCVVModalShowing;
            set
            {
                _isCVVModalShowing = value;
                RaisePropertyChanged(() => IsCVVModalShowing);
            }
        }

        public ObservableCollection<PaymentMethod> PaymentMethods
        {
            get => _paymentMethods;
            set => SetProperty(ref _paymentMethods, value);
        }

        /// <summary>
        /// Every open or close resets the drawer to the list step. It then re-marks only the
        /// selected method as IsSelected, so the highlight matches the selection again after a tap
        /// that cleared all highlights without selecting, such as on an expired method. The match
        /// uses PaymentMethodKey rather than the instance, so it still finds the entry after the
        /// list is rebuilt.
        /// </summary>
        public ICommand DrawerOpenCommand => _drawerOpenCommand ?? (_drawerOpenCommand = new Command(() =>
        {
            DrawerStep = 0;
            DrawerOpen = !DrawerOpen;

            if (SelectedPaymentMethod == null)
                return;

            var method = PaymentMethods?.FirstOrDefault(x => x.PaymentMethodKey == SelectedPaymentMethod?.PaymentMethodKey);
            PaymentMethods.ForEach(x => x.IsSelected = false);

            if (method != null)
                method.IsSelected = true;
        }));

        /// <summary>
        /// Without a selection, only a prompt to choose a method is shown. With one, the command
        /// decides whether a security code is needed, then either opens the drawer or registers
        /// directly.
        /// </summary>
        public ICommand JoinNowCommand => _joinNowCommand ?? (_joinNowCommand = new Command(async () =>
        {
            if (SelectedPaymentMethod != null)
            {
                if (_selectedPaymentMethod.PaymentMethodType == PaymentMethodType.eCheck)
                {
                    DisplayCvv = false;
                }
                else
                {
                    IsPaymentMethodVerified = _selectedPaymentMethod.IsVerified;
                    // The session setting is compared in lower case. "all" always asks, "none"
                    // never asks, "unverified" asks only when the method is not verified, and any
                    // other value does not ask. For example, "Unverified" with IsVerified false
                    // gives DisplayCvv true and opens drawer step 1.
                    switch (SystemConfiguration.SessionState.EnableCreditCardCVV.ToLower())
                    {
                        case "all":
                            DisplayCvv = true;
                            break;
                        case "none":
                            DisplayCvv = false;
                            break;
                        case "unverified":
                            DisplayCvv = !IsPaymentMethodVerified;
                            break;
                        default:
                            DisplayCvv = false;
                            break;
                    }
                }

                // A method that needs its security code goes to the security code drawer (index 1)
                // instead of registering at once; DoneCommand finishes the registration from there.
                if (DisplayCvv)
                {
                    DrawerStep = 1;
                    DrawerOpen = true;
                }
                else
                {
                    await ExecuteJoinNowCommandAsync();
                }
            }
            else
            {
                _messageDialog.SendMessage(TextProvider.GetText<FamilyPassPostSellViewModel>("SelectPaymentMethodsText"),
                    TextProvider.GetText<InvoicesViewModel>("a1MDnZ2umo"));
            }
        }));

        /// <summary>
        /// Leaves the offer by popping to the navigation root, with no registration.
        /// </summary>
        public ICommand NoThanksCommand => _noThanksCommand ?? (_noThanksCommand = new AsyncCommand(async () => { await PopToRoot(); }));

        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new Command(() => { DrawerOpen = false; }));

        public ICommand DoneCommand => _doneCommand ?? (_doneCommand = new AsyncCommand(async () =>
        {
            // Assumes a method is selected; JoinNowCommand opens this drawer only after checking
            // SelectedPaymentMethod for null, and asks for the code here only where it shows it.
            if (DisplayCvv)
            {
                if (SelectedPaymentMethod.PaymentMethodType == PaymentMethodType.eCheck)
                {
                    ExecuteJoinNowCommandAsync();
                    DrawerOpen = false;
                }
                else
                {
                    // Amex needs exactly 4 characters and every other type exactly 3. A null code
                    // fails both, because the lifted comparison null != 4 is true. For example,
                    // "1234" on a Visa fails, since 4 != 3. On failure the drawer stays open. Only
                    // the length is checked, not whether the characters are digits.
                    if ((SelectedPaymentMethod?.PaymentMethodType == PaymentMethodType.Amex &&
                         CardVerificationCode?.Length != 4) ||
                        (SelectedPaymentMethod?.PaymentMethodType != PaymentMethodType.Amex &&
                         CardVerificationCode?.Length != 3))
                    {
                        _messageDialog.SendMessage(TextProvider.GetText<FamilyPassPostSellViewModel>(
                            "SecurityCodeErrorMessage"), TextProvider.GetText<FamilyPassPostSellViewModel>("jMkm6Z0IcY"));
                        return;
                    }

                    // The code is stored on the method itself because ExecuteJoinNowCommandAsync
                    // reads SelectedPaymentMethod.CardVerificationCode, not this view model's
                    // property.
                    SelectedPaymentMethod.CardVerificationCode = CardVerificationCode;
                    ExecuteJoinNowCommandAsync();
                    DrawerOpen = false;
                }
            }
            else
            {
                // When no code is required, whatever CardVerificationCode the method already holds
                // is passed to registration unchanged.
                ExecuteJoinNowCommandAsync();
                DrawerOpen = false;
            }
        }));

        /// <summary>
        /// Launcher.TryOpenAsync returns false when nothing can open the link; that result is
        /// discarded here.
        /// </summary>
        public ICommand TermsCommand => _termsCommand ?? (_termsCommand = new AsyncCommand(async () =>
            await Xamarin.Essentials.Launcher.TryOpenAsync(new Uri("https://info.schoolpay.example/familypass-terms"))));

        public ICommand PrivacyCommand => _privacyCommand ?? (_privacyCommand = new AsyncCommand(async () =>
            await Xamarin.Essentials.Launcher.TryOpenAsync(new Uri("https://info.schoolpay.example/familypass-privacy"))));

        public ICommand ShowCvvQuestionCommand => _showCvvQuestionCommand ?? (_showCvvQuestionCommand = new Command(() =>
        {
            IsCVVModalShowing = true;
        }));

        public ICommand CloseModalCommand => _closeModalCommand ?? (_closeModalCommand = new Command(() =>
        {
            IsCVVModalShowing = false;
        }));

        /// <summary>
        /// Every assignment first resets the code and expected length, even one that is then
        /// rejected. Assigning null leaves the previous backing value in place, though the code is
        /// still cleared.
        /// </summary>
        public PaymentMethod SelectedPaymentMethod
        {
            get => _selectedPaymentMethod;
            set
            {
                Log.Debug($"[FamilyPassPostSellViewModel] SelectedPaymentMethod.");
                // For example, an Amex gives 4, while a Visa or null gives 3.
                CvvLength = value?.PaymentMethodType == PaymentMethodType.Amex ? 4 : 3;
                CardVerificationCode = string.Empty;

                // The placeholder is never kept as the selection: it opens the add screen and
                // clears. Raising the change lets a bound picker fall back to no selection.
                if (value is AddPaymentMethodPlaceHolder)
                {
                    ShowViewModel<AddPaymentMethodViewModel>();
                    ClearSelectedPaymentMethod();
                    RaisePropertyChanged(() => SelectedPaymentMethod);
                    return;
                }

                if (value != null)
                {
                    // An expired or declined method shows a message and is cleared, so neither can
                    // reach registration through this setter.
                    if (value.HasExpired)
                    {
                        _messageDialog.SendMessage(TextProvider.GetText<FamilyPassPostSellViewModel>("yOG6uQEqFC"),
                            TextProvider.GetText<InvoicesViewModel>("a1MDnZ2umo"));
                        ClearSelectedPaymentMethod();
                    }
                    else if (value.HasDeclined)
                    {
                        _messageDialog.SendMessage(TextProvider.GetText<FamilyPassPostSellViewModel>("MV6NGWrwQn"),
                            TextProvider.GetText<InvoicesViewModel>("a1MDnZ2umo"));
                        ClearSelectedPaymentMethod();
                    }
                    else
                    {
                        _selectedPaymentMethod = value;
                    }
                }

                RaisePropertyChanged(() => SelectedPaymentMethod);
                RaisePropertyChanged(() => IsPaymentMethodVerified);
                RaisePropertyChanged(() => CvvLength);
                Log.Debug($"[FamilyPassPostSellViewModel] SelectedPaymentMethod Completed.");
            }
        }

        /// <summary>
        /// Placeholder and expired taps open the add screen with the tapped method and type passed
        /// in and eCheck hidden, so an expired card can be re-entered there. Any other tap goes
        /// through the setter's checks, is highlighted and closes the drawer.
        /// </summary>
        public ICommand PaymentMethodOptionTappedCommand =>
            _paymentMethodOptionTappedCommand ?? (_paymentMethodOptionTappedCommand = new Command<PaymentMethod>(async method =>
            {
                // Clearing every highlight first keeps at most the tapped entry highlighted.
                PaymentMethods?.ForEach(m => m.IsSelected = false);

                if (method is AddPaymentMethodPlaceHolder)
                {
                    await ShowViewModel<AddPaymentMethodViewModel>(new PaymentMethodViewModelParameters
                    {
                        PaymentMethod = method,
                        PaymentMethodType = method.PaymentMethodType,
                        ShowEcheck = false
                    });
                }
                else if (method.HasExpired)
                {
                    await ShowViewModel<AddPaymentMethodViewModel>(new PaymentMethodViewModelParameters
                    {
                        PaymentMethod = method,
                        PaymentMethodType = method.PaymentMethodType,
                        ShowEcheck = false
                    });
                }
                else
                {
                    SelectedPaymentMethod = method;
                    method.IsSelected = true;
                    DrawerOpen = false;
                }
            }));

        public string FamilyPassTryFreeText { get; }
        public string FamilyPassInfoText { get; }

        /// <summary>
        /// Shell navigation delivers query values here. The "parameter" value is a key looked up in
        /// ParameterHelper; when it resolves to a PaymentMethod, the list is reloaded and that
        /// method preselected by its key.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            if (query.ContainsKey("parameter") &&
                ParameterHelper.Instance.TryGetParameter(query["parameter"], out PaymentMethod editedMethod))
            {
                this.DoApiWorkAsync(client =>
                {
                    InitializePaymentMethods(client, editedMethod.PaymentMethodKey);
                });
            }
        }

        /// <summary>
        /// The failure handler matches on the exception's InnerException. Cancellations,
        /// communication failures and JSON service errors are only logged. A not-authenticated
        /// error is logged, tracked when a tracker resolves, and then logs the user out. Any other
        /// inner type, or none, falls through with no action.
        /// </summary>
        public override async Task Start()
        {
            await base.Start();

            IEnumerable<PaymentMethod> paymentMethods = null;

            await this.DoApiWorkAsync(client =>
            {
                paymentMethods = InitializePaymentMethods(client);
            },
            args =>
            {
                switch (args.Exception?.InnerException)
                {
                    case OperationCanceledException _:
                        Log.Debug($"[FamilyPassPostSellViewModel] Start. Operation Cancelled");
                        break;
                    case NotAuthenticatedException notAuthExc:
                        Log.Error($"[FamilyPassPostSellViewModel] Start. Not Authenticated. Logging out", notAuthExc);
                        if (Ioc.TryResolve<IEventTracker>(out var tracker))
                        {
                            tracker.TrackEvent("NotAuthenticatedException", new Dictionary<string, string>
                            {
                                {"Method", "InitializePaymentMethods"},
                                {"Exception", $"{notAuthExc}"}
                            });
                        }

                        this.Logout();
                        break;
                    case CommunicationFailureException _:
                        Log.Debug($"[FamilyPassPostSellViewModel] Start. Communication failure");
                        break;
                    case JsonServiceException jsonServiceException:
                        Log.Debug(
                            $"[FamilyPassPostSellViewModel] Start Json Service Exception: {jsonServiceException.Message}");
                        break;
                }

            });
        }

        /// <summary>
        /// One API call with the session token fills the list. PaymentMethods is replaced rather
        /// than edited, so bindings see a new collection. With a key, the matching entry is
        /// highlighted, selected through the setter and the drawer closed. The returned sequence is
        /// the eCheck-filtered query without the placeholder.
        /// </summary>
        private IEnumerable<PaymentMethod> InitializePaymentMethods(IEndpointClient client,
            string PaymentMethodKey = null)
        {
            Log.Debug($"[FamilyPassPostSellViewModel] InitializePaymentMethods.");

            var paymentList = new List<PaymentMethod>();

            var items = client
                .GetPaymentMethods(SystemConfiguration.SessionState.SecurityContext.SessionToken, null).Where(x => x.PaymentMethodType != PaymentMethodType.eCheck);

            paymentList.AddRange(items);
            // Appended after the real methods so the add entry is last; selecting it routes to the
            // add screen instead of selecting.
            paymentList.Add(new AddPaymentMethodPlaceHolder());
            PaymentMethods = new ObservableCollection<PaymentMethod>(paymentList);

            if (!string.IsNullOrEmpty(PaymentMethodKey))
            {
                var method = PaymentMethods?.FirstOrDefault(x => x.PaymentMethodKey == PaymentMethodKey);
                if (method != null)
                    method.IsSelected = true;

                // Goes through the setter, so an expired or declined match is rejected with its
                // message and the code is reset.
                SelectedPaymentMethod =
                    PaymentMethods?.FirstOrDefault(x => x.PaymentMethodKey == PaymentMethodKey);
                DrawerOpen = false;
            }

            Log.Debug($"[FamilyPassPostSellViewModel] InitializePaymentMethods Completed.");
            return items;
        }

        /// <summary>
        /// Writes the backing field directly, so no setter messages or navigation repeat. Callers
        /// raise the SelectedPaymentMethod change themselves. Resetting verification to true and
        /// hiding the code leaves no stale code prompt.
        /// </summary>
        private void ClearSelectedPaymentMethod()
        {
            _selectedPaymentMethod = null;
            IsPaymentMethodVerified = true;
            CardVerificationCode = string.Empty;
            DisplayCvv = false;
            PaymentMethods?.ForEach(x => x.IsSelected = false);
            RaisePropertyChanged(() => PaymentMethods);
        }

        /// <summary>
        /// Sends the session token, the selected method's key and its stored code to the
        /// registration API. The completion callback treats a faulted call or a result without a
        /// FamilyPass as failure.
        /// </summary>
        private async Task ExecuteJoinNowCommandAsync()
        {
            FamilyPassRegistration registration = null;

            await this.DoApiWorkAsync(client =>
            {
                registration = client.CreateFamilyPassRegistration(
                    SystemConfiguration.SessionState.SecurityContext.SessionToken,
                    SelectedPaymentMethod.PaymentMethodKey,
                    SelectedPaymentMethod.CardVerificationCode);
            }, async args =>
            {
                // On failure the event records the parent's login ID, or "Unknown" when the
                // session has none. An error is shown and the user stays on this screen.
                if (args.IsFaulted || registration?.FamilyPass == null)
                {
                    _eventTracker?.TrackEvent($"[FamilyPassPostSellViewModel] Registration Failed",
                        new Dictionary<string, string>
                        {
                            {"LoginId", SystemConfiguration.SessionState?.Parent?.LoginID ?? "Unknown"}
                        });
                    _messageDialog.SendMessage(TextProvider.GetText<FamilyPassPostSellViewModel>("RegistrationError"),
                        TextProvider.GetText<FamilyPassPostSellViewModel>("jMkm6Z0IcY"));
                    return;
                }

                // Stored under the parameters type's name as key before navigating, carrying the
                // chosen method and the created pass to the confirmation screen.
                ParameterHelper.Instance.SetParameter(nameof(FamilyPassConfirmationViewModelParameters),
                    new FamilyPassConfirmationViewModelParameters
                    {
                        SelectedPaymentMethod = SelectedPaymentMethod,
                        FamilyPass = registration.FamilyPass
                    });

                await ShowViewModel<FamilyPassConfirmationViewModel>();
            });
        }
    }

    /// <summary>
    /// Holds only its Step number, 1, and sits at index 0 of DrawerSteps.
    /// </summary>
    public class PaymentMethodDrawer : ObservableViewModel, IStep
    {
        public int Step => 1;
    }

    /// <summary>
    /// Step 2, at index 1 of DrawerSteps, the index JoinNowCommand opens when a security code is
    /// required.
    /// </summary>
    public class CvvRequiredDrawer : ObservableViewModel, IStep
    {
        public int Step => 2;
    }
}
