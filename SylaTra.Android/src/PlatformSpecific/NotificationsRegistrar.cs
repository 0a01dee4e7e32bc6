using Firebase.Messaging;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Logging;
using System;
using System.Linq;
using AApplication = Android.App.Application;
using FirebaseApp = Firebase.FirebaseApp;


namespace SylaTra.Android.PlatformSpecific
{
    /// <summary>
    /// A notifications registrar class for Android platform specific notifications.
    /// </summary>
    public class NotificationsRegistrar : NotificationsRegistrarBase
    {
        /// <summary>
        /// The context
        /// </summary>
        private readonly global::Android.Content.Context _context = AApplication.Context;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationsRegistrar"/> class.
        /// </summary>
        public NotificationsRegistrar()
            : base("fcmv1")
        {
        }

        /// <summary>
        /// Registers the platform Asynchronously.
        /// </summary>
        /// <returns></returns>
        public async override System.Threading.Tasks.Task Register(bool forceRefresh = false)
        {
            var token = await FirebaseMessaging.Instance.GetToken();
            Register($"{token}");
        }
        
        /// <summary>
        /// Registers the specified token.
        /// </summary>
        /// <param name="token">The token.</param>
        public override void Register(string token)
        {
            try
            {
                // Only registers when the default Firebase app is initialised, since no push token
                // can be used without it.
                bool isPushApplicationInstalled = FirebaseApp.GetApps(_context).Any(x => x.Name == "[DEFAULT]");

                if (!isPushApplicationInstalled)
                    return;

                if (!string.IsNullOrEmpty(token))
                {
                    Registered(token);
                }
            }
            catch (Exception ex)
            {
                // Registration errors are logged and swallowed so that app startup continues.
                Log.Error(ex.Message);
                Log.Error(ex.StackTrace);
            }
        }


        /// <summary>
        /// Un registers from the platform.
        /// </summary>
        public override void UnRegister()
        {
            try
            {
                // need to do unreg from server in a task so it doesn't deadlock
                // since this unreg method is called during sleep()
                System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        Unregistered();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex.Message);
                        Log.Error(ex.StackTrace);
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                Log.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Goes to settings.
        /// </summary>
        public override void GoToSettings()
        {
            using var intent = new global::Android.Content.Intent(global::Android.Provider.Settings.ActionApplicationDetailsSettings);
            intent.SetData(global::Android.Net.Uri.Parse("package:" + _context.PackageName));
            // Starting from the application context, which Android allows only for an intent that
            // runs as a new task.
            intent.AddFlags(global::Android.Content.ActivityFlags.NewTask);
            _context.StartActivity(intent);
        }

        /// <summary>
        /// Indicates whether device allows push notifications.
        /// </summary>
        /// <value>
        /// A value indicating whether Push Notifications are allowed is true or false.
        /// </value>
        public override bool PushNotificationsAllowed => true;  // push notifications permission are always granted for Android devices.

        /// <summary>
        /// Gets a value indicating whether remote notifications are enabled.
        /// </summary>
        public override bool IsRemoteNotificationsEnabled => true;  // remote notifications are always enabled for Android devices.
    }
}
