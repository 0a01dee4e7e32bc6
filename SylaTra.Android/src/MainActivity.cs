/*
 * Android launcher activity for the app. OnCreate first sets up Xamarin.Forms and Firebase,
 * creates the notification channel on Android 8 and later, and stores itself as the current
 * activity for the fingerprint plugin. It then registers the platform services in Ioc and only
 * after that loads App, so App finds the services already registered. Because the launch mode is
 * SingleTop, a notification tapped while this activity is on top arrives through OnNewIntent
 * instead of creating a new instance.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Firebase;
using Plugin.Fingerprint;
using SylaTra.Android.PlatformSpecific;
using SylaTra.Application.Android;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using TinyMessenger;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SylaTra.Android
{
    /// <summary>
    /// The launcher activity: registers the platform services, then loads the app. A tapped notification
    /// arrives here (OnCreate, or OnNewIntent while running) and is handed to the hub as a NotificationMessage.
    /// </summary>
    [Activity(Label = "SylaTra", MainLauncher = true, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Id of the notification channel created in OnCreate; a notification posted on Android 8
        /// or later must name this same id to be shown on the channel.
        /// </summary>
        public const string CHANNEL_ID = "SylaTraNotifications";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);
            FirebaseApp.InitializeApp(this);
            // Notification channels exist only from API level 26 (O), so older versions skip this
            // block and post without a channel.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var notificationManager = (NotificationManager)GetSystemService(NotificationService);
                notificationManager.CreateNotificationChannel(new NotificationChannel(CHANNEL_ID, "SylaTra", NotificationImportance.Default));
            }

            AndroidActivity.Activity = this;
            // The resolver reads AndroidActivity.Activity each time it is called, so it always
            // returns whatever activity is stored there at that moment.
            CrossFingerprint.SetCurrentActivityResolver(() => AndroidActivity.Activity);

            Ioc.Register<ICrashLogger>(new CrashLogger());
            Ioc.Register<IPlatformSettings>(new PlatformSettings());
            // Global.Settings must already hold the application settings, because the chat
            // settings are read once, here, when the provider is created.
            Ioc.Register<IChatProvider>(new ChatProvider(Global.Settings.ApplicationSettings.ChatSettings, this));
            Ioc.Register<IPlatformNotificationsRegistrar>(new NotificationsRegistrar());
            Ioc.Register<IBiometricAuthenticationService>(new BiometricAuthenticationService(this));
            Ioc.Register<IRemoteConfigurationService>(new RemoteConfigurationService());

            LoadApplication(new App());
            // Runs after LoadApplication, so the message is published only once the app has been
            // loaded.
            HandleNotificationIntent(Intent);
        }

        /// <summary>
        /// The back key: a shown page that overrides the back button runs its own action; else Xamarin.Forms takes the key.
        /// </summary>
        public override void OnBackPressed()
        {
            var shell = Shell.Current;
            // A modal page on top takes precedence over the shell's current page, so the modal's
            // override applies even when the page beneath it also has one. With no shell, the
            // default back handling runs.
            if ((shell?.Navigation.ModalStack.LastOrDefault() ?? shell?.CurrentPage) is BaseContentPage page && page.EnableBackButtonOverride)
                page.CustomBackButtonAction?.Invoke();
            else
                base.OnBackPressed();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            HandleNotificationIntent(intent);
        }

        private void HandleNotificationIntent(Intent intent)
        {
            // Only intents whose intentTrigger extra is "notification" go on; a null intent or any
            // other launch returns here.
            if (intent?.GetStringExtra("intentTrigger") != "notification")
                return;

            // When notificationType is missing or names no member, TryParse leaves the enum's
            // default value, and the message is still published with that value.
            Enum.TryParse(intent.GetStringExtra("notificationType"), out PushNotificationType notificationType);
            // Only studentKey is passed on in Parameters, and its value is null when the intent
            // lacks that extra.
            Ioc.Resolve<ITinyMessengerHub>().Publish(new NotificationMessage(this)
            {
                NotificationType = notificationType,
                Parameters = new Dictionary<string, string> { { "studentKey", intent.GetStringExtra("studentKey") } }
            });
        }
    }
}
