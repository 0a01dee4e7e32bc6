/*
 * Starts the Android app in-process the way the system would, by creating MainActivity and calling
 * OnCreate through Instrumentation. It gives the other test classes Launch, Start and WaitFor.
 * Launch first resets the in-memory session and clears the saved session token and biometric flag,
 * so the app starts as on a fresh phone; Start skips that reset. WaitFor polls a condition every
 * 50 ms for up to 30 seconds and then asserts it. RecordingClient puts itself in the IoC container
 * in front of the endpoint client to record calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Firebase.Messaging;
using Firebase.RemoteConfig;
using Microsoft.AppCenter.Crashes;
using SylaTra.Android;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Application.Views;
using TinyMessenger;
using Xamarin.Forms;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>The app started as the host starts it: the system creates MainActivity and runs OnCreate.</summary>
    public class StartTests
    {
        /// <summary>Launches the app as on a phone with nothing saved: no session, no saved sign-in.</summary>
        internal static MainActivity Launch()
        {
            SystemConfiguration.SessionState = new ApplicationSession();
            // When no platform settings are registered, nothing saved is cleared and Start runs
            // with whatever state exists.
            if (Ioc.TryResolve(out IPlatformSettings settings))
            {
                settings.SetValue(SystemConfiguration.SESSION_TOKEN_KEY, string.Empty);
                settings.SetBooleanValue(SystemConfiguration.IS_BIOMETRIC_ENABLED_KEY, false);
            }
            return Start();
        }

        /// <summary>Starts the app with what the phone has saved.</summary>
        internal static MainActivity Start()
        {
            var activity = new MainActivity { Intent = new Intent(Intent.ActionMain) };
            // A null saved-state bundle makes this a fresh creation of the activity, not a
            // restore.
            new Instrumentation().CallActivityOnCreate(activity, null);
            return activity;
        }

        internal static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // The condition is checked before sleeping, so an already true condition returns at
            // once; the limit allows about 600 polls (30 s / 50 ms).
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(30))
                Thread.Sleep(50);
            // Evaluated once more so a condition that turned true at the deadline still passes;
            // otherwise the assertion fails the test.
            Assert.True(condition());
        }

        /// <summary>Records the calls made on the app's IEndpointClient and passes them on.</summary>
        public class RecordingClient : DispatchProxy
        {
            /// <summary>
            /// Inner receives every forwarded call; Calls keeps each method name and its arguments
            /// in call order.
            /// </summary>
            public IEndpointClient Inner;
            public List<(string Name, object[] Args)> Calls = new List<(string, object[])>();

            /// <summary>Puts a TClient in front of the app's client, where the app resolves it, and returns it.</summary>
            public static TClient Register<TClient>() where TClient : RecordingClient
            {
                // Create builds a proxy type that derives from TClient and implements
                // IEndpointClient; the casts go through object because the compiler sees no
                // relation between the two.
                var client = (TClient)(object)Create<IEndpointClient, TClient>();
                // Inner is resolved before the Register below, otherwise the proxy would resolve
                // itself and forward every call back to itself.
                client.Inner = Ioc.Resolve<IEndpointClient>();
                Ioc.Register((IEndpointClient)(object)client);
                return client;
            }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                Calls.Add((targetMethod.Name, args));
                // The call is recorded before it is forwarded, so a call that throws still appears
                // in Calls.
                return targetMethod.Invoke(Inner, args);
            }
        }

        [Fact]
        public void Launch_ShowsLoginPage()
        {
            Launch();

            WaitFor(() => Shell.Current?.CurrentPage is LoginPage);
        }

        [Fact]
        public void LowBalancePush_BuildsNotificationWhoseTapPublishesTheMessage()
        {
            Launch();
            NotificationMessage received = null;
            // Subscribing after Launch uses the hub the launched app resolves.
            Ioc.Resolve<ITinyMessengerHub>().Subscribe<NotificationMessage>(m => received = m);

            new SelrozoFirebaseMessagingService().OnMessageReceived(new RemoteMessage("test",
                new Dictionary<string, string> { { "msg", "Balance low" }, { "type", "LowBalance" }, { "studentKey", "S1" } }));
            var notification = ((NotificationManager)global::Android.App.Application.Context.GetSystemService(Context.NotificationService)).LastNotification;
            // Sending the content intent simulates the tap; received is only checked after it.
            notification.ContentIntent.Send();

            Assert.Equal("Balance low", notification.ContentText);
            Assert.Equal(PushNotificationType.LowBalance, received.NotificationType);
            Assert.Equal("S1", received.Parameters["studentKey"]);
        }

        [Fact]
        public void NewToken_ReachesRegisterForPushNotifications()
        {
            Launch();
            // Registered after Launch, so the proxy wraps the client the launched app set up.
            var client = RecordingClient.Register<RecordingClient>();

            new SelrozoFirebaseMessagingService().OnNewToken("token-1");

            var call = client.Calls.Single(c => c.Name == nameof(IEndpointClient.RegisterForPushNotifications));
            Assert.Equal("token-1", call.Args[0]);
        }

        [Fact]
        public void NotificationSettings_OpenFromTheApplicationContext()
        {
            Launch();

            // Passes as long as GoToSettings does not throw.
            Ioc.Resolve<IPlatformNotificationsRegistrar>().GoToSettings();
        }

        [Fact]
        public void ConfigStatePush_FetchesAndActivatesRemoteConfig()
        {
            Launch();
            // The value is placed on the remote side only, so GetString returns it once the push
            // has made the app fetch and activate.
            FirebaseRemoteConfig.Instance.RemoteValues["greeting"] = "hello";

            new SelrozoFirebaseMessagingService().OnMessageReceived(new RemoteMessage("test", new Dictionary<string, string> { { "CONFIG_STATE", "1" } }));

            WaitFor(() => FirebaseRemoteConfig.Instance.GetString("greeting") == "hello");
        }

        [Fact]
        public void ViewModelError_IsTrackedByTheCrashLogger()
        {
            Launch();
            var error = new InvalidOperationException("view model failed");

            BaseFormsViewModel.CrashLogger.LogException(error);

            // The comparison is by reference: the very exception instance must reach the tracked
            // errors.
            Assert.Contains(Crashes.TrackedErrors, report => report.Exception == error);
        }
    }
}
