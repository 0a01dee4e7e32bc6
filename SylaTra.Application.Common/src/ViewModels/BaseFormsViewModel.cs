using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Messages;
using Newtonsoft.Json;
using TinyMessenger;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Linq.Expressions;
using SylaTra.Application.Common.DirtyMonitoring;
using SylaTra.Localization.Interfaces;
using SylaTra.Application.Common.Helpers;

namespace SylaTra.Application.Common.ViewModels
{
    /// <summary>
    /// Base ViewModel implementing both the BaseViewModel and ObservableViewModel.
    /// </summary>
    public class BaseFormsViewModel : NavigatableViewModel, IDesignableViewModel, IViewModel
    {
        /// <summary>
        /// Resolved from Ioc on first read and then cached in a static field, so every view model
        /// shares one text provider and one crash logger.
        /// </summary>
        static ITextProvider _textProvider;
        static ICrashLogger _crashLogger;

        /// <summary>
        /// Gets the text provider.
        /// </summary>
        /// <returns>The text provider.</returns>
        public static ITextProvider TextProvider =>
          _textProvider ?? (_textProvider = Ioc.Resolve<ITextProvider>());

        /// <summary>
        /// Gets the crash logger.
        /// </summary>
        /// <returns>The crash logger.</returns>
        public static ICrashLogger CrashLogger =>
            _crashLogger ?? (_crashLogger = Ioc.Resolve<ICrashLogger>());

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:SylaTra.Application.Common.ViewModels.BaseFormsViewModel" /> designer mode.
        /// </summary>
        /// <value><c>true</c> if designer mode; otherwise, <c>false</c>.</value>
        public bool DesignerMode { get; set; }
        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <returns>The title.</returns>
        public virtual string Title { get; protected set; }

        /// <summary>
        /// Gets the close icon to display on the close button.
        /// </summary>
        public virtual string CloseIcon => "\uF00D";

        /// <summary>
        /// Gets if the Close button should be visible.
        /// </summary>
        /// <returns>Value determining 'true' or 'false'.</returns>

        public virtual bool CloseVisible => true;
        protected TinyMessenger.ITinyMessengerHub _messenger;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SylaTra.Application.Common.ViewModels.BaseFormsViewModel" /> class.
        /// </summary>
        public BaseFormsViewModel()
        {
            // When no hub is resolved, _messenger can stay null; the ?. calls below then skip all
            // subscriptions and the badges keep only the values seeded at the end of this
            // constructor.
            Ioc.TryResolve<TinyMessenger.ITinyMessengerHub>(out _messenger);

            // Subscriptions are made per instance on construction, and the tokens are kept in
            // fields. Each handler copies the broadcast count into a bound property.
            _cartToken = _messenger?.Subscribe<CartAmountMessage>((message) =>
            {
                BasketCount = message.CartCount;
            });

            _alertToken = _messenger?.Subscribe<AlertCountMessage>((message) =>
            {
                UnreadMessagesCount = message.BadgeCount;
            });

            _invoiceToken = _messenger?.Subscribe<InvoiceCountMessage>((message) =>
            {
                InvoiceBadge = message.BadgeCount;
            });

            // Seeds the badges from global state so that a page created after the last broadcast
            // still shows current counts.
            UnreadMessagesCount = SystemConfiguration.UnreadMessagesCount;
            // Counts basket lines, not the sum of their quantities: two items with quantity 3 each
            // give 2. A missing basket or item list counts as 0.
            BasketCount = SystemConfiguration.SessionState.Basket?.BasketItems?.Count ?? 0;
        }

        /// <summary>
        /// Gets the Number Of unread messages.
        /// </summary>
        public int UnreadMessagesCount
        {
            get => _unreadMessagesCount;
            set => SetProperty(ref _unreadMessagesCount, value);
        }

        /// <summary>
        /// Gets the Basket Count.
        /// </summary>
        public int BasketCount
        {
            get => _basketCount;
            set => SetProperty(ref _basketCount, value);
        }

        /// <summary>
        /// Gets the Invoice Badge.
        /// </summary>
        public int InvoiceBadge
        {
            get => _invoiceBadge;
            set => SetProperty(ref _invoiceBadge, value);
        }

        /// <summary>
        /// Gets if Invoice Is Enabled.
        /// </summary>
        public bool IsInvoiceEnabled
        {
            get => _isInvoiceEnabled;
            set => SetProperty(ref _isInvoiceEnabled, value);
        }

        private bool _isInvoiceEnabled;
        /// <summary>
        /// Determines if 'Store' is Enabled.
        /// </summary>
        public bool StoreEnabled
        {
            get => SystemConfiguration.SessionState.DisplayStore;
        }

