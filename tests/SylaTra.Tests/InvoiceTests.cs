/*
 * Drives the invoice screens end to end through their view models against the demo data. It covers
 * paying picked invoices, each with its own payment option, adding invoices to the basket and
 * repricing a line, and changing, failing to save and stopping scheduled payment plans. Each test
 * opens pages by running the commands the app binds, then polls with StartTests.WaitFor until the
 * shell shows the expected page or a loaded value appears, because navigation and loading finish
 * after Execute returns. The constructor resets the shared demo data, launches the app and signs
 * in before every test, and Dispose drops the alert handler and resets the data again, so no test
 * sees the invoices, plans or basket lines another one changed. Alerts are caught by subscribing
 * to the page alert message and answered at once so the flow that raised them can go on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Views;
using SylaTra.Service;
using SylaTra.ViewModel;
using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>Paying invoices, and the scheduled payments and payment plans, signed in as demo.</summary>
    public class InvoiceTests : IDisposable
    {
        public InvoiceTests()
        {
            // Cleared before Launch so the launched app starts from rebuilt demo invoices rather
            // than those an earlier test paid, stopped or put in the basket.
            FreshDemoData();
            StartTests.Launch();
            // Wait() blocks because a constructor cannot await; every test assumes the signed-in
            // session already exists when it opens its first screen.
            LoginHelper.Instance.Auth("demo", "test12").Wait();
        }

        public void Dispose()
        {
            // Handlers that tests add are keyed to this instance as subscriber; removing them
            // keeps them from catching and answering alerts raised in later tests.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            FreshDemoData();
        }

        /// <summary>The demo invoices, subscriptions and invoice basket lines are shared by all tests; the next start builds them again.</summary>
        static void FreshDemoData()
        {
            DummyClientData.Invoices = null;
            DummyClientData.AutopaySubscriptions = null;
            DummyClientData.PaymentPlans = null;
            // The basket list is emptied in place, while the three other sets are set to null.
            DummyClientData.InvoiceBasketList.Clear();
        }

        /// <summary>Runs a command that opens a page and returns the view model of that page.</summary>
        static TViewModel Open<TPage, TViewModel>(ICommand command, object parameter = null) where TPage : Page
        {
            // Execute can return before the shell has navigated, so the view model is read from
            // BindingContext only once the page is current; the cast throws if that page binds
            // another type.
            command.Execute(parameter);
            StartTests.WaitFor(() => Shell.Current.CurrentPage is TPage);
            return (TViewModel)Shell.Current.CurrentPage.BindingContext;
        }

        static PayInvoicesViewModel OpenPayInvoices()
        {
            // A fresh InvoicesViewModel only supplies the command; the view model returned is the
            // one bound to the pushed page.
            var payInvoices = Open<PayInvoicesPage, PayInvoicesViewModel>(new InvoicesViewModel().PayInvoicesCommand);
            // Waits for both loads: the test data has four outstanding invoices here, and
            // PaymentMethods stays null until the methods arrive, so picking one earlier would
            // fail.
            StartTests.WaitFor(() => payInvoices.Invoices.Count == 4 && payInvoices.PaymentMethods != null);
            return payInvoices;
        }

        static InvoicesPaymentOptionsViewModel OpenOptions(ICommand command, object parameter)
        {
            var options = Open<InvoicesPaymentOptionsPage, InvoicesPaymentOptionsViewModel>(command, parameter);
            // Returns only once PaymentOptions is set, so callers can run PaymentOptionCommand
            // straight away.
            StartTests.WaitFor(() => options.PaymentOptions != null);
            return options;
        }

        [Fact]
        public void PayInvoices_PaysThePickedInvoicesAsTheirOptionsSay()
        {
            var payInvoices = OpenPayInvoices();
            // Registered after the page has loaded, so the recorded Calls start from the payment
            // itself; Register returns the client now in use.
            var client = StartTests.RecordingClient.Register<StartTests.RecordingClient>();
            var alerts = new List<string>();
            // Every alert message is kept for the checks below and answered with true so the flow
            // that raised it continues.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => { alerts.Add(alert.Message); alert.SetResult(true); });
            var installments = payInvoices.Invoices.Single(i => i.InvoiceID == "INV-1003");
            var autopay = payInvoices.Invoices.Single(i => i.InvoiceID == "INV-2001");

            // A tap picks INV-1003 with its default option, which the totals below show to be its
            // first installment.
            payInvoices.InvoiceTappedCommand.Execute(installments);
            // INV-2001 goes through its options page instead, where autopay is chosen; the next
            // line waits for the return to the list with the invoice selected.
            OpenOptions(autopay.OnInvoiceSelectedCommand, autopay).PaymentOptionCommand.Execute("AutopaySubscribed");
            StartTests.WaitFor(() => Shell.Current.CurrentPage is PayInvoicesPage && autopay.IsSelected);
            payInvoices.SelectedPaymentMethod = payInvoices.PaymentMethods.First();
            // ProgramFee stays null until a payment method is chosen; waiting here keeps the fee
            // checks below from reading null.
            StartTests.WaitFor(() => payInvoices.ProgramFee != null);
            // The card needs its security code, as at checkout: an incomplete one pays nothing.
            payInvoices.CardVerificationCode = "12";
            payInvoices.PayCommand.Execute(null);
            StartTests.WaitFor(() => alerts.Contains("SecurityCodeErrorMessage"));
            payInvoices.CardVerificationCode = "123";
            payInvoices.PayCommand.Execute(null);
            StartTests.WaitFor(() => payInvoices.ConfirmationItems != null);
            // Single also proves the two-digit attempt never reached the service; the security
            // code travels as the fourth argument of the one InvoicesPayment call.
            Assert.Equal("123", client.Calls.Single(c => c.Name == nameof(IEndpointClient.InvoicesPayment)).Args[3]);

            // The first installment of INV-1003 (5.00) and INV-2001 in full (15.00), each district
            // with its fee of 2.00: the fees and total shown are those charged.
            Assert.Equal(20.00m, payInvoices.Total);
            // Traced: 5.00 + 15.00 = 20.00, two district fees of 2.00 give 4.00, and 20.00 + 4.00
            // = 24.00 charged.
            Assert.Equal((4.00m, 24.00m), (payInvoices.ProgramFee.ServiceFee, payInvoices.ProgramFee.Total));
            Assert.True(autopay.AutoPaySubscriptionSelected);
            // Each confirmation line carries its invoice plus its own district fee: 5.00 + 2.00 =
            // 7.00 and 15.00 + 2.00 = 17.00, in the order the invoices were picked.
            Assert.Equal(new[] { 7.00m, 17.00m }, payInvoices.ConfirmationItems.Select(c => c.Total));
            Assert.All(payInvoices.ConfirmationItems, c => Assert.Equal(FundingResult.Success, c.Result));
            Assert.Equal(new[] { "INV-1003", "INV-2001" }, payInvoices.ConfirmationItems.Select(c => c.InvoiceIDs));
        }

        [Fact]
        public void AddToBasket_ThenEditingTheBasketLine_OpensThatInvoiceAndRepricesIt()
        {
            var payInvoices = OpenPayInvoices();
            // Both taps select invoices together, so adding to the basket makes one line per
            // invoice.
            payInvoices.InvoiceTappedCommand.Execute(payInvoices.Invoices.Single(i => i.InvoiceID == "INV-1002"));
            payInvoices.InvoiceTappedCommand.Execute(payInvoices.Invoices.Single(i => i.InvoiceID == "INV-1003"));
            payInvoices.AddToBasketCommand.Execute(null);
            StartTests.WaitFor(() => payInvoices.BasketCount > 0);
            // For invoice lines, BasketItemName holds the invoice ID.
            var line = SystemConfiguration.SessionState.Basket.BasketItems.OfType<InvoiceBasketItem>().Single(b => b.BasketItemName == "INV-1003");

            Assert.Equal(2, SystemConfiguration.SessionState.Basket.BasketItems.OfType<InvoiceBasketItem>().Count());
            // BasketCount counts every basket item, not only invoice lines.
            Assert.Equal(SystemConfiguration.SessionState.Basket.BasketItems.Count, payInvoices.BasketCount);
            // 5.00 is the first installment of INV-1003, the same default the payment test
            // charges.
            Assert.Equal(5.00m, line.Price);

            // The basket opened the first outstanding invoice (INV-1001) for any invoice line.
            var options = OpenOptions(Ioc.Resolve<BasketViewModel>().EditInvoiceCommand, line);
            // The options page must show the invoice of the line passed in.
            Assert.Equal("INV-1003", options.Invoice.InvoiceID);

            options.PaymentOptionCommand.Execute("PayInFull");
            StartTests.WaitFor(() => Shell.Current.CurrentPage is PayInvoicesPage);
            // Paying in full raises that line from 5.00 to 10.00, and Single proves no second
            // INV-1003 line was added.
            Assert.Equal(10.00m, SystemConfiguration.SessionState.Basket.BasketItems.OfType<InvoiceBasketItem>().Single(b => b.BasketItemName == "INV-1003").Price);
        }

        /// <summary>Passes every call on, but fails the update of a payment plan as a service that cannot be reached.</summary>
        public class FailingPlanClient : StartTests.RecordingClient
        {
            /// <summary>
            /// Only UpdatePaymentPlan throws; every other call goes through RecordingClient, so
            /// pages still load their data.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) =>
                targetMethod.Name == nameof(IEndpointClient.UpdatePaymentPlan) ? throw new CommunicationFailureException() : base.Invoke(targetMethod, args);
        }

        [Fact]
        public void ScheduledPayments_AFailedSaveOfAPlan_SaysSoAndStaysOnThePlan()
        {
            var alerts = new List<string>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => { alerts.Add(alert.Message); alert.SetResult(true); });
            var scheduled = Open<ScheduledPaymentsPage, ScheduledPaymentsViewModel>(new InvoicesViewModel().ScheduledPaymentsCommand);
            StartTests.WaitFor(() => scheduled.PaymentPlans?.Count == 2);
            var edit = Open<EditInvoicePaymentPlanPage, EditInvoicePaymentPlanViewModel>(scheduled.PaymentPlanTappedCommand, scheduled.PaymentPlans.Single(p => !p.HasAutopaySubscription));
            StartTests.WaitFor(() => edit.PaymentMethods != null);
            // Swapped in after the edit page has its payment methods, so loading works and only
            // the save meets the failure.
            StartTests.RecordingClient.Register<FailingPlanClient>();

            edit.SelectedPaymentMethod = edit.PaymentMethods.Single(m => m.AccountNumber == "6789");
            edit.SaveCommand.Execute(null);

            // The edit page is still current after the alert, so the failed save did not navigate
            // back to the list.
            StartTests.WaitFor(() => alerts.Contains("ERROR_UNKNOWN"));
            Assert.IsType<EditInvoicePaymentPlanPage>(Shell.Current.CurrentPage);
        }

        /// <summary>An autopay subscription, or the installment plan of INV-1002.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ScheduledPayments_ChangesTheMethodOfAPlanAndStopsIt(bool autopay)
        {
            // Every alert is accepted, including any confirmation that saving or stopping asks
            // for.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alert.SetResult(true));
            var scheduled = Open<ScheduledPaymentsPage, ScheduledPaymentsViewModel>(new InvoicesViewModel().ScheduledPaymentsCommand);
            StartTests.WaitFor(() => scheduled.PaymentPlans?.Count == 2);
            // A local function because the plan is opened twice, each time picked from the current
            // list by its autopay flag.
            EditInvoicePaymentPlanViewModel OpenPlan() =>
                Open<EditInvoicePaymentPlanPage, EditInvoicePaymentPlanViewModel>(scheduled.PaymentPlanTappedCommand, scheduled.PaymentPlans.Single(p => p.HasAutopaySubscription == autopay));

            var edit = OpenPlan();
            StartTests.WaitFor(() => edit.PaymentMethods != null);
            // The card ending 6789 is chosen so the list's short description can be checked for
            // *6789 after saving.
            edit.SelectedPaymentMethod = edit.PaymentMethods.Single(m => m.AccountNumber == "6789");
            edit.SaveCommand.Execute(null);
            // Waits on both the return to the list and the changed description, since the list can
            // refresh after navigation ends.
            StartTests.WaitFor(() => Shell.Current.CurrentPage is ScheduledPaymentsPage
                && scheduled.PaymentPlans.Single(p => p.HasAutopaySubscription == autopay).PaymentMethodShortDesc.EndsWith("*6789"));

            OpenPlan().StopCommand.Execute(null);
            // Stopping leaves one of the two plans.
            StartTests.WaitFor(() => Shell.Current.CurrentPage is ScheduledPaymentsPage && scheduled.PaymentPlans.Count == 1);

            // The plan left is of the other kind, so the stop removed the plan that was opened and
            // not just any plan.
            Assert.NotEqual(autopay, scheduled.PaymentPlans.Single().HasAutopaySubscription);
        }
    }
}
