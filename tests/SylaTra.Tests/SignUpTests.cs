/*
 * Drives the app's sign-up flow end to end through its view models. Each test launches the app to
 * the login page and hands the sign-up page the regions and security questions from the resolved
 * endpoint client. It then fills the steps in order by setting field values and executing
 * commands. vm.Step marks the current step (0 account, 1 security questions, 2 finish), and the
 * helpers wait for it before touching the next step. The tests then check where navigation ended,
 * what the dummy user store holds and what the session records.
 */
using System;
using System.Linq;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Views;
using SylaTra.Service;
using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace SylaTra.Tests
{
    public class SignUpTests
    {
        /// <summary>
        /// Opens the sign-up page from the login page with the regions and questions that the login page's sign-up
        /// hands it.
        /// </summary>
        static SignUpViewModel OpenSignUp()
        {
            StartTests.Launch();
            StartTests.WaitFor(() => Shell.Current?.CurrentPage is LoginPage);
            var client = Ioc.Resolve<IEndpointClient>();
            // Both parameters come from the same resolved client and are set before navigating, so
            // they are already in place when the sign-up page is built.
            ParameterHelper.Instance.SetParameter("regions", client.GetRegions());
            ParameterHelper.Instance.SetParameter("questions", client.GetSecurityQuestionList());
            // GoToAsync is not awaited; the WaitFor below is what holds the test until the page is
            // really shown.
            Shell.Current.GoToAsync("signuppage");
            StartTests.WaitFor(() => Shell.Current.CurrentPage is SignUpPage);
            // The view model is taken from the page's BindingContext, so the test drives the same
            // instance the page is bound to.
            return (SignUpViewModel)Shell.Current.CurrentPage.BindingContext;
        }

        /// <summary>Fills in the account step, searching and picking a district, and taps next.</summary>
        static void EnterAccount(SignUpViewModel vm, string email, string password)
        {
            var account = (AccountInfoStep)vm.Steps[0];
            account.FirstName.Value = "Jane";
            account.LastName.Value = "Doe";
            account.UserName.Value = email;
            account.Password.Value = password;
            account.ConfirmPassword.Value = password;
            // Single throws when the regions hold no "Arizona" or more than one, so a wrong region
            // list fails here rather than picking an arbitrary state.
            account.State.Value = account.Regions.Single(r => r.Description == "Arizona");
            // Searching "Demo" fills vm.Items without blocking this call, so the wait below makes
            // sure a result exists before the first one is picked.
            vm.TextChangedCommand.Execute(new TextChangedEventArgs(string.Empty, "Demo"));
            StartTests.WaitFor(() => vm.Items.Any());
            account.SelectedDistrictCommand.Execute(vm.Items.First());
            vm.NextCommand.Execute(null);
        }

        /// <summary>Fills in the account and security steps and goes on to the finish step.</summary>
        static SignUpViewModel FillSignUp(string email)
        {
            var vm = OpenSignUp();
            EnterAccount(vm, email, "Secret123");
            // WaitFor asserts, so reaching Step 1 also proves the account fields were accepted by
            // Next.
            StartTests.WaitFor(() => vm.Step == 1);

            var security = (SecurityQuestionsStep)vm.Steps[1];
            // Index 0 of each list is picked for both questions at first.
            security.SelectedFirstQuestion.Value = security.FirstQuestionList[0];
            security.FirstAnswer.Value = "Phoenix";
            security.SelectedSecondQuestion.Value = security.SecondQuestionList[0];
            security.SecondAnswer.Value = "1234";
            // The first question changed to the second's: the same question twice does not pass.
            security.SelectedFirstQuestion.Value = security.FirstQuestionList[1];
            Assert.False(vm.StepValid);
            // Setting the second question again after the first one moved lets the step pass,
            // which the wait for Step 2 below confirms.
            security.SelectedSecondQuestion.Value = security.SecondQuestionList[0];
            vm.NextCommand.Execute(null);
            StartTests.WaitFor(() => vm.Step == 2);
            return vm;
        }

        [Fact]
        public void SignUp_CreatesAccountSignsInAndShowsComplete()
        {
            // A fresh Guid in "N" form (32 lowercase hex digits, no dashes) makes the login unique
            // per run, so it never meets an account left by another test.
            string email = $"Jane.{Guid.NewGuid():N}@mail.example";
            var vm = FillSignUp(email);

            ((SignUpFinishStep)vm.Steps[2]).Terms = true;
            vm.NextCommand.Execute(null);

            StartTests.WaitFor(() => Shell.Current.CurrentPage is SignUpCompletePage);
            var complete = (SignUpCompleteViewModel)Shell.Current.CurrentPage.BindingContext;
            Assert.Equal(email, complete.Account.UserName.Value);
            // The stored password is read under the lowercased login; the address here has a
            // capital J.
            Assert.Equal("Secret123", DummyUserManager.Instance.Users[email.ToLower()]);
            Assert.Equal(email, SystemConfiguration.SessionState.Parent.LoginID);
        }

        [Fact]
        public void SignUp_WithTakenLogin_StaysOnFinishStepAndKeepsTheAccount()
        {
            string email = $"taken.{Guid.NewGuid():N}@mail.example";
            var vm = FillSignUp(email);
            // The account is added after the steps are filled but before Finish, so the login
            // becomes taken only at submission.
            Ioc.Resolve<IEndpointClient>().AddParent(new ParentRegistration { UserLoginID = email, Password = "Original1" });

            ((SignUpFinishStep)vm.Steps[2]).Terms = true;
            vm.NextCommand.Execute(null);

            // Waits for IsBusy to clear rather than for a page, because the expected outcome is
            // that nothing navigates.
            StartTests.WaitFor(() => !vm.IsBusy);
            Assert.IsType<SignUpPage>(Shell.Current.CurrentPage);
            Assert.Equal(2, vm.Step);
            // The password is still "Original1", so the refused sign-up left the existing account
            // untouched.
            Assert.Equal("Original1", DummyUserManager.Instance.Users[email]);
        }

        [Fact]
        public void SignUp_PasswordHelpTicksTheRulesPassed_AndABlacklistedPasswordStaysOnAccountStep()
        {
            var vm = OpenSignUp();
            var account = (AccountInfoStep)vm.Steps[0];
            // Opening the password help shows the rule checkboxes, which are found below by their
            // InputErrors binding context.
            account.PasswordHelpCommand.Execute(null);
            account.UserName.Value = "jane@mail.example";
            account.Password.Value = "abc";
            var rules = AccountTests.Descendants(Shell.Current.CurrentPage).OfType<CheckBox>().Where(c => c.BindingContext is InputErrors).ToList();
            // The rule list's visibility is read two parents above the first checkbox.
            Assert.True(((View)rules[0].Parent.Parent).IsVisible);
            // Too short, and without the user name.
            Assert.Equal(new[] { false, true }, rules.Select(c => c.IsChecked));

            // EnterAccount overwrites "abc" with a password that passes both rules but is
            // blacklisted, and taps Next.
            EnterAccount(vm, $"jane.{Guid.NewGuid():N}@mail.example", "Blacklisted");
            Assert.All(rules, c => Assert.True(c.IsChecked));

            // The blacklist check ends asynchronously; Step still 0 afterwards shows Next was
            // refused.
            StartTests.WaitFor(() => vm.IsPasswordBlacklisted && !vm.IsBusy);
            Assert.Equal(0, vm.Step);
            Assert.Contains(AccountTests.Descendants(Shell.Current.CurrentPage).OfType<Label>(), l => l.IsVisible && l.Text == "This password is too common. Choose another one.");
        }
    }
}