        /// <summary>
        /// Determines if the show cart icon.
        /// </summary>
        public bool ShowCartIcon
        {
            get
            {
                // The cart icon shows when either the store or meals is enabled.
                return StoreEnabled || SystemConfiguration.SessionState.DisplayMeals;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is busy.
        /// </summary>
        /// <value><c>true</c> if this instance is busy; otherwise, <c>false</c>.</value>
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        /// <summary>
        /// Gets the alert command.
        /// </summary>
        /// <returns>The alert command.</returns>
        public ICommand MessageCommand => _messageCommand ?? (_messageCommand = new AsyncCommand(async () => { await Xamarin.Forms.Shell.Current.GoToAsync("/messagespage"); }));


        /// <summary>
        /// Gets the show cart command.
        /// </summary>
        /// <returns>The show cart command.</returns>
        public ICommand ShowCartCommand => _showCartCommand ?? (_showCartCommand =
            new AsyncCommand(async () => { await Xamarin.Forms.Shell.Current.GoToAsync("/basketpage"); }));


        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:SylaTra.Application.Common.ViewModels.BaseFormsViewModel"/> has executed start method.
        /// </summary>
        /// <value><c>true</c> if has executed start; otherwise, <c>false</c>.</value>
        public bool HasExecutedStart { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:SylaTra.Application.Common.ViewModels.BaseFormsViewModel"/> has executed the init method.
        /// </summary>
        /// <value><c>true</c> if has executed the init method; otherwise, <c>false</c>.</value>
        public bool HasExecutedInit { get; set; } = false;

        /// <summary>
        /// Gets the clean hash.
        /// </summary>
        /// <returns>The clean hash.</returns>
        protected internal string CleanHash { get; internal set; }

        /// <summary>
        /// Gets or sets whether dirty monitoring is enabled.
        /// </summary>
        /// <returns>Returns 'true' if is dirty monitoring is enabled</returns>
        public bool IsDirtyMonitoring
        {
            get
            {
                // Null means monitoring was never switched on, and that reads as false.
                if (!_isDirtyMonitoring.HasValue)
                    return false;

                return _isDirtyMonitoring.Value;
            }
            set
            {
                // Only true is honoured. Assigning false leaves monitoring on and keeps the
                // snapshot. Each assignment of true takes a new snapshot of the current state as
                // the clean baseline.
                if (value == true)
                {
                    _isDirtyMonitoring = true;
                    CleanHash = GetObjectHash();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the form is dirty.
        /// </summary>
        /// <returns><c>true</c> if is dirty; otherwise, <c>false</c>.</returns>
        public bool IsDirty
        {
            get
            {
                // With no snapshot taken yet, the form is never reported as dirty.
                if (CleanHash == null)
                    return false;

                // Dirty means the current serialized state hashes differently from the snapshot.
                // This costs a full serialization on every read.
                return !string.IsNullOrEmpty(CleanHash) && GetObjectHash() != CleanHash;
            }
        }

        /// <summary>
        /// Cleans the object.
        /// </summary>
        public void Clean()
        {
            // Re-baselines the snapshot, for example after a save, so IsDirty reads false until
            // the state changes again.
            CleanHash = GetObjectHash();
        }

        /// <summary>
        /// Serializes this view model to JSON through the IsDirty contract resolver, ignoring
        /// reference loops, and hashes the bytes. Any serialization failure surfaces as "Cannot
        /// calculate hash." with the cause as the inner exception.
        /// </summary>
        private string GetObjectHash()
        {
            string hashString;

            try
            {
                using (var ms = new MemoryStream())
                {
                    using (var writer = new StreamWriter(ms))
                    {
                        using (JsonWriter jsonWriter = new JsonTextWriter(writer))
                        {
                            JsonSerializer ser = new JsonSerializer
                            {
                                ContractResolver = IsDirtyViewModelJsonContractResolver.Instance,
                                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                            };

                            ser.Serialize(jsonWriter, this);
                            // Flush must come before ms.ToArray(). Without it, buffered JSON may
                            // not have reached the stream and the hash would cover partial or
                            // empty output.
                            jsonWriter.Flush();

                            hashString = GetMd5Sum(ms.ToArray());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Cannot calculate hash.", ex);
            }

            return hashString;
        }

        /// <summary>
        /// MD5 serves only as a compact fingerprint for comparing states. The result is 16 bytes
        /// written as 32 lowercase hex characters.
        /// </summary>
        static private string GetMd5Sum(byte[] buffer)
        {
            MD5 md5 = MD5.Create();
            byte[] hash = md5.ComputeHash(buffer);
            StringBuilder sb = new StringBuilder(hash.Length * 2);

            foreach (byte b in hash)
                sb.Append(b.ToString("x2"));

            return sb.ToString();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public virtual Task Init()
        {
            HasExecutedInit = true;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public virtual async Task Start()
        {
            // The flag is set before calling Start(null), so that overload sees it already set and
            // does not call back here. This prevents endless mutual recursion. The badge
            // notifications are raised on every call, not just the first.
            if (!HasExecutedStart)
            {
                this.HasExecutedStart = true;
                await Start(null);
            }

            RaisePropertyChanged(() => UnreadMessagesCount);
            RaisePropertyChanged(() => BasketCount);
        }


        /// <summary>
        /// Starts this instance.
        /// </summary>
        public virtual async Task Start(params object[] parameters)
        {
            // Mirrors the guard in Start(). If this overload runs first, Start() executes once,
            // skips its own inner call and raises the badge notifications.
            if (!HasExecutedStart)
            {
                this.HasExecutedStart = true;
                await Start();
            }
        }

        /// <summary>
        /// Ends this instance.
        /// </summary>
        public virtual async Task End()
        {
        }

        /// <summary>
        /// Designers the start.
        /// </summary>
        public virtual void DesignerStart()
        {
        }

        /// <summary>
        /// Runs the on UI thread.
        /// </summary>
        /// <param name="action">Action.</param>
        public void RunOnUiThread(Action action)
        {
            // On the main thread the action runs synchronously. Otherwise it is queued, and this
            // method returns before the action has run.
            if (MainThread.IsMainThread)
                action.Invoke();
            else
                Device.BeginInvokeOnMainThread(action);
        }

        /// <summary>
        /// Runs the work with the registered IEndpointClient on the thread pool, with IsBusy set.
        /// The continuation then gets the finished task, faulted or not; onErrorContinuation gets
        /// it only when it did not run to completion. A failure that neither handles is shown in
        /// the message dialog. With useInitializingBusyIndicator, IsBusy stays set for the caller
        /// to clear; otherwise it goes back to its earlier value.
        /// </summary>
        public async Task DoApiWorkAsync(Action<IEndpointClient> work, Action<Task> continuation = null, Action<Task> onErrorContinuation = null, bool useInitializingBusyIndicator = false)
        {
            Task task = await RunWorkAsync(() => work(Ioc.Resolve<IEndpointClient>()), true, useInitializingBusyIndicator);

            continuation?.Invoke(task);

            if (task.IsCompletedSuccessfully)
                return;

            if (onErrorContinuation != null)
                onErrorContinuation(task);
            else if (continuation == null)
                Ioc.Resolve<IMessageDialog>().SendMessage(TextProvider.GetText<BaseFormsViewModel>(LocalizationKeys.ERROR_UNKNOWN));
        }

        /// <summary>
        /// Runs the work on the thread pool (with IsBusy set when showBusy), then the
        /// continuation with the finished task.
        /// </summary>
        public async Task DoWorkAsync(Action work, Action<Task> continuation, bool showBusy)
        {
            Task task = await RunWorkAsync(work, showBusy, false);

            continuation?.Invoke(task);
        }

        /// <summary>
        /// Returns the work's task once it has ended; its exception is logged, not thrown.
        /// </summary>
        private async Task<Task> RunWorkAsync(Action work, bool showBusy, bool keepBusy)
        {
            bool wasBusy = IsBusy;
            if (showBusy)
                IsBusy = true;

            Task task = Task.Run(work);
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                Log.Error($"[{GetType().Name}] Work failed.", ex);
            }

            if (showBusy && !keepBusy)
                IsBusy = wasBusy;

            return task;
        }

        /// <summary>
        /// Ends the session and returns to the login page (see LogoutHelper).
        /// </summary>
        public void Logout(bool skipServerLogout = false, string message = null, bool showMessage = false)
        {
            LogoutHelper.Instance.Logout(skipServerLogout, message, showMessage);
        }

        private ICommand _messageCommand;
        private ICommand _showCartCommand;
        private bool _isBusy;
        public bool? _isDirtyMonitoring = null;
        private TinyMessenger.TinyMessageSubscriptionToken _cartToken;
        private TinyMessenger.TinyMessageSubscriptionToken _alertToken;
        private TinyMessenger.TinyMessageSubscriptionToken _invoiceToken;
        private int _unreadMessagesCount;
        private int _basketCount;
        private int _invoiceBadge;

        /// <summary>
        /// Gets the continue shopping command.
        /// </summary>
        /// <returns>The continue shopping command.</returns>
        public ICommand ContinueShoppingCommand => _continueShoppingCommand ?? (_continueShoppingCommand = new AsyncCommand(async () => { await PopToRoot(); }));

        private ICommand _continueShoppingCommand;
    }
}
