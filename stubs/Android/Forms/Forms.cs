// Stands in for Xamarin.Forms.Platform.Android (the Android platform of Xamarin.Forms): Forms.Init installs a
// headless platform (Device.PlatformServices, device info, the system styles) and FormsAppCompatActivity hosts
// the Application. Nothing is rendered; the host reads the page tree. The platform fetches nothing from the network.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            if (IsInitialized)
                return;

            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResourcesProvider>();
            IsInitialized = true;
        }
    }

    /// <summary>
    /// The platform services without a screen: main-thread work is queued to the main looper (where none was
    /// started, as in the tests that start the app on their own thread, it runs at once on the calling thread),
    /// timers run on the thread pool, animations finish at once, and named sizes are Android's.
    /// </summary>
    sealed class HeadlessPlatformServices : IPlatformServices
    {
        readonly IsolatedStorage _storage = new IsolatedStorage();

        public bool IsInvokeRequired => Platform.Android.MainLooper.Started?.IsMainThread == false;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            if (Platform.Android.MainLooper.Started is { } looper)
                looper.Post(_ => action(), null);
            else
                action();
        }

        public Ticker CreateTicker() => new HeadlessTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using var md5 = MD5.Create();
            return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>The headless device has no network: no image or stream is fetched.</summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            Console.WriteLine($"[Forms] not fetched: {uri}");
            return Task.FromResult<Stream>(null);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => _storage;

        public void OpenUriAction(Uri uri) => Console.WriteLine($"[Forms] open {uri}");

        /// <summary>Calls back after each interval, on the main thread, until the callback returns false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }));
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => Console.WriteLine("[Forms] quit");

        /// <summary>No native view measures itself: every view asks for a plain 100 x 40, within the constraints.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(100, widthConstraint), Math.Min(40, heightConstraint)));
    }

    /// <summary>A phone screen of 360 x 640 at scale 1, upright.</summary>
    sealed class HeadlessDeviceInfo : DeviceInfo
    {
        public HeadlessDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(360, 640);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 1;
    }

    /// <summary>Animations are off (as with the system's animation setting off): they jump to their end.</summary>
    sealed class HeadlessTicker : Ticker
    {
        Timer _timer;

        public override bool SystemEnabled => false;

        protected override void EnableTimer() =>
            _timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>The styles that Device.Styles names, as plain label styles.</summary>
    sealed class HeadlessSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary
        {
            [Device.Styles.TitleStyleKey] = LabelStyle(NamedSize.Title),
            [Device.Styles.SubtitleStyleKey] = LabelStyle(NamedSize.Subtitle),
            [Device.Styles.BodyStyleKey] = LabelStyle(NamedSize.Body),
            [Device.Styles.ListItemTextStyleKey] = LabelStyle(NamedSize.Medium),
            [Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(NamedSize.Small),
            [Device.Styles.CaptionStyleKey] = LabelStyle(NamedSize.Caption),
        };

        static Style LabelStyle(NamedSize size) => new Style(typeof(Label))
        {
            Setters = { new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(size, typeof(Label)) } },
        };
    }

    /// <summary>The app's storage, in memory for as long as the process runs.</summary>
    sealed class IsolatedStorage : IIsolatedStorageFile
    {
        readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        readonly Dictionary<string, DateTimeOffset> _written = new Dictionary<string, DateTimeOffset>();
        readonly HashSet<string> _directories = new HashSet<string>();

        public Task CreateDirectoryAsync(string path)
        {
            lock (_files)
                _directories.Add(path);
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            lock (_files)
                return Task.FromResult(_directories.Contains(path));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            lock (_files)
                return Task.FromResult(_files.ContainsKey(path));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            lock (_files)
                return Task.FromResult(_written.TryGetValue(path, out var time) ? time : default);
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            OpenFileAsync(path, mode, access, FileShare.None);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            lock (_files)
            {
                var exists = _files.TryGetValue(path, out var content);
                if (!exists && (mode == FileMode.Open || mode == FileMode.Truncate))
                    throw new FileNotFoundException(path);
                if (exists && mode == FileMode.CreateNew)
                    throw new IOException($"{path} exists");

                var stream = new FileStream(this, path, access != FileAccess.Read);
                if (exists && mode != FileMode.Create && mode != FileMode.Truncate)
                {
                    stream.Write(content, 0, content.Length);
                    stream.Position = mode == FileMode.Append ? stream.Length : 0;
                }
                return Task.FromResult<Stream>(stream);
            }
        }

        /// <summary>A file's content while open; it is stored when the stream is closed.</summary>
        sealed class FileStream : MemoryStream
        {
            readonly IsolatedStorage _storage;
            readonly string _path;
            readonly bool _writing;

            public FileStream(IsolatedStorage storage, string path, bool writing)
            {
                _storage = storage;
                _path = path;
                _writing = writing;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && _writing)
                {
                    lock (_storage._files)
                    {
                        _storage._files[_path] = ToArray();
                        _storage._written[_path] = DateTimeOffset.Now;
                    }
                }
                base.Dispose(disposing);
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The main thread, as Android's main looper: one thread that runs the work queued to it, in turn. It is that
    /// thread's synchronization context, so work that awaits there goes on there.
    /// </summary>
    public sealed class MainLooper : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread _thread;

        static readonly Lazy<MainLooper> _current = new Lazy<MainLooper>(() => new MainLooper());

        /// <summary>The main looper; the first call starts it (the host does, before it starts the app).</summary>
        public static MainLooper Current => _current.Value;

        internal static MainLooper Started => _current.IsValueCreated ? _current.Value : null;

        MainLooper()
        {
            _thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                    callback(state);
            }) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == _thread;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

        /// <summary>Runs the work on the main thread and waits for it; its exception is thrown to the caller.</summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            ExceptionDispatchInfo error = null;
            using var done = new ManualResetEventSlim();
            Post(_ =>
            {
                try
                {
                    d(state);
                }
                catch (Exception ex)
                {
                    error = ExceptionDispatchInfo.Capture(ex);
                }
                done.Set();
            }, null);
            done.Wait();
            error?.Throw();
        }

        public T Send<T>(Func<T> work)
        {
            T result = default;
            Send(_ => result = work(), null);
            return result;
        }
    }

    /// <summary>
    /// The activity that hosts a Xamarin.Forms Application. In place of renderers it does what they do for the
    /// page tree: every element put on screen is platform-enabled (so alerts are sent), the main page appears
    /// and disappears as it is set and replaced, and a Shell's current content page is created when the Shell
    /// shows it (as its section renderer does), which makes that page appear.
    /// </summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application _application;
        Page _mainPage;
        bool _paused;

        /// <summary>Makes the app the current one, starts it and shows its main page.</summary>
        protected void LoadApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Application.Current = application;
            application.DescendantAdded += (sender, e) => Enable(e.Element);
            application.ModalPushing += (sender, e) => Enable(e.Modal);
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    SetMainPage(application.MainPage);
            };
            application.SendStart();
            SetMainPage(application.MainPage);
        }

        void SetMainPage(Page page)
        {
            if (_mainPage == page)
                return;

            if (_mainPage is Shell oldShell)
                oldShell.PropertyChanged -= OnShellPropertyChanged;
            if (_mainPage != null)
                ((IPageController)_mainPage).SendDisappearing();

            _mainPage = page;
            if (page == null)
                return;

            Enable(page);
            if (page is Shell shell)
            {
                shell.PropertyChanged += OnShellPropertyChanged;
                ShowShellContent(shell);
            }
            ((IPageController)page).SendAppearing();
        }

        void OnShellPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Shell.CurrentStateProperty.PropertyName || e.PropertyName == Shell.CurrentItemProperty.PropertyName)
                ShowShellContent((Shell)sender);
        }

        static void ShowShellContent(Shell shell)
        {
            if (shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
                content.GetOrCreateContent();
        }

        static void Enable(Element element)
        {
            if (element is VisualElement visualElement)
                visualElement.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)element).LogicalChildren)
                Enable(child);
        }

        /// <summary>
        /// The back key as the Forms platform takes it: a modal page closes, else the main page gets it (Shell: the
        /// page's back button command, its OnBackButtonPressed, then a pop); a key none of them takes goes to Android.
        /// </summary>
        public override void OnBackPressed()
        {
            if (_mainPage?.Navigation.ModalStack.Count > 0)
                _mainPage.Navigation.PopModalAsync();
            else if (_mainPage?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _paused = true;
            _application?.SendSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (!_paused)
                return;
            _paused = false;
            _application?.SendResume();
        }
    }
}
