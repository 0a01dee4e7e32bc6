/*
 * Handles Firebase Cloud Messaging events for the app. A message whose data holds "CONFIG_STATE"
 * triggers a remote configuration fetch and activation; any other message becomes a local
 * notification built from its "msg" value. A low-balance message that also carries a student key
 * gets a notification whose tap reopens MainActivity with that key and extras added, while others
 * get a plain notification that opens MainActivity. A refreshed token subscribes the device to the
 * "PUSH_RC" topic and is passed to the notifications registrar, if one can be resolved.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Messaging;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace SylaTra.Android
{
    /// <summary>
    /// Not exported, so only the app and Firebase inside it deliver these intents; DirectBootAware
    /// lets it run before the user unlocks the device after boot.
    /// </summary>
    [Service(DirectBootAware = true, Exported = false, Enabled = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT", "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class SelrozoFirebaseMessagingService : FirebaseMessagingService
    {
        private const string NotificationTitle = "SylaTra";

        // Keys read from the message data payload.
        private const string MessageKey = "msg";
        private const string StudentKey = "studentKey";
        private const string NotificationTypeKey = "type";

        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug($"Notification Received From: {message.From}");
            
            // Configuration messages never produce a notification.
            if (message.Data != null && message.Data.ContainsKey("CONFIG_STATE"))
            {
                Global.RemoteConfig.FetchAndActivate();
            }
            else
            {
                SendNotification(message.Data);
            }
        }
        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);
            Log.Debug("[SelrozoFirebaseMessagingService] Refreshed Token received.");
            // The topic subscription is repeated every time a new token arrives.
            FirebaseMessaging.Instance.SubscribeToTopic("PUSH_RC");
            SendRegistrationToServer(token);
        }

        private void SendNotification(IDictionary<string, string> data)
        {

            // Messages without data or without a "msg" entry are dropped without a notification.
            if (data == null) return;
            if (!data.ContainsKey(MessageKey)) return;

            var messageBody = data[MessageKey];


            if (data.ContainsKey(NotificationTypeKey)) {

                // If parsing fails, notificationType keeps the enum's default value instead of
                // throwing.
                Enum.TryParse(data[NotificationTypeKey], out PushNotificationType notificationType);

                // A low-balance type without a student key falls through to the default
                // notification.
                if (notificationType == PushNotificationType.LowBalance && data.ContainsKey(StudentKey))
                {
                    CreateLowBalanceNotification(messageBody, data[StudentKey]);
                    return;

                }
            }

            CreateDefaultNotification(messageBody);
        }



        static void SendRegistrationToServer(string token)
        {
            // If no registrar is registered, the new token is not passed on.
            if(Ioc.TryResolve(out IPlatformNotificationsRegistrar registrar))
            {
                registrar.Registered(token);
            }
        }


        void CreateDefaultNotification(string desc)
        {
            var notificationId = GetRandomInt();

            var intent = new Intent(this, typeof(MainActivity));
            // Request code 0 with an identical intent means every default notification resolves to
            // the same PendingIntent.
            var pendingIntent = PendingIntent.GetActivity(
                this, 0,
                intent,
                PendingIntentFlags.Immutable);
            CreateNotification(notificationId, desc, pendingIntent);
        }

        void CreateLowBalanceNotification(string desc, string studentKey)
        {
            var notificationId = GetRandomInt();

            //Intent intent makes Pending Intent behave differently. Had to add main / launcher aspect here.
            //This accomplishes the behavior you would expect from launching app using the app icon.
            //The launch flags combination cause the onResume to fire.
            var intent = new Intent(this, typeof(MainActivity));
            // With SingleTop and ClearTop, an existing MainActivity at the top of the stack
            // receives this intent rather than a new instance being created.
            intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            intent.SetAction(Intent.ActionMain);
            intent.AddCategory(Intent.CategoryLauncher);
            // The extras carry the notification id, the trigger, the type and the student key to
            // MainActivity.
            intent.PutExtra("notificationId", notificationId);
            intent.PutExtra("intentTrigger", "notification");
            intent.PutExtra("notificationType", PushNotificationType.LowBalance.ToString());
            intent.PutExtra(StudentKey, studentKey);

            // Using notificationId as the request code gives each low-balance notification its own
            // PendingIntent, so one notification's student key is not reused for another.
            var pendingIntent = PendingIntent.GetActivity(
                this, notificationId,
                intent,
                PendingIntentFlags.Immutable);
            CreateNotification(notificationId, desc, pendingIntent);
        }


        // Turns four cryptographically random bytes into an Int32, so an id can be any int value,
        // negative ones included.
        private static int GetRandomInt()
        {
            using (var rng = new RNGCryptoServiceProvider())
            {
                var bytes = new byte[4];
                rng.GetBytes(bytes);
                return BitConverter.ToInt32(bytes, 0);
            }
        }

        private void CreateNotification(int notificationId, string desc, PendingIntent pendingIntent)
        {
            var notificationManager = GetSystemService(NotificationService) as NotificationManager;

            // The logo is decoded each time and used as the large icon on both branches.
            var iconBitmap = global::Android.Graphics.BitmapFactory.DecodeResource(Resources, Resource.Mipmap.selrozo_logo);

            // Check our OS version
            if (global::Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Using pre-Android O so use the Notification class and skip channels.
                using (var builder = new Notification.Builder(this)
                        .SetContentText(desc)
                        .SetContentTitle(NotificationTitle)
                        .SetSmallIcon(GetNotificationIcon())
                        .SetLargeIcon(iconBitmap)
                        .SetDefaults(NotificationDefaults.All)
                        .SetAutoCancel(true)
                        .SetContentIntent(pendingIntent))
                {
                    notificationManager?.Notify(notificationId, builder.Build());
                }
            }
            else
            {
                // Using Android O or higher so use the Notification class with support for channels
                using (var builder = new Notification.Builder(this, MainActivity.CHANNEL_ID)
                        .SetContentText(desc)
                        .SetContentTitle(NotificationTitle)
                        .SetSmallIcon(GetNotificationIcon())
                        .SetLargeIcon(iconBitmap)
                        .SetAutoCancel(true)
                        .SetContentIntent(pendingIntent))
                {
                    // On Android O and later the channel named by MainActivity.CHANNEL_ID decides
                    // sound and vibration; NotificationDefaults.All is set only on the older
                    // branch.
                    notificationManager?.Notify(notificationId, builder.Build());
                }
            }
        }

        private static int GetNotificationIcon()
        {
            if (global::Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            {
                //Don't want to crash app if OS is not defined for user
                return Resource.Mipmap.selrozo_logo;
            }

            // From Lollipop on, the status bar uses the separate notification drawable rather than
            // the launcher logo.
            return Resource.Drawable.ic_stat_selrozo_notification;
        }
    }
}
