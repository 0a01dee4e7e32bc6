/*
 * Receives the products of the basket's store lines and, on Start and on each refresh until
 * payment succeeds, loads the payment methods the basket accepts, the priced preview and the table
 * sections. Choosing a method and applying or removing a promo code each ask for a fresh preview.
 * Paying checks the method and security code, processes the basket, replaces a fully paid basket
 * with a new one and reloads it. It then shows either the decline message or the confirmations
 * that switch the page to its confirmed state. Service errors go to OnError.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using static SylaTra.Application.Common.SystemConfiguration;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Checkout of the basket, opened from the basket with the products of its store lines: the
    /// parent picks a payment method of the types the basket takes, may apply a promo code, and
    /// pays. The confirmation then shows on the same page, with the family pass offer for a parent
    /// who has no family pass.
    /// </summary>
    public class CheckoutViewModel : RefreshableParameterViewModel<IEnumerable<Product>>
    {
        /// <summary>
        /// Prefix for the debug log lines.
        /// </summary>
        private string ViewModelText = "[CheckoutViewModel]";
        private readonly IMessageDialog _messageDialog;
        /// <summary>
        /// Empty until the parameter arrives, so sections built before then match no products.
        /// </summary>
        private IEnumerable<Product> _products = new List<Product>();
        private ObservableCollection<CheckoutTableSection> _tableSections;
        private ObservableCollection<PaymentMethod> _paymentMethods;
        private PaymentMethod _selectedPaymentMethod;
        private BasketPreview _preview;
        private string _promoCode;
        private string _appliedPromoCode;
        private string _cardVerificationCode;
        private bool _displayCvv;
        /// <summary>
        /// Null until a payment fully succeeds; whether it is set is what IsConfirmed tests.
        /// </summary>
        private List<CartConfirmation> _confirmations;
        private bool _isFamilyPassOffered;
        private ICommand _paymentMethodTappedCommand;
        private ICommand _applyPromoCodeCommand;
        private ICommand _removePromoCodeCommand;
        private ICommand _payCommand;
        private ICommand _familyPassCommand;

        public CheckoutViewModel()
        {
            _messageDialog = Ioc.Resolve<IMessageDialog>();
        }

        public ObservableCollection<CheckoutTableSection> TableSections
        {
            get => _tableSections;
            set => SetProperty(ref _tableSections, value);
        }

        public ObservableCollection<PaymentMethod> PaymentMethods
        {
            get => _paymentMethods;
            set => SetProperty(ref _paymentMethods, value);
        }

        /// <summary>
        /// Set only by PaymentMethodTappedCommand. Refresh keeps it as it is even though it
        /// rebuilds PaymentMethods.
        /// </summary>
        public PaymentMethod SelectedPaymentMethod
        {
            get => _selectedPaymentMethod;
            set => SetProperty(ref _selectedPaymentMethod, value);
        }

        public BasketPreview Preview
        {
            get => _preview;
            set
            {
                // Total is derived from the preview, so it is notified along with it. For example,
                // a subtotal of 40, a program fee of 2, an annual fee of 10 and tax of 3.20 give
                // 55.20.
                SetProperty(ref _preview, value);
                RaisePropertyChanged(() => Total);
            }
        }

        /// <summary>
        /// The lines after the promo code, the program and annual fees and the tax.
        /// </summary>
        public decimal Total => Preview == null ? 0 : Preview.SubTotal + Preview.ProgramFee + Preview.AnnualProgramFee + Preview.SalesTax;

        public string PromoCode
        {
            get => _promoCode;
            set => SetProperty(ref _promoCode, value);
        }

        /// <summary>
        /// The code the service accepted; the preview and the payment are asked with it.
        /// </summary>
        public string AppliedPromoCode
        {
            get => _appliedPromoCode;
            set
            {
                // IsPromoCodeApplied is derived from this, so it is notified too.
                SetProperty(ref _appliedPromoCode, value);
                RaisePropertyChanged(() => IsPromoCodeApplied);
            }
        }

        /// <summary>
        /// An empty string counts as no code, just like null.
        /// </summary>
        public bool IsPromoCodeApplied => !string.IsNullOrEmpty(AppliedPromoCode);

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

        public List<CartConfirmation> Confirmations
        {
            get => _confirmations;
            set
            {
                SetProperty(ref _confirmations, value);
                RaisePropertyChanged(() => IsConfirmed);
            }
        }

        public bool IsConfirmed => Confirmations != null;

        public bool IsFamilyPassOffered
        {
            get => _isFamilyPassOffered;
            set => SetProperty(ref _isFamilyPassOffered, value);
        }

        /// <summary>
        /// Materialized once into a list, so later reads do not enumerate the caller's sequence
        /// again.
        /// </summary>
        protected override Task OnParameterChange(IEnumerable<Product> parameter)
        {
            _products = parameter.ToList();
            return Task.CompletedTask;
        }

        public override async Task Start()
        {
            await base.Start();
            // The refresh runs only after the base start, with the loading indicator shown.
            await Refresh(true);
        }

        public override async Task Refresh(bool showLoadingIndicator)
        {
            // After the payment the page shows the confirmation, which is not reloaded.
            if (IsConfirmed)
                return;

            Log.Debug($"{ViewModelText} Refresh");

            // The loads run in order inside one call, so a throw skips the later ones and OnError
            // shows a single message.
            await this.DoApiWorkAsync(client =>
            {
                var token = SessionState.SecurityContext.SessionToken;
                // Only the stored methods whose type is in this list are offered. For example, if
                // the basket takes only Visa and eCheck, a saved Amex is left out.
                var paymentTypes = client.GetBasketPaymentTypes(token, SessionState.Basket.BasketKey);
                PaymentMethods = new ObservableCollection<PaymentMethod>(client
                    .GetPaymentMethods(token, null, SessionState.Basket.BasketItems.Select(b => b.BasketItemKey))
                    .Where(m => paymentTypes.Contains(m.PaymentMethodType)));
                // Uses the current selection and applied code, either of which is null on the
                // first load.
                Preview = client.GetBasketPreview(token, SessionState.Basket.BasketKey, SelectedPaymentMethod?.PaymentMethodKey, AppliedPromoCode);
                // One section per district, as in the basket.
                TableSections = new ObservableCollection<CheckoutTableSection>(SessionState.Basket.BasketItems
                    .GroupBy(b => b.ClientKey)
                    .Select(g => new CheckoutTableSection(SessionState.AssociatedDistricts?.FirstOrDefault(d => d.DistrictKey == g.Key), g.ToList(), _products)));
            }, onErrorContinuation: OnError);

            Log.Debug($"{ViewModelText} Refresh Complete");
        }

        /// <summary>
        /// The session setting says which cards need their security code: "all", "none" or
        /// "unverified"; an eCheck never does. The profile's Family Pass renewal applies it too.
        /// </summary>
        internal static bool NeedsSecurityCode(PaymentMethod method)
        {
            // Lowering the setting makes the match ignore case, and any value other than all or
            // unverified means no code. For example, with the setting Unverified a verified Visa
            // gives false and an unverified one gives true.
            var cvvSetting = SystemConfiguration.SessionState.EnableCreditCardCVV.ToLower();
            return method.PaymentMethodType != PaymentMethodType.eCheck && (cvvSetting == "all" || (cvvSetting == "unverified" && !method.IsVerified));
        }

        /// <summary>
        /// Amex needs exactly 4 digits and every other card exactly 3.
        /// </summary>
        internal static bool IsSecurityCodeComplete(PaymentMethod method, string code) =>
            code?.Length == (method.PaymentMethodType == PaymentMethodType.Amex ? 4 : 3);

        public ICommand PaymentMethodTappedCommand => _paymentMethodTappedCommand ?? (_paymentMethodTappedCommand = new AsyncCommand<PaymentMethod>(async method =>
        {
            // The old code is cleared, so a code typed for one card is not sent with another.
            SelectedPaymentMethod = method;
            CardVerificationCode = string.Empty;
            // Decides both whether the view shows the code field and whether PayCommand checks and
            // sends the code.
            DisplayCvv = NeedsSecurityCode(method);

            // The fees depend on the payment method, so the preview is asked again.
            await this.DoApiWorkAsync(client =>
            {
                Preview = client.GetBasketPreview(SessionState.SecurityContext.SessionToken, SessionState.Basket.BasketKey, method.PaymentMethodKey, AppliedPromoCode);
            }, onErrorContinuation: OnError);
        }));

        public ICommand ApplyPromoCodeCommand => _applyPromoCodeCommand ?? (_applyPromoCodeCommand = new AsyncCommand(async () =>
        {
            // Stays null if AddPromoCode throws, so no rejection message follows the error dialog.
            BasketPreview promoPreview = null;

            await this.DoApiWorkAsync(client =>
            {
                var token = SessionState.SecurityContext.SessionToken;
                promoPreview = client.AddPromoCode(token, SessionState.Basket.BasketKey, PromoCode);
                // A code counts as accepted only when the result has no PromoCodeError; only then
                // is it kept and the preview repriced with it.
                if (promoPreview.PromoCodeError == null)
                {
                    AppliedPromoCode = PromoCode;
                    Preview = client.GetBasketPreview(token, SessionState.Basket.BasketKey, SelectedPaymentMethod?.PaymentMethodKey, AppliedPromoCode);
                }
            }, onErrorContinuation: OnError);

            // A code the service turns down says why, for a minimum order in its failed code.
            if (promoPreview?.PromoCodeError != null)
            {
                // FailedPromoCodes is read first, and the PromoCodeError list only as a fallback,
                // each behind null checks.
                _messageDialog.SendMessage(promoPreview.FailedPromoCodes?.FirstOrDefault()?.Error ?? promoPreview.PromoCodeError.Errors?.FirstOrDefault(),
                    TextProvider.GetText<CheckoutViewModel>("a1MDnZ2umo"));
            }
        }));

        public ICommand RemovePromoCodeCommand => _removePromoCodeCommand ?? (_removePromoCodeCommand = new AsyncCommand(async () =>
        {
            await this.DoApiWorkAsync(client =>
            {
                var token = SessionState.SecurityContext.SessionToken;
                // The applied code is cleared only after the service removes it, so a failed
                // delete leaves the old code in place.
                client.DeletePromoCode(token, SessionState.Basket.BasketKey);
                AppliedPromoCode = null;
                Preview = client.GetBasketPreview(token, SessionState.Basket.BasketKey, SelectedPaymentMethod?.PaymentMethodKey, null);
            }, onErrorContinuation: OnError);
        }));

        public ICommand PayCommand => _payCommand ?? (_payCommand = new AsyncCommand(async () =>
        {
            // Nothing is sent without a method; a message asks the parent to choose one.
            if (SelectedPaymentMethod == null)
            {
                _messageDialog.SendMessage(TextProvider.GetText<CheckoutViewModel>("SelectPaymentMethodsText"),
                    TextProvider.GetText<CheckoutViewModel>("a1MDnZ2umo"));
                return;
            }

            // Checked only when the code is needed. For example, an Amex with 123 fails and one
            // with 1234 passes.
            if (DisplayCvv && !IsSecurityCodeComplete(SelectedPaymentMethod, CardVerificationCode))
            {
                _messageDialog.SendMessage(TextProvider.GetText<CheckoutViewModel>("SecurityCodeErrorMessage"),
                    TextProvider.GetText<CheckoutViewModel>("a1MDnZ2umo"));
                return;
            }

            CartConfirmationResult result = null;
            FamilyPassRegistration registration = null;

            await this.DoApiWorkAsync(client =>
            {
                var token = SessionState.SecurityContext.SessionToken;
                result = client.ProcessBasket(token, SessionState.Basket.BasketKey, SelectedPaymentMethod.PaymentMethodKey,
                    DisplayCvv ? CardVerificationCode : null, AppliedPromoCode);
                // A paid basket is done with: it goes, and the session takes a new one.
                if (result.CartConfirmation.All(c => c.Result == FundingResult.Success))
                {
                    // The old basket is deleted before the new key is fetched, and the session's
                    // basket record takes the new key.
                    client.DeleteBasket(token, SessionState.Basket.BasketKey);
                    SessionState.Basket.BasketKey = client.GetBasketKey(token);
                }
                // Reloaded in both cases: after success it is the new basket, and after a decline
                // it is the same basket with current contents.
                SessionState.Basket = client.GetBasket(token, SessionState.Basket.BasketKey);
                // Fetched in the same call, for the family pass offer below.
                registration = client.GetFamilyPassRegistration(token);
            }, onErrorContinuation: OnError);

            // Null when ProcessBasket itself failed; OnError has already shown its message.
            if (result == null)
                return;

            // Published even after a decline, so other views show the basket that remains.
            _messenger?.Publish(new CartAmountMessage(this)
            {
                CartCount = SessionState.Basket.BasketItems.Count
            });

            // A declined payment comes back in the confirmation's result, and the basket stays to
            // be paid another way.
            var failed = result.CartConfirmation.FirstOrDefault(c => c.Result != FundingResult.Success);
            // Only the first decline's message is shown. The page stays in checkout because
            // Confirmations is not set.
            if (failed != null)
            {
                _messageDialog.SendMessage(failed.ResultMessage, TextProvider.GetText<CheckoutViewModel>("a1MDnZ2umo"));
                return;
            }

            // The family pass offer tells what the pass would have saved on these orders.
            SessionState.FamilyPassDiscountAmount = result.CartConfirmation.Sum(c => c.FPProgramFeeDiscount);
            // A null registration, a flag that is off, or an existing pass all mean no offer.
            IsFamilyPassOffered = registration?.FamilyPassFeatureFlag == true && registration.FamilyPass == null;
            // Set last, because it flips IsConfirmed, after which Refresh returns at once.
            Confirmations = result.CartConfirmation.ToList();
        }));

        public ICommand FamilyPassCommand => _familyPassCommand ?? (_familyPassCommand = new AsyncCommand(async () =>
        {
            // Opens the post-sell screen without a parameter.
            await ShowViewModel<FamilyPassPostSellViewModel>();
        }));

        private void OnError(Task args)
        {
            // NotAuthenticatedException is the only failure treated apart; every other one gets
            // the same generic checkout message.
            if (args.Exception?.InnerException is NotAuthenticatedException)
            {
                Log.Debug($"{ViewModelText} Not Authenticated. Logging out");
                Logout(true);
                return;
            }

            _messageDialog.SendMessage(TextProvider.GetText<CheckoutViewModel>("CheckoutError"),
                TextProvider.GetText<CheckoutViewModel>("a1MDnZ2umo"));
        }
    }
}
