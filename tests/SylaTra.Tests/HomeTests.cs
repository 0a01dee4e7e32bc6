/*
 * Runs the home page, the add-student flow, and a student's detail and settings inside the
 * launched app, signed in as DummyEndpoint's users. SignIn launches the app and can put a proxy in
 * front of the registered endpoint client, then hands over to SignInAgain. SignInAgain signs in
 * and waits until home's own refresh has replaced the students the sign-in brought. TopPage and
 * WaitForTop look at the modal stack first, since several screens open as modals. Tests that
 * change the static DummyClientData restore it in finally, and tests that answer alerts
 * unsubscribe there.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Views;
using SylaTra.Service;
using SylaTra.ViewModel.ViewModels;
using SylaTra.ViewModel.ViewModels.AddStudentViewModelStep;
using TinyMessenger;
using Xamarin.Forms;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>The home page, adding a student, and a student's detail and settings, on DummyEndpoint's data.</summary>
    public class HomeTests
    {
        /// <summary>
        /// When a LateHouseholdsClient is given, it wraps the client currently registered and is
        /// registered in its place, so every later call passes through it. Inner is set before
        /// registering, so no call can reach Invoke without a target.
        /// </summary>
        static HomeViewModel SignIn(string user, LateHouseholdsClient households = null)
        {
            StartTests.Launch();
            if (households != null)
            {
                households.Inner = Ioc.Resolve<IEndpointClient>();
                Ioc.Register((IEndpointClient)(object)households);
            }
            return SignInAgain(user);
        }

        /// <summary>Signs in on the app as it runs, and waits for home's own refresh after the sign-in.</summary>
        static HomeViewModel SignInAgain(string user)
        {
            // Result blocks until Auth has completed, and a failed sign-in stops the test here.
            Assert.Equal(LoginResult.Success, LoginHelper.Instance.Auth(user, "test12").Result.Result);
            // Kept so the wait below can tell the sign-in's student list apart from the one home's
            // refresh loads.
            var signedIn = SystemConfiguration.SessionState.Students;
            // The navigation is not awaited. The next wait holds until HomePage is current.
            Shell.Current.GoToAsync("//main/home");
            StartTests.WaitFor(() => Shell.Current.CurrentPage is HomePage);
            var home = (HomeViewModel)Shell.Current.CurrentPage.BindingContext;
            // Home's refresh waits while one to four worker threads are busy, as loads may still be
            // running; the test host keeps one or two busy for good, so the refresh would go on at
            // some later moment. Five parked worker threads let it go on now, as on a phone.
            var parked = new ManualResetEventSlim();
            for (var i = 0; i < 5; i++)
                ThreadPool.QueueUserWorkItem(_ => parked.Wait());
            // Home first shows the students the sign-in brought; its refresh loads them again, and
            // the loaded ones replace them and their selection, and with it any change not yet saved.
            StartTests.WaitFor(() => home.HasProfileLoaded && home.HomeItems is { } items && items != signedIn && (items.Contains(home.SelectedStudent) || !items.Any()));
            // Releases the parked threads once the refresh has landed, so they go back to the
            // pool.
            parked.Set();
            return home;
        }

        /// <summary>Holds the household students back until Arrive is set, as a service may answer them after the students.</summary>
        public class LateHouseholdsClient : DispatchProxy
        {
            public IEndpointClient Inner;
            public readonly ManualResetEventSlim Arrive = new ManualResetEventSlim();

            /// <summary>
            /// Create returns an IEndpointClient proxy whose runtime type derives from
            /// LateHouseholdsClient. The double cast through object therefore yields the proxy
            /// together with its fields.
            /// </summary>
            public static LateHouseholdsClient Create() => (LateHouseholdsClient)(object)Create<IEndpointClient, LateHouseholdsClient>();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                // Only GetHouseholdStudents blocks, on the calling thread, until Arrive is set.
                // Every other call, and this one once released, goes to Inner by reflection.
                if (targetMethod.Name == nameof(IEndpointClient.GetHouseholdStudents))
                    Arrive.Wait();
                return targetMethod.Invoke(Inner, args);
            }
        }

        /// <summary>Signs nostudent in with the household students held back until the add-students offer shows.</summary>
        static (HomeViewModel Home, ValueAddStudentsViewModel Offer) SignInToTheOffer()
        {
            var households = LateHouseholdsClient.Create();
            var home = SignIn("nostudent", households);
            // The offer must already be on top while the household students are still held back.
            // Arrive then lets them come in.
            var offer = WaitForTop<ValueAddStudentsViewModel>();
            households.Arrive.Set();
            return (home, offer);
        }

        /// <summary>
        /// The topmost modal if there is one, otherwise the Shell's current page.
        /// </summary>
        static Page TopPage() => Shell.Current.Navigation.ModalStack.LastOrDefault() ?? Shell.Current.CurrentPage;

        /// <summary>Waits until the page of T is on top and the Shell's navigation to it has ended, as a phone's next tap would.</summary>
        static T WaitForTop<T>()
        {
            // Derives the route fragment from the type name, so AddStudentViewModel becomes
            // addstudentpage. That fragment must then appear in the Shell's location.
            var route = typeof(T).Name.Replace("ViewModel", "Page").ToLowerInvariant();
            // Both conditions are needed, because a page bound to T can be on top before the Shell
            // has updated its location.
            StartTests.WaitFor(() => TopPage()?.BindingContext is T && Shell.Current.CurrentState.Location.OriginalString.Contains(route));
            return (T)TopPage().BindingContext;
        }

        /// <summary>Answers every alert with its accept button and returns the messages shown.</summary>
        static List<string> AcceptAlerts(object subscriber)
        {
            var messages = new List<string>();
            // MessagingCenter later unsubscribes by this subscriber, so callers pass the test
            // instance and remove the subscription in finally.
            MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments>(subscriber, Page.AlertSignalName, (page, alert) =>
            {
                messages.Add(alert.Message);
                alert.SetResult(true);
            });
            return messages;
        }

        /// <summary>
        /// Reads the daily limit as the service stores it for the one student, not home's copy.
        /// </summary>
        static decimal SavedDailyLimit(string studentSid) =>
            Ioc.Resolve<IEndpointClient>().GetStudents(SystemConfiguration.SessionState.SecurityContext.SessionToken, true).Single(s => s.StudentSID == studentSid).MealControlDailySpendingLimit;

        [Fact]
        public void AmountsFromTheModal_OverTheMaximumAreKeptAtIt_AndSavedAndShownWhenSwitchingStudents()
        {
            try
            {
                var home = SignIn("demo");
                // Meal controls must be editable before the modals are opened.
                StartTests.WaitFor(() => home.SelectedStudent?.StudentSID == "10000" && home.CanEditMealControls);

                home.LowBalanceWarningCommand.Execute(null);
                var modal = WaitForTop<InputModalViewModel>();
                // 31 is over the maximum, and the stored threshold of 30 shows the amount was kept
                // at the maximum.
                modal.Amount = 31;
                modal.SaveCommand.Execute(null);
                // Also waits for home to be clean and editable again, so the next modal starts
                // from a saved state.
                StartTests.WaitFor(() => TopPage() is HomePage && DummyClientData.Students.Single(s => s.StudentSID == "10000").LowBalanceThreshold == 30m && !home.IsPageDirty && home.CanEditMealControls);

                home.DailyLimitCommand.Execute(null);
                modal = WaitForTop<InputModalViewModel>();
                modal.Amount = 7.5;
                modal.SaveCommand.Execute(null);

                StartTests.WaitFor(() => TopPage() is HomePage);
                // The 7.5 is polled from the service, since it is written after the modal closes.
                StartTests.WaitFor(() => SavedDailyLimit("10000") == 7.5m && !home.IsPageDirty);

                // A picker that re-enters its own setter never returns from the choice.
                var picker = TopPage().FindByName<Picker>("StudentPicker");
                // Set on a worker thread with a 10-second bound, so a picker that never returns
                // fails the assertion instead of hanging the run.
                Assert.True(Task.Run(() => picker.SelectedIndex = 1).Wait(10000));
                // Student 10001 shows its own limit of 20, and switching back shows the 7.5 saved
                // for 10000.
                Assert.Equal(("10001", 20m), (home.SelectedStudent.StudentSID, home.DailySpendingLimit));
                Assert.True(Task.Run(() => picker.SelectedIndex = 0).Wait(10000));
                Assert.Equal(("10000", 7.5m), (home.SelectedStudent.StudentSID, home.DailySpendingLimit));
            }
            finally
            {
                // Resets student 10000 in the shared data to 0 and 10, the values the other tests
                // expect.
                DummyClientData.Students.Single(s => s.StudentSID == "10000").DailySpendingLimitAmount = 0m;
                DummyClientData.Students.Single(s => s.StudentSID == "10000").LowBalanceThreshold = 10m;
            }
        }

        [Fact]
        public void AddStudentById_FromTheOfferOnAnEmptyHome_ShowsTheStudentOnHome()
        {
            // The current list is kept so that finally puts the same list back after students were
            // added during the test.
            var students = DummyClientData.Students;
            try
            {
                var (home, offer) = SignInToTheOffer();
                offer.AddStudentCommand.Execute(null);
                var vm = WaitForTop<AddStudentViewModel>();
                // Runs the current step's navigate command with a step name.
                void Go(string step) => ((AddStudentStepBase)vm.CurrentStep).NavigateCommand.Execute(step);
                // Types into the lookup, waits for results and picks the first one.
                void Search(string text)
                {
                    // A TextChangedEventArgs going from empty to the text is how typing reaches
                    // the search command.
                    vm.TextChangedCommand.Execute(new TextChangedEventArgs(string.Empty, text));
                    StartTests.WaitFor(() => vm.SearchItems.Any());
                    vm.SelectedItemCommand.Execute(vm.SearchItems.First());
                }

                StartTests.WaitFor(() => vm.Regions.Any());
                ((AddStudentStartStep)vm.CurrentStep).Mode = LookupMode.ID;
                Go("1");
                Go("2");
                ((DistrictStep)vm.CurrentStep).DistrictTapCommand.Execute(null);
                Search("Demo");
                Go("4");
                var info = (StudentInfoStep)vm.CurrentStep;
                info.FirstName.Value = "Timmy";
                info.LastName.Value = "Williams";
                info.DOB.Value = "2010-01-01";
                info.StudentId.Value = "10000";
                Go("3");
                var summary = (SummaryStep)vm.CurrentStep;
                // The summary fills in its district asynchronously, so the school tap waits for
                // it.
                StartTests.WaitFor(() => summary.District?.DistrictName == "Demo Mode District");
                summary.SchoolTapCommand.Execute(null);
                Search("Demo School 1");
                vm.SubmitCommand.Execute(null);

                // Home, empty at sign-in, ends with exactly the added student 10000.
                StartTests.WaitFor(() => home.HomeItems?.Select(s => s.StudentID).SequenceEqual(new[] { "10000" }) == true);
            }
            finally
            {
                // Loads still running for this sign-in find its token gone and leave the students alone.
                DummyUserManager.Instance.ClearAuthenticatedUsers();
                DummyClientData.Students = students;
            }
        }

        [Fact]
        public void NoStudentOffer_LeftWithNotNow_HomeStaysWithTheHouseholdStudents()
        {
            var students = DummyClientData.Students;
            try
            {
                var (home, offer) = SignInToTheOffer();
                // The household students must have arrived before the offer is closed.
                StartTests.WaitFor(() => home.HouseholdStudents.Any());
                offer.CloseCommand.Execute(null);
                StartTests.WaitFor(() => TopPage() is HomePage);

                // Home reloads as it does when it shows again, and settles on its students, no offer.
                var settled = false;
                // A change of StudentLayoutState is taken as home having settled after the reload.
                home.PropertyChanged += (sender, e) => settled |= e.PropertyName == nameof(HomeViewModel.StudentLayoutState);
                Ioc.Resolve<ITinyMessengerHub>().Publish(new RefreshHomeMessage(home));
                // Stops on either outcome, and the IsType check then fails at once if the offer
                // showed again, instead of waiting out a timeout.
                StartTests.WaitFor(() => settled || TopPage() is ValueAddStudentsPage);
                Assert.IsType<HomePage>(TopPage());
            }
            finally
            {
                // Loads still running for this sign-in find its token gone and leave the students alone.
                DummyUserManager.Instance.ClearAuthenticatedUsers();
                DummyClientData.Students = students;
            }
        }

        [Fact]
        public void NextSignInWithoutStudents_ShowsNoStudentSettings_AndTheDrawerAddsHouseholdStudentsStepByStep()
        {
            var students = DummyClientData.Students;
            try
            {
                SignIn("demo");
                // Kept to show that the next sign-in reuses the same HomePage instance.
                var page = Shell.Current.CurrentPage;
                ((AppShellViewModel)Shell.Current.BindingContext).LogoutCommand.Execute(null);
                StartTests.WaitFor(() => Shell.Current.CurrentPage is LoginPage);
                var home = SignInAgain("nostudent");
                Assert.Same(page, Shell.Current.CurrentPage);
                // Walks up the parents to the page and is true only if every element on the way is
                // visible.
                bool Shown(Element element) => element == page || element is VisualElement { IsVisible: true } && Shown(element.Parent);
                var lowBalance = page.FindByName<Switch>("LowBalanceWarning");
                // For a user without students the low-balance switch is hidden and its amount is
                // 0, not the demo user's value.
                Assert.Equal((false, 0m), (Shown(lowBalance), home.LowBalanceWarningAmount));

                StartTests.WaitFor(() => home.HouseholdStudents.Any());
                // Selecting Timmy and adding from the drawer's first step moves the drawer on.
                home.HouseholdStudents.First(s => s.FirstName == "Timmy").IsSelected = true;
                ((HomeDrawerStepOne)home.DrawerSteps[0]).AddSelectedStudentCommand.Execute(null);
                // Once the added student is selected, the settings show.
                StartTests.WaitFor(() => home.DrawerStep == 1 && Shown(lowBalance));
                // The step after adding has the summary's button, in the drawer alone.
                var drawer = page.FindByName<Telerik.XamarinForms.Primitives.RadSideDrawer>("Drawer");
                // Descendants, from AccountTests, walks the visual tree, and Single fails if the
                // page has more than one Summary button.
                var summary = AccountTests.Descendants(drawer).OfType<Button>().Single(b => b.Text == "Summary");
                // The button's parent is visible and the button lies inside the drawer content
                // rather than elsewhere on the page.
                Assert.True(((View)summary.Parent).IsVisible && AccountTests.Descendants(drawer.DrawerContent).Contains(summary));
                // SendClicked fires the button as a tap would, moving the drawer to step 2 with
                // Timmy's first name.
                summary.SendClicked();
                Assert.Equal((2, "Timmy"), (home.DrawerStep, ((HomeDrawerStepThree)home.DrawerSteps[2]).FirstName));
            }
            finally
            {
                // Loads still running for this sign-in find its token gone and leave the students alone.
                DummyUserManager.Instance.ClearAuthenticatedUsers();
                DummyClientData.Students = students;
            }
        }

        [Fact]
        public void RequestStudentId_WithTheEmailLeftOut_ShowsTheMessageAndCannotBeSubmitted_WithItIsSubmittedAndAnotherIsAddedById()
        {
            SignIn("demo");
            // Not awaited. WaitForTop holds until the add-student page is on top and has been
            // navigated to.
            Ioc.Resolve<INavigationService>().PushAsync(typeof(AddStudentViewModel));
            var vm = WaitForTop<AddStudentViewModel>();
            var page = TopPage();
            void Go(string step) => ((AddStudentStepBase)vm.CurrentStep).NavigateCommand.Execute(step);
            // Finds the one button with that text anywhere in the page's visual tree.
            Button Button(string text) => AccountTests.Descendants(page).OfType<Button>().Single(b => b.Text == text);

            StartTests.WaitFor(() => vm.Regions.Any());
            ((AddStudentStartStep)vm.CurrentStep).Mode = LookupMode.Request;
            Go("1");
            ((DistrictStep)vm.CurrentStep).DistrictTapCommand.Execute(null);
            vm.TextChangedCommand.Execute(new TextChangedEventArgs(string.Empty, "Demo"));
            StartTests.WaitFor(() => vm.SearchItems.Any());
            vm.SelectedItemCommand.Execute(vm.SearchItems.First());
            Go("4");
            page.FindByName<Entry>("FirstName").Text = "Ann";
            page.FindByName<Entry>("LastName").Text = "Lee";
            page.FindByName<Entry>("DateOfBirth").Text = "2012-01-01";
            // Typing and then clearing leaves the e-mail empty after an edit, which is when the
            // label below is expected.
            page.FindByName<Entry>("Email").Text = "ann";
            page.FindByName<Entry>("Email").Text = string.Empty;

            Assert.Contains(AccountTests.Descendants(page).OfType<Label>(), l => l.IsVisible && l.Text == "NotEmpty Email");
            // With the e-mail missing, the Review button is disabled.
            Assert.False(Button("Review").IsEnabled);
            // The summary, reached as the page allowed before: nothing valid to submit.
            Go("3");
            Assert.Equal(3, vm.Step);
            Assert.False(Button("Submit").IsEnabled);

            // With the e-mail the request is submitted, and another student is added by ID.
            Button("Edit details").SendClicked();
            // Edit details has gone back to the details step. With an e-mail filled in, the
            // summary then needs a school before Submit.
            page.FindByName<Entry>("Email").Text = "ann@mail.example";
            Button("Review").SendClicked();
            ((SummaryStep)vm.CurrentStep).SchoolTapCommand.Execute(null);
            vm.TextChangedCommand.Execute(new TextChangedEventArgs(string.Empty, "Demo School 1"));
            StartTests.WaitFor(() => vm.SearchItems.Any());
            vm.SelectedItemCommand.Execute(vm.SearchItems.First());
            Button("Submit").SendClicked();
            // Step 5 is the page after a submitted request, which holds the Add another student
            // button.
            StartTests.WaitFor(() => vm.Step == 5);
            Button("Add another student").SendClicked();
            // The second student is added in ID mode, using only the page's Mode picker and
            // buttons.
            page.FindByName<Picker>("Mode").SelectedItem = LookupMode.ID;
            Button("Next").SendClicked();
            Button("Other student").SendClicked();
            Button("Continue").SendClicked();
            page.FindByName<Entry>("FirstName").Text = "Timmy";
            page.FindByName<Entry>("LastName").Text = "Williams";
            page.FindByName<Entry>("DateOfBirth").Text = "2010-01-01";
            page.FindByName<Entry>("StudentId").Text = "10000";
            Button("Review").SendClicked();
            // The summary carries the details typed for the second student.
            Assert.Equal("Timmy", ((SummaryStep)vm.CurrentStep).StudentInfo.FirstName.Value);
        }

        /// <summary>Answers two household students of two districts, each district with a school number 1 of its own.</summary>
        public class TwoDistrictsClient : StartTests.RecordingClient
        {
            /// <summary>
            /// Answers by method name. GetHouseholdStudents returns two students in districts A and
            /// B, both with school number 1. GetSchools for A or B returns a school 1 named after
            /// that district. Every other call goes to RecordingClient.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) => targetMethod.Name switch
            {
                nameof(IEndpointClient.GetHouseholdStudents) => new[] { "A", "B" }.Select(d => new StudentRegistration { FirstName = d, DistrictSID = d, SchoolNumber = "1" }).ToList(),
                nameof(IEndpointClient.GetSchools) when args[0] is "A" or "B" => new[] { new School { SchoolNumber = "1", SchoolName = "School " + args[0] } },
                _ => base.Invoke(targetMethod, args)
            };
        }

        [Fact]
        public void AddStudent_HouseholdStudentsOfTwoDistricts_EachWithTheSchoolOfItsDistrict()
        {
            SignIn("demo");
            // Registered before the add-student page opens, so its loads get these answers.
            StartTests.RecordingClient.Register<TwoDistrictsClient>();
            Ioc.Resolve<INavigationService>().PushAsync(typeof(AddStudentViewModel));

            var vm = WaitForTop<AddStudentViewModel>();
            // Each household student gets the school name of its own district, although both share
            // school number 1, giving A School A and B School B.
            Assert.Equal(new[] { "A School A", "B School B" }, vm.HouseholdStudents.Select(s => s.FirstName + " " + s.SchoolName));
        }

        [Fact]
        public void StudentSettings_OverTheDistrictMaximum_AreRefusedWithHomesMessage_AndSavedValuesShowAfterwards()
        {
            try
            {
                var home = SignIn("demo");
                var alerts = AcceptAlerts(this);
                StartTests.WaitFor(() => home.SelectedStudent?.StudentSID == "10000");
                home.StudentTappedCommand.Execute(home.SelectedStudent);
                var detail = WaitForTop<StudentDetailViewModel>();
                detail.SettingsCommand.Execute(null);
                var settings = WaitForTop<StudentSettingsViewModel>();

                // 600 is over the district maximum. The save is refused with home's validation
                // message, the settings page stays, and nothing is stored.
                settings.WeeklySpendingLimit = 600;
                settings.SaveCommand.Execute(null);
                StartTests.WaitFor(() => alerts.Contains(home.WeeklySpendingLimitValidationMessage));
                Assert.Same(settings, TopPage().BindingContext);
                Assert.Equal(0m, DummyClientData.Students.Single(s => s.StudentSID == "10000").WeeklySpendingLimitAmount);

                // 400 is accepted. The page returns to the detail, and reopening settings shows
                // the saved 400.
                settings.WeeklySpendingLimit = 400;
                settings.SaveCommand.Execute(null);
                StartTests.WaitFor(() => TopPage().BindingContext == detail);
                detail.SettingsCommand.Execute(null);
                StartTests.WaitFor(() => TopPage().BindingContext is StudentSettingsViewModel reopened && reopened.WeeklySpendingLimit == 400m);
            }
            finally
            {
                MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments>(this, Page.AlertSignalName);
                // Reset to 0, because the accepted 400 was stored in the shared data.
                DummyClientData.Students.Single(s => s.StudentSID == "10000").WeeklySpendingLimitAmount = 0m;
            }
        }

        [Fact]
        public void OpenStudent_ShowsHistory_AndRemovingTakesTheStudentOffHome()
        {
            var removed = DummyClientData.Students.Single(s => s.StudentSID == "10002");
            // The index is kept so that finally can put the student back at the same position.
            var index = DummyClientData.Students.IndexOf(removed);
            try
            {
                var home = SignIn("demo");
                var alerts = AcceptAlerts(this);
                StartTests.WaitFor(() => home.HomeItems?.Any(s => s.StudentSID == "10002") == true);

                home.StudentTappedCommand.Execute(home.HomeItems.Single(s => s.StudentSID == "10002"));
                var detail = WaitForTop<StudentDetailViewModel>();
                // The detail's meal history must load before settings are opened.
                StartTests.WaitFor(() => detail.MealHistory?.Any() == true);
                detail.SettingsCommand.Execute(null);
                // The removal is confirmed through the accept-all alert handler, whose message is
                // RemoveStudentConfirm followed by the name.
                WaitForTop<StudentSettingsViewModel>().RemoveCommand.Execute(null);

                StartTests.WaitFor(() => TopPage() is HomePage && home.HomeItems?.Any(s => s.StudentSID == "10002") == false);
                Assert.Contains("RemoveStudentConfirm Matthew", alerts);
            }
            finally
            {
                MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments>(this, Page.AlertSignalName);
                // Reinserted only if the removal happened, so a test that failed before it does
                // not duplicate the student.
                if (!DummyClientData.Students.Contains(removed))
                    DummyClientData.Students.Insert(index, removed);
            }
        }

        [Fact]
        public void RemoveStudent_WithPendingBalanceTransfers_SaysSoAndKeepsTheStudent()
        {
            try
            {
                var home = SignIn("demo");
                var alerts = AcceptAlerts(this);
                StartTests.WaitFor(() => home.HomeItems?.Any(s => s.StudentSID == "10005") == true);
                var student = home.HomeItems.Single(s => s.StudentSID == "10005");

                // Opens settings for 10005 directly, with the home item as the parameter.
                Ioc.Resolve<INavigationService>().PushAsync(typeof(StudentSettingsViewModel), student);
                WaitForTop<StudentSettingsViewModel>().RemoveCommand.Execute(null);

                // For 10005 the alert shows the name of the PendingBalanceTransferRequests result,
                // and the student stays in the shared data.
                StartTests.WaitFor(() => alerts.Contains(nameof(RemoveStudentResult.PendingBalanceTransferRequests)));
                Assert.Contains(DummyClientData.Students, s => s.StudentSID == "10005");
            }
            finally
            {
                MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments>(this, Page.AlertSignalName);
            }
        }
    }
}
