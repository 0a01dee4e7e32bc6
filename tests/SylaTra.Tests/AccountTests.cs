/*
 * Drives the signed-in app as the parent would, then checks the results in view models, through
 * the endpoint client and on the title-bar badges. Each test calls SignIn, reaches a page by a
 * menu entry, a route or a button, and acts on it with Tap and Click, which search the page's
 * logical tree. Current prefers a modal page over the shell page. xUnit makes a new instance for
 * each test and calls Dispose after it, which signs out and empties the dummy basket and payments
 * so that each test starts from the same data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Application.Views;
using SylaTra.ViewModel.Models;
using SylaTra.ViewModel.ViewModels;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>Payment methods, payment activity, messages and quick links, run as the parent would.</summary>
    public class AccountTests : IDisposable
    {
        /// <summary>
        /// Token from SignIn; the endpoint client calls in the tests pass it so that they act for
        /// the signed-in demo parent.
        /// </summary>
        private string _token;

        /// <summary>Starts the app and signs in as the demo parent.</summary>
        private void SignIn()
        {
            StartTests.Launch();
            // Result blocks until sign-in ends, so the token is set before any step uses it; a
            // failed sign-in throws here.
            _token = LoginHelper.Instance.Auth("demo", "test12").Result.SecurityToken;
            Shell.Current.GoToAsync("//main/home").Wait();
        }

        public void Dispose()
        {
            LogoutHelper.Instance.Logout(true);
            Service.DummyClientData.StoreBasketList.Clear();
            Service.DummyClientData.Payments.Clear();
        }

        /// <summary>
        /// A modal page sits over the shell, so the top of the modal stack wins; with no modal
        /// page, the shell's current page is used.
        /// </summary>
        private static Page Current => Shell.Current.Navigation.ModalStack.LastOrDefault() ?? Shell.Current.CurrentPage;

        private static TPage Open<TPage>() where TPage : Page
        {
            StartTests.WaitFor(() => Current is TPage);
            return (TPage)Current;
        }

        private static void OpenMenuEntry(string text)
        {
            var shell = (AppShellViewModel)Shell.Current.BindingContext;
            // Entry is a local function so that each poll reads Menus afresh, since the menu may
            // be null or still filling. Groups with null Items are skipped, and the first item
            // with a matching MenuText wins.
            MenuModel Entry() => shell.Menus?.Where(g => g.Items != null).SelectMany(g => g.Items).FirstOrDefault(m => m.MenuText == text);
            StartTests.WaitFor(() => Entry() != null);
            shell.SelectMenuCommand.Execute(Entry());
        }

        /// <summary>
        /// Pre-order walk: the element itself, then each logical child's whole subtree in turn.
        /// Ancestors therefore always come before their descendants, e.g. a page before its
        /// content.
        /// </summary>
        internal static IEnumerable<Element> Descendants(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));

        /// <summary>The badge of that AutomationId on the page's title bar: the title templates' bell and cart.</summary>
        internal static RadBadgeView Badge(Page page, string name) =>
            Descendants(Shell.GetTitleView(page)).OfType<RadBadgeView>().Single(b => b.AutomationId == name);

        /// <summary>Taps the tappable view that shows the item, once the page shows it.</summary>
        private static void Tap(Page page, Func<object, bool> item)
        {
            TapGestureRecognizer tap = null;
            // Picks the first view, in tree order, that has a tap recognizer and whose binding
            // context the item test accepts, so an outer view bound to the same object wins over
            // an inner one. The assignment inside the lambda keeps the recognizer the wait found.
            StartTests.WaitFor(() => (tap = Descendants(page).OfType<View>().SelectMany(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Where(_ => item(v.BindingContext))).FirstOrDefault()) != null);
            tap.Command.Execute(tap.CommandParameter);
        }

        /// <summary>Clicks the button of that text, or of that AutomationId (the templates' glyph buttons).</summary>
        private static void Click(Page page, string text) => Descendants(page).OfType<Button>().First(b => b.Text == text || b.AutomationId == text).SendClicked();

        [Fact]
        public void PaymentMethods_AddEditDelete_UpdateTheList()
        {
            SignIn();
            OpenMenuEntry("WqJySARqbw");
            var manage = Open<ManagePaymentMethodPage>();
            var methods = (ManagePaymentMethodViewModel)manage.BindingContext;
            StartTests.WaitFor(() => methods.PaymentMethods.Count > 1);

            Tap(manage, o => o is AddPaymentMethodPlaceHolder);
            var add = Open<AddPaymentMethodPage>();
            // The states load after the page opens; picking one earlier would make IndexOf give -1
            // and select nothing.
            StartTests.WaitFor(() => add.FindByName<Picker>("StatePicker").Items.Count > 0);
            add.FindByName<Picker>("TypePicker").SelectedItem = PaymentMethodType.MasterCard;
            // Only the last four digits are kept: the list shows "MasterCard *5100", and later
            // steps look the card up by AccountNumber "5100".
            add.FindByName<Entry>("AccountNumber").Text = "5105105105105100";
            add.FindByName<Entry>("NameOnAccount").Text = "Pat Demo";
            // Chosen by its name; the check below expects it stored as Region "AZ.US".
            add.FindByName<Picker>("StatePicker").SelectedIndex = add.FindByName<Picker>("StatePicker").Items.IndexOf("Arizona");
            add.FindByName<Entry>("CardExpirationDate").Text = "01/2032";
            Click(add, "Save");
            StartTests.WaitFor(() => Current == manage && methods.PaymentMethods.Any(m => m.PaymentOptionAccountNumberText == "MasterCard *5100"));

            Tap(manage, o => o is PaymentMethod m && m.AccountNumber == "5100");
            var edit = Open<EditPaymentMethodPage>();
            edit.FindByName<Entry>("NameOnAccount").Text = "Pat Smith";
            Click(edit, "Save");
            StartTests.WaitFor(() => Current == manage);
            // Reads the saved method back through the endpoint client, so the check is on what was
            // stored rather than on the view model. Single needs exactly one method ending in
            // 5100.
            var saved = Ioc.Resolve<IEndpointClient>().GetPaymentMethods(_token, null).Single(m => m.AccountNumber == "5100");
            Assert.Equal(("Pat Smith", "AZ.US", "01/2032"), (saved.NameOnAccount, saved.Region, saved.CardExpirationDate));

            Tap(manage, o => o is PaymentMethod m && m.AccountNumber == "5100");
            Click(Open<EditPaymentMethodPage>(), "Delete");
            StartTests.WaitFor(() => Current == manage && methods.PaymentMethods.Count > 1 && methods.PaymentMethods.All(m => m.AccountNumber != "5100"));
        }

        [Fact]
        public void PaymentActivity_FilterByStudentAndOpenAPayment_ShowsTheirHistoryAndTheDetail()
        {
            SignIn();
            // A store purchase, for no student, comes first and the filter passes over it.
            var client = Ioc.Resolve<IEndpointClient>();
            client.AddBasketStoreItem(_token, SystemConfiguration.SessionState.Basket.BasketKey,
                new Service.Models.StoreBasketItemAdd { ProductKey = "ZZ20000001", ClientKey = "1234567", StockOptionID = "StockOption1", UnitPrice = "5", Quantity = 1 });
            // Paying the basket gives one cart confirmation, whose OrderId must head the payment
            // history before any filter is applied.
            var order = client.ProcessBasket(_token, SystemConfiguration.SessionState.Basket.BasketKey, "ZZ10000041", "123", null).CartConfirmation.Single().OrderId;
            OpenMenuEntry("W0ZiESr2eB");
            var page = Open<PaymentActivityPage>();
            var activity = (PaymentActivityViewModel)page.BindingContext;
            // More than two students are needed because the third one, at index 2, is the one
            // filtered on.
            StartTests.WaitFor(() => activity.StudentsList?.Count > 2);
            Assert.Equal(order, activity.PaymentHistory[0].OrderID);
            var student = activity.StudentsList[2];

            // Taps the view bound to the view model itself; the next Tap then waits until a view
            // bound to the chosen student shows, and taps it.
            Tap(page, o => o == activity);
            Tap(page, o => o is Student s && s.StudentSID == student.StudentSID);

            Assert.Equal(student.FirstName, activity.SelectedStudentText);
            Assert.NotEmpty(activity.PaymentHistory);
            // Each payment left must have exactly one funding detail naming that student; Single
            // throws on none or several.
            Assert.All(activity.PaymentHistory, p => Assert.Equal(student.FirstName, p.FundingDetails.Values.Single().StudentName));

            var payment = activity.PaymentHistory[0];
            Tap(page, o => o == payment);
            var detail = Open<PaymentDetailPage>();
            Assert.Same(payment, ((PaymentDetailViewModel)detail.BindingContext).Payment);

            Click(detail, "NavigateBack");
            StartTests.WaitFor(() => Current == page);
        }

        [Fact]
        public void Messages_OpenAndDeleteAMessage_UpdatesTheUnreadBadge()
        {
            SignIn();
            var home = (BaseFormsViewModel)Open<HomePage>().BindingContext;
            home.MessageCommand.Execute(null);
            var page = Open<MessagesPage>();
            var messages = (MessagesViewModel)page.BindingContext;
            // The badge shows the unread count once the messages are loaded.
            StartTests.WaitFor(() => messages.Messages.Any(m => m.IsDismissable) && home.UnreadMessagesCount > 0
                && home.UnreadMessagesCount == SystemConfiguration.UnreadMessagesCount);
            // A dismissable unread message is chosen so that deleting it lowers the unread count
            // by one on both view models, e.g. from 3 to 2.
            var message = messages.Messages.First(m => m.IsDismissable && !m.HasRead);
            int unread = home.UnreadMessagesCount;

            Tap(page, o => o is Message m && m.MessageKey == message.MessageKey);
            Click(Open<MessageDetailPage>(), "Delete");

            StartTests.WaitFor(() => Current == page && messages.Messages.All(m => m.MessageKey != message.MessageKey));
            Assert.Equal(unread - 1, home.UnreadMessagesCount);
            Assert.Equal(unread - 1, messages.UnreadMessagesCount);
        }

        [Fact]
        public void MessageDetail_OpenedFromHomesBellAndLeftByItsBack_HomeShowsOneUnreadFewer()
        {
            SignIn();
            var home = Open<HomePage>();
            ((Button)Badge(home, "MessagesButton").Content).SendClicked();
            var page = Open<MessagesPage>();
            var messages = (MessagesViewModel)page.BindingContext;
            // The badge shows the global unread count as text, so this also waits for the title
            // bar to catch up.
            StartTests.WaitFor(() => messages.Messages.Any(m => !m.HasRead) && Badge(home, "MessagesButton").BadgeText == SystemConfiguration.UnreadMessagesCount.ToString());
            int unread = SystemConfiguration.UnreadMessagesCount;
            var key = messages.Messages.First(m => !m.HasRead).MessageKey;

            Tap(page, o => o is Message m && m.MessageKey == key);
            Click(Open<MessageDetailPage>(), "NavigateBack");
            StartTests.WaitFor(() => Current == page);
            // Opening an unread message counts it as read, so back on the list the badge is one
            // lower, e.g. "4" becomes "3".
            Assert.Equal((unread - 1).ToString(), Badge(home, "MessagesButton").BadgeText);
            Tap(page, o => o is Message m && m.MessageKey == key);
            var detail = (MessageDetailViewModel)Open<MessageDetailPage>().BindingContext;

            // The message is read now, so opening it again must not lower the count further; the
            // detail's MessageCount therefore equals the global count.
            Assert.Equal(SystemConfiguration.UnreadMessagesCount, detail.MessageCount);
        }

        [Fact]
        public void QuickLinks_TapAWebLink_OpensTheBrowser_AndARefreshShowsTheServicesLinks()
        {
            SignIn();
            var shell = (AppShellViewModel)Shell.Current.BindingContext;
            StartTests.WaitFor(() => shell.IsQuickLinkEnabled);
            Shell.Current.GoToAsync("//main/quicklinks").Wait();
            var page = Open<QuickLinksPage>();

            Tap(page, o => o is QuickLinkItems q && q.Link.Text == "2021 Yearbooks");

            // The tap opens the link through the launcher, and the device log's last entry records
            // that call.
            StartTests.WaitFor(() => DeviceLog.Entries.LastOrDefault() == "Launcher open https://www.google.com/");

            // This edits dummy data shared by every test, so the finally block restores the text
            // even if the wait fails.
            var link = Service.DummyClientData.QuickLinksHomeItems[0].CardList[0].Link;
            try
            {
                link.Text = "2022 Yearbooks";
                ((QuickLinksViewModel)page.BindingContext).RefreshCommand.Execute(null);
                StartTests.WaitFor(() => Descendants(page).OfType<Label>().Any(l => l.Text == "2022 Yearbooks"));
            }
            finally
            {
                link.Text = "2021 Yearbooks";
            }
        }
    }
}
