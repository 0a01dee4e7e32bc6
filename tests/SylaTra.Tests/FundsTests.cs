/*
 * Runs the funds screens end to end inside the launched app, on DummyEndpoint data, signed in as
 * the demo parent. SignInToFunds puts the session into the state the flyout's refresh would leave
 * and publishes UpdateTabsMessage so the Funds tab appears, then navigates there. The other
 * helpers build on it to open Add Funds and pick amounts. Tests drive view-model commands, wait on
 * observable state with StartTests.WaitFor, and answer alerts through MessagingCenter. They read
 * results back from the endpoint client or from a recording client registered in the container.
 * Shared DummyClientData values that a test changes are put back in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Firebase.Messaging;
using SylaTra.Android;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Views;
using SylaTra.Service.Models;
using SylaTra.ViewModel.ViewModels;
using TinyMessenger;
using Xamarin.Forms;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>Adding funds, meal-money auto pay, balance transfer and refund, and the low-balance notification.</summary>
    public class FundsTests
    {
        /// <summary>Signs the demo parent in and opens the funds tab.</summary>
        static AddFundsMainViewModel SignInToFunds()
        {
            StartTests.Launch();
            var session = SystemConfiguration.SessionState;
            // Wait blocks until sign-in has completed, so the session's token and students are in
            // place before the next lines read them.
            LoginHelper.Instance.Auth("demo", "test12").Wait();
            // What the flyout's refresh leaves in the session for these screens.
            session.AssociatedDistricts = Ioc.Resolve<IEndpointClient>().GetAssociatedDistricts(session.SecurityContext.SessionToken);
            session.DisplayMeals = true;
            // The message lets the tabs be rebuilt from the session just changed, and the wait
            // below holds until the Funds tab actually shows.
            Ioc.Resolve<ITinyMessengerHub>().Publish(new UpdateTabsMessage(session));
            StartTests.WaitFor(() => Shell.Current.Items.SelectMany(i => i.Items).Single(s => s.Title == "Funds").IsVisible);
            // Shell navigation runs on the main thread and is awaited. The next wait then holds
            // until the funds page is really current.
            Device.InvokeOnMainThreadAsync(() => Shell.Current.GoToAsync("//main/funds")).Wait();
            StartTests.WaitFor(() => Shell.Current.CurrentPage is AddFundsMainPage);
            return (AddFundsMainViewModel)Shell.Current.CurrentPage.BindingContext;
        }

        /// <summary>
        /// Polls until the Shell's current page is a T and then returns it, so the cast cannot fail
        /// once the wait has ended.
        /// </summary>
        static T WaitForPage<T>() where T : Page
        {
            StartTests.WaitFor(() => Shell.Current.CurrentPage is T);
            return (T)Shell.Current.CurrentPage;
        }

        static AddFundsViewModel OpenAddFunds()
        {
            SignInToFunds().AddMoneyCommand.Execute(null);
            var vm = (AddFundsViewModel)WaitForPage<AddFundsPage>().BindingContext;
            // Payment methods load after the page shows, and tests that tap one need this list in
            // place.
            StartTests.WaitFor(() => vm.PaymentMethods != null);
            return vm;
        }

        /// <summary>
        /// Selects the student with the given key, then taps the amount entry equal to amount.
        /// Single throws if the student or the amount is not offered exactly once. Tapping the same
        /// amount again clears it, as the amount-rules test shows.
        /// </summary>
        static void Choose(AddFundsViewModel vm, string studentKey, decimal amount)
        {
            vm.StudentTappedCommand.Execute(vm.FundingModels.Single(f => f.StudentKey == studentKey));
            vm.AmountTappedCommand.Execute(vm.FundStudent.FundingAmountList.Single(a => a.Amount == amount));
        }

        [Fact]
        public void AddFunds_PayForTwoStudents_ShowsTheFundingConfirmation()
        {
            var vm = OpenAddFunds();
            // The recording client's Calls are read at the end to check the arguments FundStudents
            // was given.
            var client = StartTests.RecordingClient.Register<StartTests.RecordingClient>();
            var alerts = new List<string>();
            // Every alert's message is recorded and answered with accept, so no message box waits
            // for a tap.
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments>(this, Page.AlertSignalName, (page, args) => { alerts.Add(args.Message); args.SetResult(true); });

            Choose(vm, "10000", 25);
            Choose(vm, "10001", 50);
            vm.PaymentMethodTappedCommand.Execute(vm.PaymentMethods.First());
            // The pay step waits until the chosen method's fee has been loaded.
            StartTests.WaitFor(() => vm.ProgramFee != null);
            // The card needs its security code, as at checkout: an incomplete one pays nothing.
            vm.CardVerificationCode = "12";
            vm.PayCommand.Execute(null);
            StartTests.WaitFor(() => alerts.Contains("SecurityCodeErrorMessage"));
            // Removed once the expected message has been seen, so this subscription does not
            // outlast the security-code check.
            MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments>(this, Page.AlertSignalName);
            vm.CardVerificationCode = "123";
            vm.PayCommand.Execute(null);

            StartTests.WaitFor(() => vm.FundingConfirmation != null);
            // Args[3] is the fourth FundStudents argument, the security code, which the direct
            // FundStudents call in the low-balance test also passes in that position.
            Assert.Equal("123", client.Calls.Single(c => c.Name == nameof(IEndpointClient.FundStudents)).Args[3]);
            var item = vm.FundingConfirmation.Items.Single();
            Assert.Equal(FundingResult.Success, item.Result);
            Assert.Equal("Timmy, Shelly", item.StudentNames);
            // 25 plus 50 is 75. The 77 total includes 2 more, which the history below puts on
            // Timmy's line as 27.
            Assert.Equal(77m, item.Total);
            Assert.Empty(vm.SelectedFundingModels);
            // The session's students carry the amounts just funded, which a low-balance notification prefills.
            Assert.Equal(50m, SystemConfiguration.SessionState.Students.Single(s => s.StudentSID == "10001").LastFundedAmount);
            // The payment activity lists it before the seeded payments, per student, the fee with the first.
            var history = Ioc.Resolve<IEndpointClient>().GetPaymentHistory(SystemConfiguration.SessionState.SecurityContext.SessionToken).Take(2).ToList();
            Assert.Equal(new[] { ("Timmy", 27m), ("Shelly", 50m) }, history.Select(p => (p.FundingDetails.Values.Single().StudentName, p.Total)));
            // Both history entries carry the confirmation's order ID and today's date.
            Assert.All(history, p => Assert.Equal((item.OrderID, DateTime.Today), (p.OrderID, p.PaymentDate.Date)));
        }

        [Fact]
        public void AddFunds_OtherAmountOverTheMaximum_IsKeptAtItWithTheDistrictsMessage()
        {
            var vm = OpenAddFunds();
            var alerts = new List<string>();
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments>(this, Page.AlertSignalName, (page, args) => { alerts.Add(args.Message); args.SetResult(true); });

            vm.StudentTappedCommand.Execute(vm.FundingModels.Single(f => f.StudentKey == "10000"));
            // The other-amount entry opens an input modal instead of setting a fixed value.
            vm.AmountTappedCommand.Execute(vm.FundStudent.FundingAmountList.Single(a => a.IsOtherAmount));
            StartTests.WaitFor(() => Shell.Current.Navigation.ModalStack.LastOrDefault()?.BindingContext is InputModalViewModel);
            var modal = (InputModalViewModel)Shell.Current.Navigation.ModalStack.Last().BindingContext;
            // 150 is over the district's maximum of 100. The alert reads OtherAmountValidationText
            // 100, and the amount is kept at 100.
            modal.Amount = 150;
            modal.SaveCommand.Execute(null);

            StartTests.WaitFor(() => alerts.Contains("OtherAmountValidationText 100"));
            MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments>(this, Page.AlertSignalName);
            Assert.Equal(100m, vm.FundStudent.FundAmount);
        }

        [Fact]
        public void AddFunds_AddToCart_UpdatesTheCartBadge()
        {
            var vm = OpenAddFunds();

            Choose(vm, "10005", 20);
            vm.AddToCartCommand.Execute(null);

            StartTests.WaitFor(() => vm.BasketCount > 0);
            // The badge count equals the number of basket items in the session, and the basket
            // holds the line for student 10005 at 20.
            Assert.Equal(SystemConfiguration.SessionState.Basket.BasketItems.Count, vm.BasketCount);
            Assert.Contains(SystemConfiguration.SessionState.Basket.BasketItems, i => i.Student?.StudentSID == "10005" && i.Price == 20);
        }

        [Fact]
        public void AddFunds_AmountRules_TapAgainClearsAndPayWithoutMethodOpensTheOptions()
        {
            var vm = OpenAddFunds();

            Choose(vm, "10000", 25);
            // Tapping the same 25 a second time deselects it and leaves nothing chosen.
            Choose(vm, "10000", 25);
            Assert.Empty(vm.SelectedFundingModels);

            Choose(vm, "10000", 50);
            Assert.Equal(50m, vm.SubTotal);
            // With no payment method chosen, Pay opens the drawer at its first step instead of
            // paying, so no confirmation appears.
            vm.PayCommand.Execute(null);

            Assert.True(vm.DrawerOpen);
            Assert.Equal(0, vm.DrawerStep);
            Assert.Null(vm.FundingConfirmation);
        }

        [Fact]
        public void AutoPaySettings_Save_UpdatesTheDistrictsSettings()
        {
            SignInToFunds().AutoPayCommand.Execute(null);
            var page = WaitForPage<MealMoneyAutoPaySettingsPage>();
            var vm = (MealMoneyAutoPaySettingsViewModel)page.BindingContext;
            StartTests.WaitFor(() => vm.Settings != null);

            vm.LowThresholdCommand.Execute(null);
            // The amount is typed into the page's Entry, so the binding carries the 7 rather than
            // a direct view-model set.
            page.FindByName<Entry>("LowBalanceAmount").Text = "7";
            vm.CloseDrawerCommand.Execute(null);
            vm.Settings.StudentSettings.Single(s => s.StudentSID == "10000").PaymentAmount = 30;
            vm.SaveCommand.Execute(null);

            var client = Ioc.Resolve<IEndpointClient>();
            // Saving is asynchronous, so the test polls the service until the 7 is stored before
            // it reads the student's amount.
            StartTests.WaitFor(() => client.GetAutopaySettings(vm.SelectedDistrict.DistrictKey, SystemConfiguration.SessionState.SecurityContext.SessionToken).ScheduleLowBalanceAmt == 7);
            var saved = client.GetAutopaySettings(vm.SelectedDistrict.DistrictKey, SystemConfiguration.SessionState.SecurityContext.SessionToken);
            Assert.Equal(30m, saved.StudentSettings.Single(s => s.StudentSID == "10000").PaymentAmount);
        }

        [Fact]
        public void AutoPaySettings_OpenAndChangeDistrict_LoadsEachOnceAndEndsNotBusy()
        {
            var funds = SignInToFunds();
            // Registered before the settings page opens, so both loads are counted, the one on
            // opening and the one on the district change, giving 2 calls.
            var client = StartTests.RecordingClient.Register<StartTests.RecordingClient>();
            funds.AutoPayCommand.Execute(null);
            var page = WaitForPage<MealMoneyAutoPaySettingsPage>();
            var vm = (MealMoneyAutoPaySettingsViewModel)page.BindingContext;
            // Waiting for IsBusy to clear as well lets the first load finish before the district
            // changes.
            StartTests.WaitFor(() => vm.Settings != null && !vm.IsBusy);

            var picker = page.FindByName<Picker>("District");
            // Setting SelectedItem on the Picker goes through its binding, as a user's choice
            // would.
            picker.SelectedItem = picker.ItemsSource.Cast<District>().Single(d => d.DistrictKey == "1234568");

            StartTests.WaitFor(() => vm.Settings.ClientKey == "1234568" && !vm.IsBusy);
            Assert.Equal(2, client.Calls.Count(c => c.Name == nameof(IEndpointClient.GetAutopaySettings)));
        }

        [Fact]
        public void AutoPaySettings_MethodChosenInTheDrawer_IsSavedOnTheBillingAccount()
        {
            SignInToFunds().AutoPayCommand.Execute(null);
            var vm = (MealMoneyAutoPaySettingsViewModel)WaitForPage<MealMoneyAutoPaySettingsPage>().BindingContext;
            StartTests.WaitFor(() => vm.Settings != null && !vm.IsBusy);
            Assert.Equal("Visa *1111", vm.Settings.BillingAcctDesc);

            vm.PaymentMethodsCommand.Execute(null);
            // The drawer closes once the method is applied. The new description shows both on the
            // settings and on the stored subscription.
            vm.PaymentMethodTappedCommand.Execute(vm.PaymentMethods.Single(m => m.PaymentMethodKey == "ZZ10000043"));

            StartTests.WaitFor(() => !vm.DrawerOpen);
            Assert.Equal("mastercard  *4444", vm.Settings.BillingAcctDesc);
            var token = SystemConfiguration.SessionState.SecurityContext.SessionToken;
            Assert.Equal("mastercard  *4444", Ioc.Resolve<IEndpointClient>().GetAutopaySubscriptionByKey(vm.Settings.BillingAcctKey, vm.Settings.ClientKey, token).PaymentMethodShortDesc);
        }

        [Fact]
        public void TransferBalance_BetweenTwoStudents_OpensTheCompletePage()
        {
            SignInToFunds().TransferMoneyCommand.Execute(null);
            var vm = (TransferStudentBalanceViewModel)WaitForPage<TransferStudentBalancePage>().BindingContext;
            // With nothing picked no call is started.
            var started = false;
            // Any IsBusy change counts as a started call, and with nothing picked TransferCommand
            // must leave IsBusy untouched.
            vm.PropertyChanged += (sender, e) => started |= e.PropertyName == nameof(vm.IsBusy);
            vm.TransferCommand.Execute(null);
            Assert.False(started);

            vm.FromStudent = vm.Students.Single(s => s.StudentSID == "10001");
            // With 10001 picked as the source, only 10000 is offered as the destination.
            Assert.Equal(new[] { "10000" }, vm.ToStudents.Select(s => s.StudentSID));
            vm.ToStudent = vm.ToStudents.Single();
            vm.Amount = 3;
            vm.TransferCommand.Execute(null);

            var complete = WaitForPage<TransferStudentBalanceCompletePage>();
            // The complete page shows the district's message for transfers.
            Assert.Equal("Your request will be processed in 1-2 weeks.", ((TransferStudentBalanceCompleteViewModel)complete.BindingContext).DistrictMessage);
        }

        [Fact]
        public void RefundBalance_FromTheMenuParameter_OpensTheCompletePage()
        {
            SignInToFunds();
            // Pushed with parameters, as a menu entry would push it, and the students offered are
            // then only those of client key 1234568.
            Ioc.Resolve<INavigationService>().PushAsync(typeof(RefundStudentBalanceViewModel), new RefundStudentBalanceViewModelParameters { ClientKeys = new List<string> { "1234568" } }).Wait();
            var vm = (RefundStudentBalanceViewModel)WaitForPage<RefundStudentBalancePage>().BindingContext;

            Assert.All(vm.Students, s => Assert.Equal("1234568", s.ClientKey));
            var started = false;
            vm.PropertyChanged += (sender, e) => started |= e.PropertyName == nameof(vm.IsBusy);
            vm.RefundCommand.Execute(null);
            // As with transfers, Refund with no student chosen does not start a call.
            Assert.False(started);
            vm.Student = vm.Students.Single(s => s.StudentSID == "10005");
            vm.Amount = 4;
            vm.RefundCommand.Execute(null);

            // Refunds end on the same complete page as transfers.
            WaitForPage<TransferStudentBalanceCompletePage>();
        }

        /// <summary>Passes every call on, but answers balance transfer requests as refused.</summary>
        public class RefusingClient : StartTests.RecordingClient
        {
            /// <summary>
            /// Only RequestStudentBalanceTransfer is answered with a refusal result. Every other
            /// call is passed to the base class.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                if (targetMethod.Name == nameof(IEndpointClient.RequestStudentBalanceTransfer))
                    return new StudentBalanceTransferResponse { Result = Service.Enums.StudentBalanceTransferResult.transferamountmustnotexceedbalanceamount };
                return base.Invoke(targetMethod, args);
            }
        }

        [Fact]
        public void TransferBalance_Refused_ShowsTheResultAndStays()
        {
            SignInToFunds().TransferMoneyCommand.Execute(null);
            var vm = (TransferStudentBalanceViewModel)WaitForPage<TransferStudentBalancePage>().BindingContext;
            // Registered before Transfer is tapped, so the transfer request gets the refusal
            // result.
            StartTests.RecordingClient.Register<RefusingClient>();
            string alert = null;
            // Only the refusal's message is recorded and answered. Other alerts pass through
            // untouched.
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments>(this, Page.AlertSignalName, (page, args) =>
            {
                // Answered, so the app's alert does not stay open after the test.
                if (args.Message == "transferamountmustnotexceedbalanceamount")
                {
                    alert = args.Message;
                    args.SetResult(true);
                }
            });

            vm.FromStudent = vm.Students.Single(s => s.StudentSID == "10001");
            vm.ToStudent = vm.ToStudents.Single();
            vm.Amount = 50;
            vm.TransferCommand.Execute(null);

            StartTests.WaitFor(() => alert != null);
            MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments>(this, Page.AlertSignalName);
            Assert.Equal("transferamountmustnotexceedbalanceamount", alert);
            // After the refusal the transfer page stays current.
            Assert.IsType<TransferStudentBalancePage>(Shell.Current.CurrentPage);
        }

        [Fact]
        public void LowBalanceNotificationTapped_OpensAddFundsForThatStudent()
        {
            SignInToFunds();
            var client = Ioc.Resolve<IEndpointClient>();
            var token = SystemConfiguration.SessionState.SecurityContext.SessionToken;
            try
            {
                // Shelly was last funded with 25; home's refresh reloads the students.
                client.FundStudents(new[] { new FundingModel(SystemConfiguration.SessionState.Students.Single(s => s.StudentSID == "10001")) { FundAmount = 25 } }, "ZZ10000041", token, "123");
                // Reloading puts the new LastFundedAmount into the session's students, which the
                // notification's prefill reads.
                SystemConfiguration.SessionState.Students = client.GetStudents(token);

                // The messaging service receives a LowBalance message for student 10001. The
                // resulting notification's content intent is then sent, as a tap would send it.
                new SelrozoFirebaseMessagingService().OnMessageReceived(new RemoteMessage("test",
                    new Dictionary<string, string> { { "msg", "Low" }, { "type", "LowBalance" }, { "studentKey", "10001" } }));
                ((NotificationManager)global::Android.App.Application.Context.GetSystemService(Context.NotificationService)).LastNotification.ContentIntent.Send();

                var vm = (AddFundsViewModel)WaitForPage<AddFundsPage>().BindingContext;
                // The Add Funds page opens on that student with the last funded 25 already filled
                // in.
                Assert.Equal(("10001", 25m), (vm.FundStudent.StudentKey, vm.FundStudent.FundAmount));
            }
            finally
            {
                // DummyClientData is static and shared by all tests, so the funded amount is reset
                // to 0 even when an assertion fails.
                Service.DummyClientData.Students.Single(s => s.StudentSID == "10001").LastFundedAmount = 0;
            }
        }

        [Fact]
        public void LogoutFromTheFundsTab_NextSignInOpensHome_AndAutoPayHasItsDistricts()
        {
            SignInToFunds();
            ((AppShellViewModel)Shell.Current.BindingContext).LogoutCommand.Execute(null);
            WaitForPage<LoginPage>();

            // A second sign-in on the same running app, as a user without auto pay. Unlike
            // SignInToFunds, nothing here sets AssociatedDistricts by hand, so the assertion
            // checks that the sign-in itself left them.
            LoginHelper.Instance.Auth("noautopay", "test12").Wait();
            Assert.NotNull(SystemConfiguration.SessionState.AssociatedDistricts);
            // Home is opened, and the test waits for the Funds tab to show from what this sign-in
            // set before it opens that tab.
            Device.InvokeOnMainThreadAsync(() => Shell.Current.GoToAsync("///main")).Wait();
            WaitForPage<HomePage>();
            StartTests.WaitFor(() => Shell.Current.Items.SelectMany(i => i.Items).Single(s => s.Title == "Funds").Items.Single().IsVisible);
            Device.InvokeOnMainThreadAsync(() => Shell.Current.GoToAsync("//main/funds")).Wait();
            ((AddFundsMainViewModel)WaitForPage<AddFundsMainPage>().BindingContext).AutoPayCommand.Execute(null);

            var vm = (MealMoneyAutoPaySettingsViewModel)WaitForPage<MealMoneyAutoPaySettingsPage>().BindingContext;
            // The districts listed on the auto-pay page come from this second sign-in.
            Assert.NotEmpty(vm.Districts);
        }
    }
}
