// Stands in for the Firebase bindings (Xamarin.Firebase.Common, .Messaging, .Config): the initialised apps,
// cloud messaging (a token of its own until the server gives a new one, subscribed topics recorded) and remote
// config (defaults from the app's xml resource, values the console publishes, fetched and activated). Nothing is
// sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Gms.Tasks;

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        static readonly List<FirebaseApp> Apps = new List<FirebaseApp>();

        FirebaseApp(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>Initialises the default app, once.</summary>
        public static FirebaseApp InitializeApp(Context context)
        {
            lock (Apps)
            {
                var app = Apps.FirstOrDefault(a => a.Name == "[DEFAULT]");
                if (app == null)
                    Apps.Add(app = new FirebaseApp("[DEFAULT]"));
                return app;
            }
        }

        public static IList<FirebaseApp> GetApps(Context context)
        {
            lock (Apps)
                return Apps.ToList();
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessaging : Java.Lang.Object
    {
        string _token = Guid.NewGuid().ToString("N");
        readonly List<string> _topics = new List<string>();

        FirebaseMessaging()
        {
        }

        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        /// <summary>The topics subscribed to.</summary>
        public IReadOnlyList<string> Topics
        {
            get
            {
                lock (_topics)
                    return _topics.ToList();
            }
        }

        /// <summary>This install's registration token, the newest one.</summary>
        public Task GetToken() => Task.FromResult(new Java.Lang.JavaString(_token));

        /// <summary>The server gives this install a new token: it is kept, then handed to the app's messaging service.</summary>
        public void NewToken(string token, FirebaseMessagingService service)
        {
            _token = token;
            service.OnNewToken(token);
        }

        public Task SubscribeToTopic(string topic)
        {
            lock (_topics)
            {
                if (!_topics.Contains(topic))
                    _topics.Add(topic);
            }
            Console.WriteLine($"[FirebaseMessaging] subscribed to {topic}");
            return Task.FromResult(null);
        }
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }
    }

    /// <summary>A message from the messaging server: its sender and its data payload.</summary>
    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(string from, IDictionary<string, string> data)
        {
            From = from;
            Data = data;
        }

        public string From { get; }

        public IDictionary<string, string> Data { get; }
    }
}

namespace Firebase.RemoteConfig
{
    public class FirebaseRemoteConfigSettings : Java.Lang.Object
    {
        FirebaseRemoteConfigSettings(long minimumFetchIntervalInSeconds)
        {
            MinimumFetchIntervalInSeconds = minimumFetchIntervalInSeconds;
        }

        public long MinimumFetchIntervalInSeconds { get; }

        public class Builder : Java.Lang.Object
        {
            long _minimumFetchIntervalInSeconds = 12 * 60 * 60;

            public Builder SetMinimumFetchIntervalInSeconds(long duration)
            {
                _minimumFetchIntervalInSeconds = duration;
                return this;
            }

            public FirebaseRemoteConfigSettings Build() => new FirebaseRemoteConfigSettings(_minimumFetchIntervalInSeconds);
        }
    }

    /// <summary>
    /// Remote config: GetString answers the activated value, else the default, else "". The console's values
    /// are <see cref="RemoteValues"/>; a fetch copies them (unless fetched within the interval) and
    /// Activate makes the fetched values the active ones.
    /// </summary>
    public class FirebaseRemoteConfig : Java.Lang.Object
    {
        readonly object _lock = new object();
        Dictionary<string, string> _defaults = new Dictionary<string, string>();
        Dictionary<string, string> _fetched;
        Dictionary<string, string> _active = new Dictionary<string, string>();
        DateTime _lastFetch = DateTime.MinValue;

        FirebaseRemoteConfig()
        {
        }

        public static FirebaseRemoteConfig Instance { get; } = new FirebaseRemoteConfig();

        /// <summary>The values published on the console (the server side).</summary>
        public IDictionary<string, string> RemoteValues { get; } = new Dictionary<string, string>();

        /// <summary>The settings' interval governs fetches that name none; the code always names one.</summary>
        public Task SetConfigSettingsAsync(FirebaseRemoteConfigSettings settings) => Task.FromResult(null);

        /// <summary>Loads the defaults from an xml resource (a defaultsMap of entry key/value pairs).</summary>
        public Task SetDefaultsAsync(int resourceId)
        {
            try
            {
                var file = Android.App.Application.Context.Resources.GetResourceFile(resourceId);
                var defaults = XDocument.Load(file).Root.Elements("entry")
                    .ToDictionary(e => (string)e.Element("key"), e => (string)e.Element("value") ?? "");
                lock (_lock)
                    _defaults = defaults;
                return Task.FromResult(null);
            }
            catch (Exception e)
            {
                return new Task(System.Threading.Tasks.Task.FromException<Java.Lang.Object>(e));
            }
        }

        public Task FetchAsync(long minimumFetchIntervalInSeconds)
        {
            lock (_lock)
            {
                if (DateTime.UtcNow - _lastFetch >= TimeSpan.FromSeconds(minimumFetchIntervalInSeconds))
                {
                    _fetched = new Dictionary<string, string>(RemoteValues);
                    _lastFetch = DateTime.UtcNow;
                }
            }
            return Task.FromResult(null);
        }

        /// <summary>Makes the fetched values active; the result tells whether there were any to activate.</summary>
        public Task Activate()
        {
            lock (_lock)
            {
                var activated = _fetched != null;
                if (activated)
                {
                    _active = _fetched;
                    _fetched = null;
                }
                return Task.FromResult(new Java.Lang.Boolean(activated));
            }
        }

        public string GetString(string key)
        {
            lock (_lock)
                return _active.TryGetValue(key, out var value) || _defaults.TryGetValue(key, out value) ? value : "";
        }
    }
}
