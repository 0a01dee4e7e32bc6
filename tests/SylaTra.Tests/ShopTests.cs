/*
 * Exercises the school store, the basket, checkout and the family pass offer against the demo
 * endpoint client. Tests drive view model commands and, where the view model is not enough, the
 * page's own buttons, labels and tap recognizers found by walking the logical tree. SignIn empties
 * the demo client's shared basket lists before authenticating, so counts and totals start from
 * zero in every test. Lines are added either through the store pages or straight through
 * IEndpointClient, and the basket is then opened from the store's cart badge. Alerts are kept
 * whole and accepted, so tests can check their messages while confirmations go ahead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Views;
using SylaTra.Service;
using SylaTra.ViewModel.ViewModels;
using TinyMessenger;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>The school store, the basket and checkout, with the family pass offer.</summary>
    public class ShopTests : IDisposable
    {
        /// <summary>
        /// Every alert raised during the test, in order; the tests read only Message.
        /// </summary>
        readonly List<AlertArguments> _alerts = new List<AlertArguments>();

        public ShopTests()
        {
            // Every alert is kept and answered with its accept button.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                _alerts.Add(alert);
                // SetResult(true) completes the alert's task as accepted, so code waiting on a
                // confirmation carries on as if confirmed.
                alert.SetResult(true);
            });
        }

        /// <summary>
        /// Unsubscribing keeps this instance from recording alerts raised by later tests.
        /// </summary>
        public void Dispose() => MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);

        /// <summary>
        /// Starts the app and signs "demo" in, leaving in the session what the flyout's refresh adds
        /// for the store and the basket (districts, store tab shown). The demo basket is emptied first.
        /// </summary>
        static void SignIn()
        {
            StartTests.Launch();
            StartTests.WaitFor(() => Shell.Current?.CurrentPage is LoginPage);
            // The demo client's basket lists are static and shared by every test. Without clearing
            // them, a line left by one test would change another test's counts and totals.
            DummyClientData.StoreBasketList.Clear();
            DummyClientData.MealMoneyBasketList.Clear();
            DummyClientData.InvoiceBasketList.Clear();
            // Auth runs without the login page, and Result blocks until it finishes. Its security
            // token is what the district lookup below is called with.
            var model = LoginHelper.Instance.Auth("demo", "test12").Result;
            var session = SystemConfiguration.SessionState;
            session.AssociatedDistricts = Ioc.Resolve<IEndpointClient>().GetAssociatedDistricts(model.SecurityToken);
            session.DisplayStore = true;
            // The tabs follow the session as they do when home opens after the sign-in.
            Ioc.Resolve<ITinyMessengerHub>().Publish(new UpdateTabsMessage(session));
        }

        /// <summary>
        /// Blocks until Shell navigation finishes. A route starting with "//" is absolute, so
        /// "//main/store" switches to that tab from anywhere.
        /// </summary>
        static void GoTo(string route) => Shell.Current.GoToAsync(route).Wait();

        /// <summary>
        /// Waits for a page of type TPage, then returns its binding context cast to T. A wrong T
        /// throws InvalidCastException.
        /// </summary>
        static T ViewModelOf<TPage, T>() where TPage : Page
        {
            StartTests.WaitFor(() => Shell.Current.CurrentPage is TPage);
            return (T)Shell.Current.CurrentPage.BindingContext;
        }

        /// <summary>"Demo Product 1" in the demo basket, at 5.00 a piece.</summary>
        static void AddDemoProduct(string stockOption = "StockOption1", int quantity = 1)
        {
            // Adds the line straight through the client with the session's token and basket key,
            // bypassing the product page. The unit price of 5 times the quantity gives the totals
            // the tests expect, for example quantity 2 gives 10.
            Ioc.Resolve<IEndpointClient>().AddBasketStoreItem(SystemConfiguration.SessionState.SecurityContext.SessionToken, SystemConfiguration.SessionState.Basket.BasketKey,
                new Service.Models.StoreBasketItemAdd { ProductKey = "ZZ20000001", ClientKey = "1234567", StockOptionID = stockOption, UnitPrice = "5", Quantity = quantity });
        }

        static BasketViewModel OpenBasket()
        {
            // The basket is reached from the store landing page because the cart badge sits there.
            // AccountTests.Badge finds the badge, and its content button is clicked.
            GoTo("//main/store");
            StartTests.WaitFor(() => Shell.Current.CurrentPage is StoreLandingPage);
            ((Button)AccountTests.Badge(Shell.Current.CurrentPage, "CartIcon").Content).SendClicked();
            var basket = ViewModelOf<BasketPage, BasketViewModel>();
            // The wait needs sections, the donation product and an idle view model, because
            // callers use all three right away.
            StartTests.WaitFor(() => basket.TableSections.Any() && basket.DonationProduct != null && !basket.IsBusy);
            return basket;
        }

        /// <summary>
        /// Collects label text depth first. A Label's own children are not searched further.
        /// </summary>
        static IEnumerable<string> Texts(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(c => c is Label label ? new[] { label.Text } : Texts(c));

        /// <summary>
        /// Yields the element itself, then all its logical descendants in pre-order.
        /// </summary>
        static IEnumerable<Element> Descendants(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));

        /// <summary>
        /// Clicks the first button on the current page whose text matches exactly. First throws if
        /// no such button is shown yet, which is why callers wait for the button before a second
        /// click.
        /// </summary>
        static void Click(string text) => Descendants(Shell.Current.CurrentPage).OfType<Button>().First(b => b.Text == text).SendClicked();

        [Fact]
        public void Store_SchoolAndProduct_AddsTheItemToTheBasket()
        {
            SignIn();
            GoTo("//main/store");
            var landing = ViewModelOf<StoreLandingPage, StoreLandingViewModel>();
            // School cards load after the page appears, so the first card is taken only once the
            // list is non-empty.
            StartTests.WaitFor(() => landing.SchoolCardsItems?.Any() == true);

            landing.ClickedCommand.Execute(landing.SchoolCardsItems.First());
            var store = ViewModelOf<StorePage, StoreViewModel>();
            StartTests.WaitFor(() => store.Products.Any());
            store.ProductSelectedCommand.Execute(store.Products.Single(p => p.ProductName == "Demo Product 1"));
            var detail = ViewModelOf<ProductDetailPage, ProductDetailViewModel>();
            StartTests.WaitFor(() => detail.SelectedStockOption != null && !detail.IsBusy);
            // Option 3 with quantity 2 must produce one line with StockOption3, quantity 2 and
            // price 10.
            detail.SelectedStockOption = detail.Product.StockOptions.Single(o => o.Name == "Stock Option 3");
            detail.Quantity = 2;
            detail.AddToBasketCommand.Execute(null);

            // Adding to the basket returns to the store page.
            StartTests.WaitFor(() => Shell.Current.CurrentPage is StorePage);
            var line = Assert.IsType<StoreBasketItem>(Assert.Single(SystemConfiguration.SessionState.Basket.BasketItems));
            Assert.Equal(("ZZ20000001", "StockOption3", 2, 10m), (line.ProductKey, line.StockOptionId, line.Quantity, line.Price));
            // The badge counts basket lines, not pieces: a single line of two pieces shows "1".
            Assert.Equal("1", AccountTests.Badge(Shell.Current.CurrentPage, "CartIcon").BadgeText);
        }

        [Fact]
        public void Basket_QuantityDonationAndDelete_UpdateTotalsAndBadge()
        {
            SignIn();
            AddDemoProduct();
            var basket = OpenBasket();
            var line = basket.TableSections.SelectMany(s => s).OfType<StoreBasketItem>().Single();

            basket.QuantityIncreaseCommand.Execute(line);
            // The total follows the reloaded basket at once, the line's quantity a moment later.
            StartTests.WaitFor(() => basket.Total == 10m && Texts(Shell.Current.CurrentPage).Contains("BasketQuantity 2"));

            // The first donation amount adds a second line. The total rising from 10 to 15 shows
            // that this amount is 5.
            basket.DonationProduct.AmountTappedCommand.Execute(basket.DonationProduct.Amounts.First());
            StartTests.WaitFor(() => basket.Total == 15m && basket.BasketCount == 2);

            // Deleting the 10 store line leaves the 5 donation: total 5, one line, with the alert
            // checked below.
            basket.DeleteItemCommand.Execute(line);
            StartTests.WaitFor(() => basket.Total == 5m && basket.BasketCount == 1);
            Assert.Contains(_alerts, a => a.Message == "WxSxvwP0jT");
        }

        [Fact]
        public void Basket_MealLineAmountChanged_ChangesTheTotal()
        {
            SignIn();
            // A meal line of 25 for student 10000 is put in the basket through the client before
            // the basket opens.
            Ioc.Resolve<IEndpointClient>().AddMealPaymentBasketItem(SystemConfiguration.SessionState.SecurityContext.SessionToken, SystemConfiguration.SessionState.Basket.BasketKey,
                new List<Service.Models.MealPaymentBasketItemAdd> { new Service.Models.MealPaymentBasketItemAdd { ClientKey = "1234567", StudentKey = "10000", FundingAmount = "25" } });
            var basket = OpenBasket();
            // Finds the first tap recognizer on the page whose parameter is a FundingAmount
            // passing the filter, then runs its command as a tap would.
            void TapAmount(Func<FundingAmount, bool> which)
            {
                var amount = Descendants(Shell.Current.CurrentPage).OfType<View>().SelectMany(v => v.GestureRecognizers.OfType<TapGestureRecognizer>())
                    .First(t => t.CommandParameter is FundingAmount a && which(a));
                amount.Command.Execute(amount.CommandParameter);
            }

            // "Change amount" opens the drawer of amounts. "Add to cart" applies the tapped
            // amount, and the DrawerOpen check confirms the drawer closed.
            Click("Change amount");
            TapAmount(a => a.Amount == 50);
            Click("Add to cart");

            StartTests.WaitFor(() => basket.Total == 50m && !basket.DrawerOpen);
            // The meal line's price becomes the chosen 50 in place of 25.
            Assert.Equal(50m, Assert.IsType<MealBasketItem>(Assert.Single(SystemConfiguration.SessionState.Basket.BasketItems)).Price);

            // Another amount over the maximum is kept at it, with the district's message.
            StartTests.WaitFor(() => Descendants(Shell.Current.CurrentPage).OfType<Button>().Any(b => b.Text == "Change amount"));
            Click("Change amount");
            TapAmount(a => a.IsOtherAmount);
            // The other amount is entered in a modal, so the wait reads the binding context of the
            // top of the modal stack.
            StartTests.WaitFor(() => Shell.Current.Navigation.ModalStack.LastOrDefault()?.BindingContext is InputModalViewModel);
            var modal = (InputModalViewModel)Shell.Current.Navigation.ModalStack.Last().BindingContext;
            // Entering 150 exceeds the maximum. The alert text and the final total both show that
            // maximum is 100, and saving closes the modal.
            modal.Amount = 150;
            modal.SaveCommand.Execute(null);
            StartTests.WaitFor(() => !Shell.Current.Navigation.ModalStack.Any() && _alerts.Any(a => a.Message == "OtherAmountValidationText 100"));
            Click("Add to cart");

            StartTests.WaitFor(() => basket.Total == 100m && !basket.DrawerOpen);
        }

        [Fact]
        public void Basket_StoreLineOpened_QuantityChangedInPlaceAndOtherOptionReplacesTheLine()
        {
            SignIn();
            AddDemoProduct();
            var basket = OpenBasket();
            // The line's key is kept to check that changing only the quantity updates the same
            // line.
            var key = basket.TableSections.SelectMany(s => s).OfType<StoreBasketItem>().Single().BasketItemKey;

            basket.BasketItemSelectedCommand.Execute(basket.TableSections.SelectMany(s => s).OfType<StoreBasketItem>().Single());
            var detail = ViewModelOf<ProductDetailPage, ProductDetailViewModel>();
            // The line's option and quantity are set while the product loads.
            StartTests.WaitFor(() => detail.SelectedStockOption?.StockOptionID == "StockOption1" && !detail.IsBusy);
            // Quantity 3 at 5.00 gives the 15 total waited for below.
            detail.Quantity = 3;
            detail.AddToBasketCommand.Execute(null);

            StartTests.WaitFor(() => Shell.Current.CurrentPage is BasketPage && basket.Total == 15m);
            var line = Assert.IsType<StoreBasketItem>(Assert.Single(SystemConfiguration.SessionState.Basket.BasketItems));
            Assert.Equal((key, 3), (line.BasketItemKey, line.Quantity));

            basket.BasketItemSelectedCommand.Execute(basket.TableSections.SelectMany(s => s).OfType<StoreBasketItem>().Single());
            detail = ViewModelOf<ProductDetailPage, ProductDetailViewModel>();
            // Reopening the line must show the saved quantity 3 with its original option.
            StartTests.WaitFor(() => detail.SelectedStockOption?.StockOptionID == "StockOption1" && detail.Quantity == 3 && !detail.IsBusy);
            // Choosing another option replaces the line, so the basket still holds a single line,
            // now with StockOption3.
            detail.SelectedStockOption = detail.Product.StockOptions.Single(o => o.StockOptionID == "StockOption3");
            detail.Quantity = 2;
            detail.AddToBasketCommand.Execute(null);

            StartTests.WaitFor(() => Shell.Current.CurrentPage is BasketPage && basket.Total == 20m);
            line = Assert.IsType<StoreBasketItem>(Assert.Single(SystemConfiguration.SessionState.Basket.BasketItems));
            Assert.Equal(("StockOption3", 2, 10m), (line.StockOptionId, line.Quantity, line.Price));
        }

        [Fact]
        public void Checkout_PromoAndPayment_ConfirmsAndRegistersTheFamilyPass()
        {
            SignIn();
            // Two pieces at 5.00 make a 10 subtotal before the promo.
            AddDemoProduct(quantity: 2);
            OpenBasket().CheckoutCommand.Execute(null);
            var checkout = ViewModelOf<CheckoutPage, CheckoutViewModel>();
            StartTests.WaitFor(() => checkout.PaymentMethods != null && checkout.Preview != null && !checkout.IsBusy);

            // ZZ10000041 is the method whose payment goes through; ZZ10000044 in a later test is
            // declined.
            checkout.PaymentMethodTappedCommand.Execute(checkout.PaymentMethods.Single(m => m.PaymentMethodKey == "ZZ10000041"));
            checkout.PromoCode = "save$2";
            checkout.ApplyPromoCodeCommand.Execute(null);
            // The totals fit an extra 1 in the preview on top of the lines: here 10 − 4 + 1 = 7,
            // and 5 + 1 = 6 in the unknown-promo test.
            StartTests.WaitFor(() => checkout.IsPromoCodeApplied && checkout.Total == 7m);
            // 2.00 off each of the two: the promo line is what the subtotal fell by.
            Assert.Equal(4m, checkout.Preview.PromoCodeTotal);
            checkout.CardVerificationCode = "123";
            // The three-digit code passes; the two-digit "12" is rejected in a later test.
            checkout.PayCommand.Execute(null);
            StartTests.WaitFor(() => checkout.IsConfirmed);

            Assert.Equal((FundingResult.Success, 7m), (checkout.Confirmations.Single().Result, checkout.Confirmations.Single().Total));
            // The paid basket is gone, and the badge with it.
            Assert.Empty(SystemConfiguration.SessionState.Basket.BasketItems);
            Assert.Equal(0, checkout.BasketCount);
            // A successful payment offers the family pass. The offer is paid with the same method,
            // ending on a 75 confirmation.
            Assert.True(checkout.IsFamilyPassOffered);
            checkout.FamilyPassCommand.Execute(null);
            var offer = ViewModelOf<FamilyPassPostSellPage, FamilyPassPostSellViewModel>();
            StartTests.WaitFor(() => offer.PaymentMethods != null);
            offer.PaymentMethodOptionTappedCommand.Execute(offer.PaymentMethods.First(m => m.PaymentMethodKey == "ZZ10000041"));
            // With a security code required, JoinNow is followed by entering the code and
            // DoneCommand. The next test shows that without a code, JoinNow alone reaches the
            // confirmation.
            offer.JoinNowCommand.Execute(null);
            offer.CardVerificationCode = "123";
            offer.DoneCommand.Execute(null);
            Assert.Equal(75m, ViewModelOf<FamilyPassConfirmationPage, FamilyPassConfirmationViewModel>().FamilyPassAmount);
        }

        [Fact]
        public void FamilyPassOffer_WithNoSecurityCodeAsked_RegistersTheCardAtOnce()
        {
            SignIn();
            // EnableCreditCardCVV set to "none" drops the security code step.
            SystemConfiguration.SessionState.EnableCreditCardCVV = "none";
            // The offer page is pushed directly through the navigation service, with no checkout
            // first.
            Ioc.Resolve<Application.Common.Interfaces.INavigationService>().PushAsync(typeof(FamilyPassPostSellViewModel)).Wait();
            var offer = ViewModelOf<FamilyPassPostSellPage, FamilyPassPostSellViewModel>();
            StartTests.WaitFor(() => offer.PaymentMethods != null);

            offer.PaymentMethodOptionTappedCommand.Execute(offer.PaymentMethods.First(m => m.PaymentMethodKey == "ZZ10000041"));
            offer.JoinNowCommand.Execute(null);

            Assert.Equal(75m, ViewModelOf<FamilyPassConfirmationPage, FamilyPassConfirmationViewModel>().FamilyPassAmount);
        }

        [Fact]
        public void Checkout_PaysOnlyWithAMethodAndItsCode_AndReportsADeclinedCard()
        {
            SignIn();
            AddDemoProduct();
            OpenBasket().CheckoutCommand.Execute(null);
            var checkout = ViewModelOf<CheckoutPage, CheckoutViewModel>();
            StartTests.WaitFor(() => checkout.PaymentMethods != null && !checkout.IsBusy);

            // Paying with no method chosen raises SelectPaymentMethodsText, and a two-digit code
            // raises SecurityCodeErrorMessage. A correct-length code on ZZ10000044 is then
            // declined by the demo district.
            checkout.PayCommand.Execute(null);
            checkout.PaymentMethodTappedCommand.Execute(checkout.PaymentMethods.Single(m => m.PaymentMethodKey == "ZZ10000044"));
            StartTests.WaitFor(() => !checkout.IsBusy);
            checkout.CardVerificationCode = "12";
            checkout.PayCommand.Execute(null);
            checkout.CardVerificationCode = "123";
            checkout.PayCommand.Execute(null);
            // The three alerts are checked together, so the order they arrive in does not matter.
            StartTests.WaitFor(() => new[] { "SelectPaymentMethodsText", "SecurityCodeErrorMessage", "TransactionDeclined Demo Mode District" }.All(m => _alerts.Any(a => a.Message == m)));
            Assert.False(checkout.IsConfirmed);
            // Nothing was paid, so the single line stays in the basket.
            Assert.Single(SystemConfiguration.SessionState.Basket.BasketItems);
        }

        [Fact]
        public void Checkout_UnknownPromoCode_ShowsTheServiceErrorAndKeepsThePrice()
        {
            SignIn();
            AddDemoProduct();
            OpenBasket().CheckoutCommand.Execute(null);
            var checkout = ViewModelOf<CheckoutPage, CheckoutViewModel>();
            StartTests.WaitFor(() => checkout.Preview != null && !checkout.IsBusy);

            checkout.PromoCode = "bogus";
            checkout.ApplyPromoCodeCommand.Execute(null);
            // The service's own error text is shown and matched by substring.
            StartTests.WaitFor(() => _alerts.Any(a => a.Message.Contains("not a valid promotion code")));
            Assert.False(checkout.IsPromoCodeApplied);
            // The total stays at 6, the same as with no promo applied.
            Assert.Equal(6m, checkout.Total);
        }

        [Fact]
        public void Basket_LineBeyondItsStock_BlocksCheckout()
        {
            SignIn();
            // "Stock Option 4" holds 2.
            AddDemoProduct("StockOption4", 3);

            // Three pieces of an option that holds two make the basket refuse checkout. The flag
            // is read as soon as the basket has loaded.
            Assert.False(OpenBasket().AllowedCheckout);
        }
    }
}
