// Stands in for Android.Content, Android.Content.PM, Android.Content.Res and Android.Util's runtime error of Xamarin.Android
// (Mono.Android): Context and its system services, Intent with its extras, shared preferences, the app's resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string KeyguardService = "keyguard";
        public const string NotificationService = "notification";

        static readonly Dictionary<string, Java.Lang.Object> SystemServices = new Dictionary<string, Java.Lang.Object>
        {
            [KeyguardService] = new Android.App.KeyguardManager(),
            [NotificationService] = new Android.App.NotificationManager(),
        };

        static readonly Dictionary<string, SharedPreferences> Preferences = new Dictionary<string, SharedPreferences>();

        static readonly Resources AppResources = new Resources();

        /// <summary>The one NotificationManager, KeyguardManager, ... of the device, or null for a service it lacks.</summary>
        public virtual Java.Lang.Object GetSystemService(string name) =>
            SystemServices.TryGetValue(name, out var service) ? service : null;

        /// <summary>The app's package: its entry assembly's name in lower case.</summary>
        public virtual string PackageName => Assembly.GetEntryAssembly()?.GetName().Name.ToLowerInvariant();

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual Resources Resources => AppResources;

        /// <summary>
        /// There is no other app to start: the intent is printed. As on Android, a context that is not an activity
        /// starts only an intent that runs as a new task.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            if (!(this is Android.App.Activity) && !intent.Flags.HasFlag(ActivityFlags.NewTask))
                throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag. Is this really what you want?");
            Console.WriteLine($"[Android] StartActivity {intent.Action} {intent.Data}");
        }

        /// <summary>Preferences kept in memory for as long as the process runs.</summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (Preferences)
            {
                if (!Preferences.TryGetValue(name, out var preferences))
                    Preferences[name] = preferences = new SharedPreferences();
                return preferences;
            }
        }
    }

    public class ContextWrapper : Context
    {
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        void Apply();
        bool Commit();
    }

    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public string GetString(string key, string defValue)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? (string)value : defValue;
        }

        public bool GetBoolean(string key, bool defValue)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? (bool)value : defValue;
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences _preferences;
            readonly Dictionary<string, object> _changes = new Dictionary<string, object>();

            public Editor(SharedPreferences preferences)
            {
                _preferences = preferences;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                _changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                _changes[key] = value;
                return this;
            }

            /// <summary>
            /// Apply writes at once, on the caller's thread; Android updates memory at once but
            /// writes storage in the background.
            /// </summary>
            public void Apply() => Commit();

            public bool Commit()
            {
                lock (_preferences._values)
                {
                    // A null string put removes the key, as on Android.
                    foreach (var change in _changes)
                    {
                        if (change.Value == null)
                            _preferences._values.Remove(change.Key);
                        else
                            _preferences._values[change.Key] = change.Value;
                    }
                }
                _changes.Clear();
                // Always true; Android's Commit returns false when the write to storage fails.
                return true;
            }
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        readonly List<string> _categories = new List<string>();

        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// packageContext is ignored and the target is kept as a Type, where Android stores a
        /// ComponentName of package and class.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public ICollection<string> Categories => _categories;

        /// <summary>Null until an extra is put, as on Android.</summary>
        public Bundle Extras { get; private set; }

        /// <summary>The activity class the intent names (its component), if any.</summary>
        public Type ComponentType { get; }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent AddCategory(string category)
        {
            _categories.Add(category);
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            (Extras ??= new Bundle()).Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            (Extras ??= new Bundle()).Put(name, value);
            return this;
        }

        public bool HasExtra(string name) => Extras?.ContainsKey(name) ?? false;

        public string GetStringExtra(string name) => Extras?.GetString(name);

        public int GetIntExtra(string name, int defaultValue) => Extras?.GetInt(name, defaultValue) ?? defaultValue;
    }

    public class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Util
{
    /// <summary>The runtime error Android throws at a call it refuses.</summary>
    public class AndroidRuntimeException : Exception
    {
        public AndroidRuntimeException(string message) : base(message)
        {
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources. An id is named through the app's generated <c>Resource.&lt;Type&gt;</c> constants,
    /// and its file is <c>Resources/&lt;type&gt;/&lt;name&gt;.*</c> beside the program (the packaged resources).
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        internal string GetResourceFile(int id)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }

                foreach (var type in types.Where(t => t.IsNested && t.DeclaringType.Name == "Resource"))
                {
                    var field = type.GetFields(BindingFlags.Public | BindingFlags.Static)
                        .FirstOrDefault(f => f.IsLiteral && f.FieldType == typeof(int) && (int)f.GetRawConstantValue() == id);
                    if (field == null)
                        continue;

                    var folder = Path.Combine(AppContext.BaseDirectory, "Resources", type.Name.ToLowerInvariant());
                    var file = Directory.Exists(folder) ? Directory.GetFiles(folder, field.Name + ".*").FirstOrDefault() : null;
                    return file ?? throw new NotFoundException($"Resource file {type.Name.ToLowerInvariant()}/{field.Name} not found in {folder}");
                }
            }

            throw new NotFoundException($"Resource ID #0x{id:x}");
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
