/*
 * Drives the app end to end through its sign-in paths: each test launches to the login page, acts
 * through view model commands, then waits with StartTests.WaitFor until the shell shows the
 * expected page or state. Alerts sent through MessagingCenter are recorded by message and accepted
 * at once, so tests can assert on their text without anything blocking. Shared state lives in the
 * static SystemConfiguration.SessionState, the platform settings, secure storage and the
 * fingerprint reader. Dispose resets all of these so one test's session cannot carry into the
 * next. The MFA test also puts a proxy in front of the registered endpoint client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Views;
using SylaTra.Service;
using SylaTra.ViewModel.ViewModels;
using TinyMessenger;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>Starting, restoring, signing in and out, MFA, password reset, biometrics and the flyout.</summary>
    public class SessionTests : IDisposable
    {
        /// <summary>
        /// Message text of every alert raised during this test, in the order raised.
        /// </summary>
        private readonly List<string> _alerts = new List<string>();

        public SessionTests()
        {
            // xUnit builds a new instance for each test, so each test subscribes its own handler.
            // SetResult(true) completes the alert's awaited task as accepted, so the code that
            // showed the alert carries on.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                _alerts.Add(alert.Message);
                alert.SetResult(true);
            });
        }

        /// <summary>The next test starts as a fresh install: no session, nothing saved on the phone.</summary>
        public void Dispose()
        {
            // Unsubscribing first stops this instance from collecting the next test's alerts.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            // The session, saved token, biometric flag and secure key are all cleared because
            // start-up reads them. If any were left, a later launch could skip the login page that
            // LaunchToLogin waits for.
            SystemConfiguration.SessionState = new ApplicationSession();
            var settings = Ioc.Resolve<IPlatformSettings>();
            settings.SetValue(SystemConfiguration.SESSION_TOKEN_KEY, string.Empty);
            settings.SetBooleanValue(SystemConfiguration.IS_BIOMETRIC_ENABLED_KEY, false);
            SecureStorage.Remove(SystemConfiguration.SECURE_BIOMETRIC_KEY);
            ((FingerprintReader)CrossFingerprint.Current).IsAvailable = false;
        }

        /// <summary>Plays a login that awaits MFA: Login answers IncompleteMFA; the rest goes to the app's client.</summary>
        public class MfaClient : DispatchProxy
        {
            public IEndpointClient Inner;

            /// <summary>
            /// Every call is forwarded to Inner by reflection, so the credentials still go through
            /// the app's real client. Only Login's result is changed afterwards, and the app sees a
            /// login awaiting MFA. An exception thrown by Inner surfaces wrapped in
            /// TargetInvocationException, because MethodInfo.Invoke wraps it.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                var result = targetMethod.Invoke(Inner, args);
                // Login's return value is cast straight to LoginModel, so this proxy relies on
                // Login returning that model directly.
                if (targetMethod.Name == nameof(IEndpointClient.Login))
                    ((LoginModel)result).Result = LoginResult.IncompleteMFA;
                return result;
            }
        }

        /// <summary>
        /// The returned view model is the binding context of the login page after a fresh launch.
        /// The cast relies on the wait having seen a LoginPage.
        /// </summary>
        private static LoginViewModel LaunchToLogin()
        {
            StartTests.Launch();
            StartTests.WaitFor(() => Shell.Current?.CurrentPage is LoginPage);
            return (LoginViewModel)Shell.Current.CurrentPage.BindingContext;
        }

        /// <summary>
        /// The defaults sign in demo with "test12". The biometric choice is set before LoginCommand
        /// runs, so the login stores it and later relaunches act on it.
        /// </summary>
        private static void SignIn(LoginViewModel login, string password = "test12", bool biometric = false, string user = "demo")
        {
            login.UserName = user;
            login.Password = password;
            login.IsBiometricEnabled = biometric;
            login.LoginCommand.Execute(null);
        }

        /// <summary>A new start of the app: its memory goes, the phone's settings stay.</summary>
        private static void Relaunch()
        {
            // Only the in-memory session is replaced; the saved token and biometric flag stay.
            // StartTests.Start then runs start-up again, which chooses between login and home from
            // what was saved.
            SystemConfiguration.SessionState = new ApplicationSession();
            StartTests.Start();
        }

        [Fact]
        public void SignIn_OpensHomeWithTheStudents_AndLogoutReturnsToLogin()
        {
            SignIn(LaunchToLogin());

            // The wait covers both the page switch and a non-empty student list. The
            // null-conditional keeps an unloaded list reading as false.
            StartTests.WaitFor(() => Shell.Current.CurrentPage is HomePage && SystemConfiguration.SessionState.Students?.Any() == true);
            Assert.NotNull(SystemConfiguration.SessionState.Basket.BasketKey);

            ((AppShellViewModel)Shell.Current.BindingContext).LogoutCommand.Execute(null);

            // Logout must clear both the session and the saved token. If the token stayed, a
            // relaunch would reopen home.
            StartTests.WaitFor(() => Shell.Current.CurrentPage is LoginPage);
            Assert.False(SystemConfiguration.SessionState.IsAuthenticated);
            Assert.Empty(Ioc.Resolve<IPlatformSettings>().GetValue(SystemConfiguration.SESSION_TOKEN_KEY));
        }

        [Fact]
        public void LogoutFromAPushedPage_NextSignInOpensHomeWithThatUsersStudents()
        {
            var login = LaunchToLogin();
            SignIn(login);
            StartTests.WaitFor(() => Shell.Current.CurrentPage is HomePage);
            // Logging out from a pushed page checks that the shell unwinds from a stack deeper
            // than home.
            Ioc.Resolve<INavigationService>().PushAsync(typeof(EditProfileViewModel)).Wait();
            StartTests.WaitFor(() => Shell.Current.CurrentPage is EditProfilePage);

            ((AppShellViewModel)Shell.Current.BindingContext).LogoutCommand.Execute(null);
            StartTests.WaitFor(() => Shell.Current.CurrentPage is LoginPage);
            // Signing in as noautopay must replace demo's parent and students rather than show
            // data left from the first session.
            SignIn(login, user: "noautopay");

            StartTests.WaitFor(() => Shell.Current.CurrentPage is HomePage);
            Assert.Equal("noautopay", SystemConfiguration.SessionState.Parent.LoginID);
            // The expected students come straight from the client with the new session token,
            // which gives a list to compare against the page.
            var students = Ioc.Resolve<IEndpointClient>().GetStudents(SystemConfiguration.SessionState.SecurityContext.SessionToken);
            // Home's own refresh waits for idle worker threads, which the test host never has (see HomeTests.SignIn).
            Ioc.Resolve<ITinyMessengerHub>().Publish(new RefreshHomeMessage(Shell.Current.CurrentPage));
            // SequenceEqual requires the same student SIDs in the same order as the client
            // returned them.
            StartTests.WaitFor(() => ((HomeViewModel)Shell.Current.CurrentPage.BindingContext).HomeItems?.Select(s => s.StudentSID).SequenceEqual(students.Select(s => s.StudentSID)) == true);
        }

        [Fact]
        public void WrongPassword_ShowsTheErrorOnTheLoginPage()
        {
            SignIn(LaunchToLogin(), "wrong");

            // The alert's message is the LoginResult name, so a failed login shows "Failed". The
            // page must stay the login page.
            StartTests.WaitFor(() => _alerts.Contains(nameof(LoginResult.Failed)));
            Assert.IsType<LoginPage>(Shell.Current.CurrentPage);
        }

        [Fact]
        public void Relaunch_WithASavedSession_OpensHome()
        {
            SignIn(LaunchToLogin());
            StartTests.WaitFor(() => Shell.Current.CurrentPage is HomePage);

            Relaunch();

            // The saved token survives Relaunch, so start-up restores the session and skips the
            // login page.
            StartTests.WaitFor(() => Shell.Current.CurrentPage is HomePage);
            Assert.True(SystemConfiguration.SessionState.IsAuthenticated);
        }

        [Fact]
        public void ActivityMadeAgain_WhileSignedIn_OpensHome()
        {
            SignIn(LaunchToLogin());
            StartTests.WaitFor(() => Shell.Current.CurrentPage is HomePage);

            // Android makes the activity again in the same process: the app's memory, with its session, stays.
            var shell = Shell.Current;
            // Start is called without Relaunch, so SessionState is kept. Waiting for a different
            // Shell instance proves the shell was rebuilt and still landed on home.
            StartTests.Start();

            StartTests.WaitFor(() => Shell.Current != shell && Shell.Current.CurrentPage is HomePage);
        }

        [Theory]
        [InlineData(FingerprintAuthenticationResultStatus.Succeeded, typeof(HomePage))]
        [InlineData(FingerprintAuthenticationResultStatus.Failed, typeof(LoginPage))]
        public void Relaunch_WithBiometricsOn_OpensWhatTheFingerprintAllows(FingerprintAuthenticationResultStatus scan, Type page)
        {
            var reader = (FingerprintReader)CrossFingerprint.Current;
            // The reader is made available before sign-in. The scan result is set only once home
            // is open, so it applies to the relaunch's scan and not to the first sign-in.
            reader.IsAvailable = true;
            SignIn(LaunchToLogin(), biometric: true);
            StartTests.WaitFor(() => Shell.Current.CurrentPage is HomePage);
            reader.ScanResult = scan;

            Relaunch();

            // The exact page type is compared: Succeeded must open HomePage, and Failed falls back
            // to LoginPage.
            StartTests.WaitFor(() => Shell.Current.CurrentPage?.GetType() == page);
        }

        /// <summary>Asks for a reset PIN for demo, then resets the password to newpass12 with the PIN given.</summary>
        private static LoginViewModel ResetPassword(string pin)
        {
            var login = LaunchToLogin();
            login.UserName = "demo";
            login.ForgotPasswordCommand.Execute(null);
            // ResetPasswordCommand only makes sense once the forgot-password request has put the
            // view model into reset mode, hence this wait.
            StartTests.WaitFor(() => login.IsResettingPassword);
            // The PIN chooses the branch: the tests' user store accepts "123456" and rejects
            // "000000".
            login.Pin = pin;
            login.NewPassword = "newpass12";
            login.ResetPasswordCommand.Execute(null);
            return login;
        }

        [Fact]
        public void ForgottenPassword_IsReset_AndTheNewOneSignsIn()
        {
            // The finally restores demo's password in the shared DummyUserManager, because every
            // other test signs in with "test12".
            try
            {
                var login = ResetPassword("123456");

                // Leaving reset mode and raising the PasswordResetSuccess alert together mark a
                // completed reset.
                StartTests.WaitFor(() => !login.IsResettingPassword);
                Assert.Contains("PasswordResetSuccess", _alerts);
                SignIn(login, "newpass12");
                StartTests.WaitFor(() => Shell.Current.CurrentPage is HomePage);
            }
            finally
            {
                DummyUserManager.Instance.Users["demo"] = "test12";
            }
        }

        [Fact]
        public void WrongPin_ShowsTheErrorAndKeepsThePassword()
        {
            var login = ResetPassword("000000");

            StartTests.WaitFor(() => _alerts.Contains("InvalidPin"));
            // A rejected PIN keeps the view model in reset mode and leaves demo's stored password
            // unchanged.
            Assert.True(login.IsResettingPassword);
            Assert.Equal("test12", DummyUserManager.Instance.Users["demo"]);
        }

        /// <summary>With biometrics chosen and a reader whose scan fails: the fresh sign-in is not scanned again.</summary>
        [Fact]
        public void LoginAwaitingMfa_OpensHomeAfterTheCode_WithoutTheMfaPageOrAFingerprint()
        {
            var reader = (FingerprintReader)CrossFingerprint.Current;
            reader.IsAvailable = true;
            // Because the scan always fails here, any fingerprint prompt on the way would stop at
            // login. Reaching home therefore shows that no prompt was made.
            reader.ScanResult = FingerprintAuthenticationResultStatus.Failed;
            var login = LaunchToLogin();
            // DispatchProxy.Create returns an IEndpointClient backed by MfaClient, and the cast
            // through object reaches its Inner field. It is registered before SignIn so the login
            // call goes through the proxy.
            var client = DispatchProxy.Create<IEndpointClient, MfaClient>();
            ((MfaClient)(object)client).Inner = Ioc.Resolve<IEndpointClient>();
            Ioc.Register(client);

            SignIn(login, biometric: true);
            StartTests.WaitFor(() => Shell.Current.CurrentPage is MFAPage);
            var mfa = (MFAViewModel)Shell.Current.CurrentPage.BindingContext;
            // Asking for an SMS code leaves a single MFAModel step, which must appear before the
            // code is entered.
            mfa.SendCodeCommand.Execute("sms");
            StartTests.WaitFor(() => mfa.Steps.Single() is MFAModel);
            mfa.Code = "123456";
            mfa.VerifyCommand.Execute(null);

            StartTests.WaitFor(() => Shell.Current.CurrentPage is HomePage);
            Assert.True(SystemConfiguration.SessionState.IsAuthenticated);
            Assert.NotNull(SystemConfiguration.SessionState.AssociatedDistricts);
            // The biometric choice made at login must survive the MFA detour.
            Assert.True(Ioc.Resolve<IPlatformSettings>().GetBooleanValue(SystemConfiguration.IS_BIOMETRIC_ENABLED_KEY));
            // The login section's navigation stack holds only its root page, so the MFA page was
            // not left pushed behind home.
            Assert.Single(Shell.Current.Items.SelectMany(i => i.Items).Single(section => section.CurrentItem?.Route == "loginpage").Stack);
        }

        [Fact]
        public void FlyoutEntry_OpensItsPage()
        {
            SignIn(LaunchToLogin());
            StartTests.WaitFor(() => Shell.Current.CurrentPage is HomePage);
            var shell = (AppShellViewModel)Shell.Current.BindingContext;
            Shell.Current.FlyoutIsPresented = true;
            // The menus are waited for only after the flyout is shown.
            StartTests.WaitFor(() => shell.Menus.Any());

            // The entry is found by its exact MenuText across all groups. Single fails if the text
            // is missing or repeated.
            shell.SelectMenuCommand.Execute(shell.Menus.SelectMany(g => g.Items).Single(m => m.MenuText == "WqJySARqbw"));

            StartTests.WaitFor(() => Shell.Current.CurrentPage is ManagePaymentMethodPage);
            // Choosing an entry must also close the flyout.
            Assert.False(Shell.Current.FlyoutIsPresented);
        }
    }
}
