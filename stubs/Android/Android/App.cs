// Stands in for Android.App of Xamarin.Android (Mono.Android): Application, Activity and Service as contexts,
// Instrumentation (how the host plays the system and drives an activity's lifecycle), KeyguardManager,
// AlertDialog, notifications (NotificationManager keeps and prints what it is given), PendingIntent (keeps its
// intent, so a tap can be played) and the manifest attributes.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        static readonly Application Instance = new Application();

        /// <summary>The application context.</summary>
        public static Context Context => Instance;
    }

    public class Activity : ContextWrapper
    {
        /// <summary>The activity the system last created (the running one).</summary>
        internal static Activity Current { get; set; }

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        /// <summary>The intent that started the activity.</summary>
        public Intent Intent { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        /// <summary>The back key that nothing took: Android leaves the activity (the app goes to the background); here it is printed.</summary>
        public virtual void OnBackPressed() => Console.WriteLine("[Activity] back: nothing to go back to, the app leaves the screen");

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        internal void PerformResume() => OnResume();

        internal void PerformPause() => OnPause();
    }

    /// <summary>The system's calls into an activity; the host uses it to play the device.</summary>
    public class Instrumentation : Java.Lang.Object
    {
        public virtual void CallActivityOnCreate(Activity activity, Bundle icicle)
        {
            Activity.Current = activity;
            activity.PerformCreate(icicle);
        }

        public virtual void CallActivityOnNewIntent(Activity activity, Intent intent) => activity.PerformNewIntent(intent);

        public virtual void CallActivityOnResume(Activity activity) => activity.PerformResume();

        public virtual void CallActivityOnPause(Activity activity) => activity.PerformPause();
    }

    public class Service : ContextWrapper
    {
    }

    /// <summary>The headless device has no lock screen.</summary>
    public class KeyguardManager : Java.Lang.Object
    {
        public bool IsKeyguardSecure => false;
    }

    /// <summary>A dialog on the screen; shown and dismissed dialogs are printed.</summary>
    public class AlertDialog : Java.Lang.Object
    {
        readonly List<(string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons = new List<(string, EventHandler<DialogClickEventArgs>)>();
        string _title;

        AlertDialog()
        {
        }

        public bool IsShowing { get; private set; }

        /// <summary>The view is not drawn: the title and buttons are what is printed.</summary>
        public void SetView(View view)
        {
        }

        public void SetTitle(string title) => _title = title;

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => _buttons.Add((text, handler));

        /// <summary>There is no back key or outside touch to cancel with.</summary>
        public void SetCancelable(bool flag)
        {
        }

        public void Show()
        {
            IsShowing = true;
            Console.WriteLine($"[AlertDialog] {_title} {string.Join(" ", _buttons.ConvertAll(b => $"({b.Text})"))}");
        }

        public void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            Console.WriteLine($"[AlertDialog] {_title} dismissed");
        }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context)
            {
            }

            public AlertDialog Create() => new AlertDialog();
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        All = -1,
    }

    public enum NotificationImportance
    {
        Default = 3,
        High = 4,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }

        public string Description { get; set; }
    }

    /// <summary>A built notification; what it shows and the intent its tap sends.</summary>
    public class Notification : Java.Lang.Object
    {
        Notification()
        {
        }

        public string ChannelId { get; private set; }

        public string ContentTitle { get; private set; }

        public string ContentText { get; private set; }

        public int SmallIcon { get; private set; }

        public Bitmap LargeIcon { get; private set; }

        public NotificationDefaults Defaults { get; private set; }

        public bool AutoCancel { get; private set; }

        public PendingIntent ContentIntent { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly Notification _notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId)
            {
                _notification.ChannelId = channelId;
            }

            public Builder SetContentText(string text)
            {
                _notification.ContentText = text;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                _notification.ContentTitle = title;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                _notification.SmallIcon = icon;
                return this;
            }

            public Builder SetLargeIcon(Bitmap icon)
            {
                _notification.LargeIcon = icon;
                return this;
            }

            public Builder SetDefaults(NotificationDefaults defaults)
            {
                _notification.Defaults = defaults;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                _notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                _notification.ContentIntent = intent;
                return this;
            }

            public Notification Build() => _notification;
        }
    }

    /// <summary>
    /// The device's notification shade: it keeps and prints the notifications it is given. As on Android O and
    /// later, a notification for a channel that was never created is dropped.
    /// </summary>
    public class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();
        readonly Dictionary<int, Notification> _notifications = new Dictionary<int, Notification>();

        internal NotificationManager()
        {
        }

        /// <summary>The last notification shown.</summary>
        public Notification LastNotification { get; private set; }

        /// <summary>The notifications shown, by id.</summary>
        public IReadOnlyDictionary<int, Notification> Notifications => _notifications;

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (_channels)
                _channels[channel.Id] = channel;
        }

        public void Notify(int id, Notification notification)
        {
            lock (_channels)
            {
                if (notification.ChannelId != null && !_channels.ContainsKey(notification.ChannelId))
                {
                    Console.WriteLine($"[Notification {id}] dropped: no channel {notification.ChannelId}");
                    return;
                }
            }

            lock (_notifications)
            {
                _notifications[id] = notification;
                LastNotification = notification;
            }
            Console.WriteLine($"[Notification {id}] {notification.ContentTitle}: {notification.ContentText}");
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 0x04000000,
    }

    /// <summary>An intent handed to the system to send later, e.g. when its notification is tapped.</summary>
    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        /// <summary>The intent it sends, with its extras.</summary>
        public Intent Intent { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(intent);

        /// <summary>Sends the intent: the running activity of the intent's class receives it as a new intent.</summary>
        public void Send()
        {
            var activity = Activity.Current;
            if (activity != null && (Intent.ComponentType == null || Intent.ComponentType.IsInstanceOfType(activity)))
                new Instrumentation().CallActivityOnNewIntent(activity, Intent);
            else
                Console.WriteLine($"[PendingIntent] no running activity for {Intent.ComponentType}");
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool Exported { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool DirectBootAware { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }
}
