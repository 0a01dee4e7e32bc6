/*
 * Drives profile screens end to end after a demo sign-in: editing the profile, the missing phone
 * and missing info prompts, deleting the account, the family pass auto-renew and payment method,
 * and the contact, chat and privacy pages. Each test signs in as a demo user whose data sets up
 * its case, opens its screen through the navigation service as the app would, takes the page on
 * top of the modal stack or shell, and drives it through named controls or view model commands.
 * Results are checked both in the session state and by reloading the profile through the endpoint
 * client. Tests that change state lasting past them, such as the dismissal setting or the deleted
 * login, put it back before they end.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Amazon.Connect;
using SylaTra.Android;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Services;
using SylaTra.Application.Views;
using SylaTra.ViewModel.Models;
using SylaTra.ViewModel.ViewModels;
using SylaTra.ViewModel.ViewModels.Chat;
using Telerik.XamarinForms.ConversationalUI;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>Profile, missing info and phone, account deletion; help, legal, contact and chat.</summary>
    public class ProfileTests
    {
        /// <summary>Signs in; the tests then open their screen as the menu or home does.</summary>
        static async Task<MainActivity> SignIn(string user)
        {
            // Launch returns the Android MainActivity, kept for the test that presses the back
            // key.
            var activity = StartTests.Launch();
            await LoginHelper.Instance.Auth(user, "test12");
            return activity;
        }

        /// <summary>
        /// The signed-in session's token, used to reload the profile from the service and see what
        /// was really saved.
        /// </summary>
        static string Token => SystemConfiguration.SessionState.SecurityContext.SessionToken;

        /// <summary>
        /// Resolved on every use, so a navigation service a test registers is the one used for the
        /// pushes after it.
        /// </summary>
        static INavigationService Navigation => Ioc.Resolve<INavigationService>();

        static T Current<T>() where T : Page
        {
            // A modal page sits above the shell, so the top of the modal stack wins; the shell's
            // current page counts only when no modal is shown.
            StartTests.WaitFor(() => (Shell.Current.Navigation.ModalStack.LastOrDefault() ?? Shell.Current.CurrentPage) is T);
            return (T)(Shell.Current.Navigation.ModalStack.LastOrDefault() ?? Shell.Current.CurrentPage);
        }

        /// <summary>
        /// For the chat flags, each of which the service answers after a simulated delay.
        /// </summary>
        static async Task WaitLong(Func<bool> condition)
        {
            // Polls every 50 ms for up to 30 seconds, then asserts once more, so a condition that
            // never turns true fails the test rather than hanging it.
            for (var watch = Stopwatch.StartNew(); !condition() && watch.Elapsed < TimeSpan.FromSeconds(30);)
                await Task.Delay(50);
            Assert.True(condition());
        }

        /// <summary>Home shows the missing info and phone prompts this way and waits on FinishSource.</summary>
        static async Task<MissingProfileInfoParameter> Prompt<TViewModel>()
        {
            // Tests read FinishSource.Task: completed means the prompt let home go on, still
            // pending means the prompt stays.
            var parameter = new MissingProfileInfoParameter { Profile = SystemConfiguration.SessionState.Parent.Profile, FinishSource = new TaskCompletionSource<bool>() };
            await Navigation.PushModalAsync(typeof(TViewModel), parameter);
            return parameter;
        }

        [Fact]
        public async Task EditProfile_SaveNewName_SavesProfile()
        {
            await SignIn("demoannualfee");
            await Navigation.PushAsync(typeof(EditProfileViewModel));

            var page = Current<EditProfilePage>();
            var viewModel = (EditProfileViewModel)page.BindingContext;
            var firstName = page.FindByName<Entry>("FirstName");
            // Waits until the loaded profile has filled the entry, so the new name is not typed in
            // before the load.
            StartTests.WaitFor(() => !string.IsNullOrEmpty(firstName.Text));
            firstName.Text = "Dana";
            viewModel.SaveCommand.Execute(null);

            // Checked twice: in the session once the save ends, and by reloading from the service
            // to show it was stored and not only shown.
            StartTests.WaitFor(() => SystemConfiguration.SessionState.Parent.FirstName == "Dana");
            Assert.Equal("Dana", Ioc.Resolve<IEndpointClient>().LoadMobileParentProfile(Token).FirstName);
        }

        [Fact]
        public async Task MissingPhone_SaveNumber_SavesProfileAndLetsHomeGoOn()
        {
            await SignIn("nomobile");
            var prompt = await Prompt<MissingPhoneViewModel>();

            var page = Current<MissingPhonePage>();
            page.FindByName<Entry>("MobilePhone").Text = "5555550199";
            ((MissingPhoneViewModel)page.BindingContext).SaveCommand.Execute(null);

            // A completed prompt with an empty modal stack means the prompt closed and home could
            // continue.
            StartTests.WaitFor(() => prompt.FinishSource.Task.IsCompleted);
            Assert.Empty(Shell.Current.Navigation.ModalStack);
            Assert.Equal("5555550199", Ioc.Resolve<IEndpointClient>().LoadMobileParentProfile(Token).MobilePhone);
            Assert.Equal("5555550199", SystemConfiguration.SessionState.Parent.Profile.MobilePhone);
        }

        [Fact]
        public async Task MissingProfileInfo_SaveEmailAndAnswers_CompletesProfile()
        {
            await SignIn("nosecurity");
            var prompt = await Prompt<MissingProfileInfoViewModel>();

            var page = Current<MissingProfileInfoPage>();
            var viewModel = (MissingProfileInfoViewModel)page.BindingContext;
            var save = page.Descendants().OfType<Button>().Single(b => b.Text == "Save");
            // Save is off from the moment the prompt shows, before the questions arrive.
            Assert.False(save.IsEnabled);
            StartTests.WaitFor(() => page.FindByName<Picker>("FirstQuestion").Items.Count > 0);
            // Clicking Save with the fields still empty must leave the prompt pending.
            save.SendClicked();
            Assert.False(prompt.FinishSource.Task.IsCompleted);
            page.FindByName<Entry>("EmailAddress").Text = "nosecurity@demo.example";
            page.FindByName<Picker>("FirstQuestion").SelectedIndex = 0;
            page.FindByName<Entry>("FirstAnswer").Text = "Tucson";
            page.FindByName<Picker>("SecondQuestion").SelectedIndex = 0;
            page.FindByName<Entry>("SecondAnswer").Text = "Rex";
            // With the email, both questions and both answers filled, Save is enabled.
            Assert.True(save.IsEnabled);
            save.SendClicked();

            StartTests.WaitFor(() => prompt.FinishSource.Task.IsCompleted);
            var profile = SystemConfiguration.SessionState.Parent.Profile;
            Assert.Equal("nosecurity@demo.example", profile.EmailAddress);
            // The answers are checked through the profile's HasSecurityAnswer flags.
            Assert.True(profile.HasSecurityAnswerOne && profile.HasSecurityAnswerTwo);
        }

        /// <summary>The app's navigation, counting the modal pops that view models ask for.</summary>
        class CountingNavigation : NavigationService, INavigationService
        {
            public int ModalPops;

            /// <summary>
            /// An explicit interface method, so only pops asked for through INavigationService are
            /// counted; the call inside goes to NavigationService's own PopModalAsync and so does
            /// not recurse.
            /// </summary>
            Task INavigationService.PopModalAsync(object parameter)
            {
                ModalPops++;
                return PopModalAsync(parameter);
            }
        }

        [Fact]
        public async Task MissingPhone_BackKey_RunsThePagesOwnBackAction()
        {
            var activity = await SignIn("nomobile");
            var navigation = new CountingNavigation();
            // Registered before the prompt opens, so the pops its view model asks for go through
            // the counter.
            Ioc.Register<INavigationService>(navigation);
            var prompt = await Prompt<MissingPhoneViewModel>();
            Current<MissingPhonePage>();

            // The close starts from the Android back key, not from a view model command.
            activity.OnBackPressed();

            // The page's action completes the prompt and leaves through its view model.
            StartTests.WaitFor(() => prompt.FinishSource.Task.IsCompleted && navigation.ModalPops == 1);
        }

        [Fact]
        public async Task MissingPhone_NumberOfAnotherAccount_ToldAndPromptStays()
        {
            await SignIn("nomobile");
            string alert = null;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, arguments) =>
            {
                // Only the duplicate-number alert is recorded and answered.
                if (arguments.Message == "DuplicatedMobileNumber")
                {
                    alert = arguments.Message;
                    arguments.SetResult(true);
                }
            });
            var prompt = await Prompt<MissingPhoneViewModel>();

            var page = Current<MissingPhonePage>();
            page.FindByName<Entry>("MobilePhone").Text = "9876543210";
            ((MissingPhoneViewModel)page.BindingContext).SaveCommand.Execute(null);

            StartTests.WaitFor(() => alert != null);
            // Unsubscribed by hand, since this class has no Dispose that would do it.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            Assert.Equal("DuplicatedMobileNumber", alert);
            Assert.False(prompt.FinishSource.Task.IsCompleted);
            // The same page is still on top, so the prompt was neither closed nor replaced.
            Assert.Same(page, Shell.Current.Navigation.ModalStack.Last());
        }

        [Fact]
        public async Task MissingPhone_DontAskAgain_DismissesPromptForLaterRefreshes()
        {
            await SignIn("nomobile");
            var prompt = await Prompt<MissingPhoneViewModel>();

            ((MissingPhoneViewModel)Current<MissingPhonePage>().BindingContext).DismissCommand.Execute(null);

            StartTests.WaitFor(() => prompt.FinishSource.Task.IsCompleted);
            // The dismissal is kept in platform settings, which outlive the test, so it is reset
            // at once for the sign-ins that follow.
            Assert.True(Ioc.Resolve<IPlatformSettings>().GetBooleanValue(SystemConfiguration.DISMISS_MOBILE_PHONE_PROMPT_KEY));
            Ioc.Resolve<IPlatformSettings>().SetBooleanValue(SystemConfiguration.DISMISS_MOBILE_PHONE_PROMPT_KEY, false);
        }

        [Fact]
        public async Task EditProfile_DeleteAccountConfirmed_EndsSession()
        {
            await SignIn("nostudent");
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, arguments) =>
            {
                // Accepting the delete confirmation lets the deletion go ahead.
                if (arguments.Message == "DeleteAccountConfirm")
                    arguments.SetResult(true);
            });
            await Navigation.PushAsync(typeof(EditProfileViewModel));

            ((EditProfileViewModel)Current<EditProfilePage>().BindingContext).DeleteAccountCommand.Execute(null);

            // Reaching the login page shows the session ended.
            Current<LoginPage>();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            Assert.False(SystemConfiguration.SessionState.IsAuthenticated);
            // Signing in again fails, so the user was removed from the demo users and not only
            // signed out.
            Assert.NotEqual(LoginResult.Success, (await LoginHelper.Instance.Auth("nostudent", "test12")).Result);
            // The demo login comes back for the tests that follow in this process.
            Service.DummyUserManager.Instance.Users.Add("nostudent", "test12");
        }

        static async Task<(EditProfilePage, EditProfileViewModel)> OpenFamilyPass(string user)
        {
            await SignIn(user);
            await Navigation.PushAsync(typeof(EditProfileViewModel));
            var page = Current<EditProfilePage>();
            var viewModel = (EditProfileViewModel)page.BindingContext;
            // Waits for the pass to load and the page to go idle before running AutoRenewCommand,
            // from which both family pass tests start.
            StartTests.WaitFor(() => viewModel.FamilyPass != null && !viewModel.IsBusy);
            viewModel.AutoRenewCommand.Execute(null);
            return (page, viewModel);
        }

        [Fact]
        public async Task EditProfile_WithoutFamilyPass_HidesTheFamilyPassSection()
        {
            await SignIn("demo");
            await Navigation.PushAsync(typeof(EditProfileViewModel));

            var page = Current<EditProfilePage>();
            var viewModel = (EditProfileViewModel)page.BindingContext;
            StartTests.WaitFor(() => viewModel.DrawerSteps != null && !viewModel.IsBusy);
            Assert.Null(viewModel.FamilyPass);
            // The label's parent holds the family pass section, so its visibility is that of the
            // whole section.
            Assert.False(((View)page.FindByName<Label>("AutoRenewState").Parent).IsVisible);
        }

        [Fact]
        public async Task FamilyPass_TurnOffAutoRenew_ShowsTheCanceledPass()
        {
            var (page, viewModel) = await OpenFamilyPass("fpactive");
            Assert.True(((View)page.FindByName<Label>("AutoRenewState").Parent).IsVisible);
            Assert.Equal("Auto-renew on", page.FindByName<Label>("AutoRenewState").Text);

            viewModel.TurnOffAutoRenewCommand.Execute(null);
            // Auto-renew is turned off first, then the cancel is confirmed.
            viewModel.CancelRegistrationCommand.Execute(null);

            StartTests.WaitFor(() => viewModel.FamilyPass.FamilyPassCancelRequested);
            Assert.Equal("Auto-renew off", page.FindByName<Label>("AutoRenewState").Text);
            Assert.Equal(4, viewModel.DrawerStep);
        }

        [Fact]
        public async Task FamilyPass_CardWithoutItsCode_IsRefusedAndWithItRenewsWithIt()
        {
            var (page, viewModel) = await OpenFamilyPass("fppaymentfailedactive");
            string alert = null;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, arguments) =>
            {
                alert = arguments.Message;
                arguments.SetResult(true);
            });

            viewModel.ChangePaymentMethodCommand.Execute(null);
            // A new card is picked and Done is run without its security code.
            viewModel.PaymentMethodTappedCommand.Execute(viewModel.PaymentMethods.Single(m => m.PaymentMethodKey == "ZZ10000043"));
            viewModel.DoneCommand.Execute(null);
            StartTests.WaitFor(() => alert != null);
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            Assert.Equal("SecurityCodeErrorMessage", alert);
            // The refused change leaves the pass on the payment method it had before.
            Assert.Equal("ZZ10000041", viewModel.FamilyPass.PaymentMethodKey);

            // With the code typed into the page's entry, Done is run again and the change goes
            // through.
            page.FindByName<Entry>("CardVerificationCode").Text = "123";
            viewModel.DoneCommand.Execute(null);

            StartTests.WaitFor(() => viewModel.FamilyPass.PaymentMethodKey == "ZZ10000043");
            Assert.Equal(("MasterCard *4444", 3), (viewModel.FamilyPass.PaymentMethodText, viewModel.DrawerStep));
        }

        [Fact]
        public async Task ContactUs_Chat_StartsAwsChatForTheParentAndSendsTypedMessage()
        {
            await SignIn("demo");
            await Shell.Current.GoToAsync("//main/home");
            // The menu loads the districts, whose own chat settings then count.
            StartTests.WaitFor(() => SystemConfiguration.SessionState.AssociatedDistricts != null);
            await Navigation.PushAsync(typeof(DisclaimerViewModel), new DisclaimerViewModelParameters { DisclaimerType = DisclaimerType.ContactUs });

            var viewModel = (DisclaimerViewModel)Current<DisclaimerPage>().BindingContext;
            await WaitLong(() => viewModel.IsChatEnabled);
            viewModel.ChatCommand.Execute(null);

            var page = Current<AwsChatPage>();
            var chat = (AwsChatViewModel)page.BindingContext;
            // Messages are sent only once the chat has started.
            StartTests.WaitFor(() => chat.HasExecutedStart);
            // Sent through the chat control's own command, as typing and sending on the page
            // would.
            page.FindByName<RadChat>("chat").SendMessageCommand.Execute("Hello");

            StartTests.WaitFor(() => chat.Items.Any(m => m.Text == "Hello"));
            var parent = SystemConfiguration.SessionState.Parent;
            // StartedChats records each start; Single proves exactly one chat began, and its
            // instance, contact flow and the parent's full name as display name are checked.
            var started = AmazonConnectClient.StartedChats.Single();
            Assert.Equal(("demo-instance", "demo-contact-flow", $"{parent.FirstName} {parent.LastName}"), (started.InstanceId, started.ContactFlowId, started.ParticipantDetails.DisplayName));
        }

        [Fact]
        public async Task ChatAvailability_TwoChecksAtOnce_AreBothAnswered()
        {
            StartTests.Launch();
            var chatProvider = Ioc.Resolve<IChatProvider>();

            // Both checks start before either finishes.
            var first = chatProvider.IsAvailableAsync();
            var second = chatProvider.IsAvailableAsync();

            // WaitAsync throws if either check is still unanswered after 30 seconds, failing the
            // test instead of hanging it.
            await Task.WhenAll(first, second).WaitAsync(TimeSpan.FromSeconds(30));
        }

        [Fact]
        public async Task Privacy_PhoneLink_IsNotLoadedHereAndLeavesThePageNotBusy()
        {
            await SignIn("demo");
            await Navigation.PushAsync(typeof(DisclaimerViewModel), new DisclaimerViewModelParameters { DisclaimerType = DisclaimerType.PrivacyStatement });
            var page = Current<DisclaimerPage>();
            var viewModel = (DisclaimerViewModel)page.BindingContext;
            // Waits until the web view is shown and the page is idle, so the busy flag checked
            // after the link starts out false.
            StartTests.WaitFor(() => viewModel.WebView && !viewModel.IsBusy);

            // A tel: link, raised straight on the page's web view as if it had been tapped.
            var link = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "tel:555-0100");
            ((IWebViewController)((IPageController)page).InternalChildren[0].FindByName<WebView>("TPWebView")).SendNavigating(link);

            // Cancel set means the web view does not load the link itself, and the page does not
            // stay busy.
            Assert.True(link.Cancel);
            Assert.False(viewModel.IsBusy);
        }
    }
}
