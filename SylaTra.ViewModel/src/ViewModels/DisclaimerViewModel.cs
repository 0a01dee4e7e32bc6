/*
 * Drives a screen that shows either a legal web page or local text, depending on the
 * DisclaimerType in its parameters. OnParameterChange stores the parameters and may replace the
 * client key. It then calls GetDisclaimerText, which sets Title and the display flags and either
 * builds Url or reads a text file; for the contact screen it also fetches departments. Start, for
 * the contact screen, loads the AWS chat config and feature flags to decide IsChatEnabled.
 * ChatCommand starts a chat at once when the signed-in parent has a full name and email, and
 * otherwise opens a drawer backed by LiveAgentInfo to collect them.
 */
using static SylaTra.Application.Common.Global;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using SylaTra.Localization;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using System.Windows.Input;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Application.Common.Interfaces;
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common.Logging;
using System.Linq;
using SylaTra.Application.Common.Models;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.ViewModels.Chat;
using Xamarin.Essentials;
using SylaTra.FeatureFlags.Common;
using System.Diagnostics;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Backs the legal, licence and contact screens. Privacy and terms load a web page through Url;
    /// contact, licence and enrolment texts are read from files and shown as text.
    /// </summary>
    public class DisclaimerViewModel : ParameterViewModel<DisclaimerViewModelParameters>
    {
        #region Variable Declarations

        /// <summary>
        /// Both dependencies come from TryResolve in the constructor and stay null if nothing is
        /// registered.
        /// </summary>
        private IMessageDialog _messageDialog = null;
        private IFeatureRequestor _featureRequestor = null;
        private DisclaimerViewModelParameters _parameters;
        /// <summary>
        /// URL template with a {0} slot for the page name, built in the constructor from the
        /// endpoint and the current UI language, then extended with the client key.
        /// </summary>
        private string formattedUrl;
        #region Variable Declarations
        /// <summary>
        /// Query suffix carrying the client key, or empty. Example: signed in, not demo mode, first
        /// district key K1 gives "&amp;clientKey=K1"; OnParameterChange may replace it.
        /// </summary>
        private string _tosClientKey;
        private bool _showDrawer;
        private string _title;
        private string _disclaimerMessage;
        private string _versionNumber;
        private bool _showVersionNumber;
        private bool _showContactUsButton;
        private bool _isChatEnabled;
        private string _url;
        private List<Department> _departments;
        private ICommand _chatCommand;
        private ICommand _callCommand;
        private ICommand _emailtapCommand;
        private ICommand _phoneTapCommand;
        private LiveAgentInfo _liveAgentInfo;
        #endregion
        #endregion

        #region Properties
        public string Title
        {
            get
            { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }
        public string DisclaimerMessage
        {
            get { return _disclaimerMessage; }
            set
            {
                _disclaimerMessage = value;
                RaisePropertyChanged(() => DisclaimerMessage);
            }
        }
        public string VersionNumber
        {
            get { return _versionNumber; }
            set
            {
                _versionNumber = value;
                RaisePropertyChanged(() => VersionNumber);
            }
        }
        public bool ShowVersionNumber
        {
            get { return _showVersionNumber; }
            set
            {
                _showVersionNumber = value;
                RaisePropertyChanged(() => ShowVersionNumber);
            }
        }
        public bool ShowContactUsButton
        {
            get { return _showContactUsButton; }
            set
            {
                _showContactUsButton = value;
                RaisePropertyChanged(() => ShowContactUsButton);
            }
        }
        public bool IsChatEnabled
        {
            get { return _isChatEnabled; }
            // The stored value is true only if true is assigned, ShowContactUsButton is already
            // true at that moment, and the device is not Android 14 or later; assigning before the
            // contact button flag is set leaves it false.
            set
            {
                //This button should only show in Android if ver is 13 or below 
               if(value &&  ShowContactUsButton && !IsAndroid14OrLater())
                {
                    _isChatEnabled = true;
                   
                }
                else
                {
                    _isChatEnabled = false;
                }
                RaisePropertyChanged(nameof(IsChatEnabled));               

            }
        }
        /// <summary>
        /// Example: OS "Android" with version "14" gives true and "13" gives false; a version such
        /// as "14.1" fails int.TryParse and gives false, as does any other OS name.
        /// </summary>
        private bool IsAndroid14OrLater()
        {

            IPlatformSettings platformSettings = Ioc.Resolve<IPlatformSettings>();

            var operatingSystem = platformSettings.GetOperatingSystem();
            if (int.TryParse(platformSettings.GetOperatingSystemVersion(),  out int numericValue) && operatingSystem == "Android" &&  numericValue >= 14)
            {
                return true;
            }

            return false;
        }
        public string Url
        {
            get { return _url; }
            set
            {
                _url = value;
                RaisePropertyChanged(nameof(Url));
                // WebView is derived from Url, so bindings on it are refreshed too.
                RaisePropertyChanged(() => WebView);

            }
        }

        public bool ShowDrawer
        {
            get => _showDrawer;
            set
            {
                _showDrawer = value;
                RaisePropertyChanged(nameof(ShowDrawer));
            }
        }

        public bool WebView
        {
            get
            {
                // True when a page URL is set or the department list has loaded empty; a null list
                // does not compare equal to 0, so with no URL and no list yet the result is false.
                return !string.IsNullOrEmpty(Url) || Departments?.Count == 0;
            }
        }
        public List<Department> Departments
        {
            get
            {
                return _departments;
            }
            set
            {
                _departments = value;
                RaisePropertyChanged(() => Departments);
                // WebView depends on Departments too.
                RaisePropertyChanged(() => WebView);
            }
        }

        public LiveAgentInfo LiveAgentInfo
        {
            get => _liveAgentInfo;
            set
            {
                _liveAgentInfo = value;
                RaisePropertyChanged(nameof(LiveAgentInfo));
            }
        }

        /// <summary>
        /// IsBusy is raised on the main thread and lowered again in finally, so an exception, which
        /// is only logged, does not leave the screen busy.
        /// </summary>
        public ICommand ChatCommand => _chatCommand ?? (_chatCommand = new AsyncCommand(async () =>
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);

            try
            {
                Ioc.TryResolve<INetworkAvailability>(out var networkAvailable);
                // Offline: open dialogs are dismissed before the message is shown, and no chat is
                // attempted.
                if (!await networkAvailable?.CheckAsync())
                {
                    Log.Debug("[DisclaimerViewModel] Connection Check Failed");
                    _messageDialog?.DismissAll();
                    _messageDialog?.SendMessage(TextProvider.GetText<DisclaimerViewModel>("hL8Qpa83N0"), TextProvider.GetText<DisclaimerViewModel>("jMkm6Z0IcY"));
                    return;
                }

                Ioc.TryResolve<IChatProvider>(out var chatProvider);
                Ioc.TryResolve<IEventTracker>(out var analytics);

                await chatProvider?.IsAvailableAsync();

                if (SystemConfiguration.SessionState.IsAuthenticated)
                {
                    var parent = SystemConfiguration.SessionState.Parent;
                    // A signed-in parent missing any of first name, last name or email gets the
                    // drawer with the known values prefilled; ChatStarted closes the drawer once
                    // the form starts a provider chat.
                    if (string.IsNullOrEmpty(parent?.FirstName) || string.IsNullOrEmpty(parent?.LastName) || string.IsNullOrEmpty(parent?.EmailAddress))
                    {
                        ShowDrawer = true;
                        LiveAgentInfo = new LiveAgentInfo
                        {
                            FirstName = parent?.FirstName,
                            LastName = parent?.LastName,
                            Email = parent?.EmailAddress,
                            ChatStarted = () => ShowDrawer = false,
                        };
                        return;
                    }

                    // With full details the chat starts at once: the AWS path passes the three
                    // values as a tuple under the "Chat" key before navigating, and the other path
                    // hands them to the chat provider.
                    if (Settings.AwsConfig.AwsChatEnabled)
                    {
                        ParameterHelper.Instance.SetParameter("Chat", (parent?.FirstName, parent?.LastName, parent?.EmailAddress));
                        await this.ShowViewModel<AwsChatViewModel>();
                    }
                    else
                    {
                        chatProvider?.StartChat(parent?.FirstName, parent?.LastName, parent?.EmailAddress);
                    }
                    analytics?.TrackEvent("LiveAgentChat", "Started", "Parent");

                    return;
                }

                // Not signed in: the drawer opens with the LiveAgentInfo already held, a blank one
                // from the constructor unless an earlier tap replaced it.
                ShowDrawer = true;
            }
            catch (Exception ex)
            {
                Log.Error($"[DisclaimerViewModel] ChatCommand Error: {ex}");
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() => IsBusy = false);
            }
        }));

        public ICommand CallCommand => _callCommand ?? (_callCommand = new Command(async () =>
        {
            // SUPPORT_NUMBER is put straight into a tel: URI. A device that cannot open it only
            // logs the error.
            try
            {
                await Launcher.OpenAsync(new Uri("tel:" + SystemConfiguration.SUPPORT_NUMBER));
            }
            catch (Exception ex)
            {
                Log.Error($"[DisclaimerViewModel] CallCommand Error: {ex}");
            }

        }));

        /// <summary>
        /// Opens a mail app for the tapped department only when it has an address and the launcher
        /// reports that mailto can be opened; any exception ends the tap without feedback.
        /// </summary>
        public ICommand EmailTapCommand => _emailtapCommand ?? (_emailtapCommand = new Command<Department>(async s =>
        {
            try
            {
                string supportEmailAddress = s.EmailAddress;
                if(!string.IsNullOrEmpty(supportEmailAddress) && await Launcher.CanOpenAsync($"mailto:{supportEmailAddress}"))
                {
                    await Launcher.OpenAsync($"mailto:{supportEmailAddress}");
                }

            }
            catch (FeatureNotSupportedException ex)
            {
                // Email is not supported on this device
            }
            catch (Exception ex)
            {
                // Some other exception occurred
            }
        }));

        /// <summary>
        /// Dials the tapped department's number if it has one; any exception, including an
        /// unsupported dialer, ends the tap without feedback.
        /// </summary>
        public ICommand PhoneTapCommand => _phoneTapCommand ?? (_phoneTapCommand = new Command<Department>(s =>
        {
            try
            {
                string supportPhoneNumber = s.PhoneNumber;
                if (!string.IsNullOrEmpty(supportPhoneNumber))
                {
                    PhoneDialer.Open(supportPhoneNumber);
                }
            }
            catch (FeatureNotSupportedException ex)
            {
                // Phone Dialer is not supported on this device.
            }
            catch (Exception ex)
            {
                // Some other exception occurred
            }
        }));
        #endregion

        #region Constructor
        public DisclaimerViewModel()
        {
            // Example: with French as the UI language, the template ends
            // "ver2/etc/{0}?isPreview=true&language=fr".
            formattedUrl = Settings.EndpointUrl + "ver2/etc/{0}" + "?isPreview=true&language=" + System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // Defaults to the first associated district's key, but only when signed in and not in
            // demo mode; otherwise the suffix is empty.
            _tosClientKey = (SystemConfiguration.SessionState?.IsAuthenticated ?? false) && !Settings.IsDemoMode ? "&clientKey=" + SystemConfiguration.SessionState?.AssociatedDistricts?.FirstOrDefault()?.DistrictKey : string.Empty;
            // A blank form exists from the start, so the drawer shown to a signed-out user binds
            // to an empty LiveAgentInfo.
            _liveAgentInfo = new LiveAgentInfo();

            Log.Debug("[DisclaimerViewModel] Constructor.");
            Ioc.TryResolve<IMessageDialog>(out _messageDialog);
            Ioc.TryResolve<IFeatureRequestor>(out _featureRequestor);
            Log.Debug("[DisclaimerViewModel] Constructor Completed.");
        }
        #endregion

        #region Methods
        public override Task Init()
        {
            return base.Init();
        }

        public override async Task Start()
        {
            // For the contact screen, the AWS config load is awaited through ContinueWith, so a
            // faulted load does not throw here and instead sets IsChatEnabled to false.
            if (_parameters?.DisclaimerType == DisclaimerType.ContactUs)
            {
                // we need to wait for config before we can check if aws chat is enabled
                await Settings.AwsConfig.Load().ContinueWith(t => IsChatEnabled = !t.IsFaulted && Settings.AwsConfig.AwsChatEnabled);

                // When AWS chat is off and ButtonId, DeploymentId, OrgId and PodName are all
                // non-empty, the LiveAgentChat feature flag, default false, decides IsChatEnabled
                // instead.
                if (!Settings.AwsConfig.AwsChatEnabled && Settings.ApplicationSettings.ChatSettings != null && !string.IsNullOrEmpty(Settings.ApplicationSettings.ChatSettings.ButtonId) && !string.IsNullOrEmpty(Settings.ApplicationSettings.ChatSettings.DeploymentId) && !string.IsNullOrEmpty(Settings.ApplicationSettings.ChatSettings.OrgId) && !string.IsNullOrEmpty(Settings.ApplicationSettings.ChatSettings.PodName))
                {
                    await this.DoApiWorkAsync(client => IsChatEnabled = _featureRequestor.GetFeatureFlag(SylaTra.FeatureFlags.Common.FeatureFlags.LiveAgentChat, false));
                }
            }
            await base.Start();
            
            
        }

        /// <summary>
        /// Sets Title and the screen flags as side effects and returns text only for file-backed
        /// types. The privacy and terms cases return empty and set Url instead. A type not in the
        /// switch leaves Title unchanged and returns empty.
        /// </summary>
        public string GetDisclaimerText(DisclaimerType type)
        {
            Log.Debug("[DisclaimerViewModel] GetDisclaimerText.");
            IDisclaimerMessage disclaimer = Ioc.Resolve<IDisclaimerMessage>();
            IPlatformSettings platformSettings = Ioc.Resolve<IPlatformSettings>();
            string message = string.Empty;

            switch (type)
            {
                case DisclaimerType.ContactUs:
                    Title = TextProvider.GetText<DisclaimerViewModel>("vPQ4fmEzS7");
                    // The version label gets a " CA" suffix only when the country is CA.
                    VersionNumber = platformSettings?.GetAppVersion() + (Settings.Country == ApplicationCountry.CA ? " CA" : "");
                    message = disclaimer.ReadAllText(SystemConfiguration.CONTACT_STATEMENT_FILENAME);
                    ShowContactUsButton = true;
                    ShowVersionNumber = true;
                    break;
                case DisclaimerType.PrivacyStatement:
                    Title = TextProvider.GetText<DisclaimerViewModel>("iIAVmIC9SK");
                    // The client key is appended to the stored template before {0} is filled.
                    // Example: language fr and key K1 give
                    // "ver2/etc/getprivacy?isPreview=true&language=fr&clientKey=K1" after the
                    // endpoint.
                    formattedUrl = formattedUrl + _tosClientKey;
                    Url = string.Format(formattedUrl, "getprivacy");
                    break;
                case DisclaimerType.TermsAndConditions:
                    Title = TextProvider.GetText<DisclaimerViewModel>("SMGw8okWCN");
                    formattedUrl = formattedUrl + _tosClientKey;
                    Url = string.Format(formattedUrl, "getterms");
                    break;
                case DisclaimerType.LicensingStatement:
                    Title = TextProvider.GetText<DisclaimerViewModel>("Sga6M3k4RW");
                    message = disclaimer.ReadAllText(SystemConfiguration.LICENSING_STATEMENT_FILENAME);
                    break;
                case DisclaimerType.EnrollStudent:
                    Title = TextProvider.GetText<DisclaimerViewModel>("EnrollStudent");
                    message = disclaimer.ReadAllText(SystemConfiguration.ENROLL_STUDENT_STATEMENT_FILENAME);
                    break;
            }
            Log.Debug("[DisclaimerViewModel] GetDisclaimerText Completed.");
            return message;
        }

        /// <summary>
        /// Fetches departments only when a session token exists, and the result feeds Departments
        /// and therefore WebView. On a fault, NotAuthenticatedException logs the user out,
        /// cancellation and communication failures are only logged, and other errors are ignored.
        /// </summary>
        async Task GetDepartmentInfo()
        {
            if (!string.IsNullOrEmpty(SystemConfiguration.SessionState.SecurityContext.SessionToken))
            {
                await this.DoApiWorkAsync(client =>
                {
                    // Passes the selected store district's key, or null when none is selected,
                    // along with the shared HTTP cancellation token.
                    Departments = client.GetDepartments(SystemConfiguration.SessionState.SecurityContext.SessionToken, SystemConfiguration.SessionState.SelectedStoreDistrict?.DistrictKey, SystemConfiguration.HttpCancellationTokenSource.Token).ToList();
                }, onErrorContinuation: args =>
                {
                    // A continuation that did not fault needs no handling; the inner exception's
                    // type picks the case.
                    if (!args.IsFaulted)
                    {
                        return;
                    }
                    switch (args.Exception.InnerException)
                    {
                        case OperationCanceledException _:
                            Log.Debug("Get Department Info - Start. Operation Cancelled");
                            break;
                        case NotAuthenticatedException _:
                            Log.Debug("Get Department Info - Start. Not Authenticated. Logging out");
                            this.Logout(true);
                            break;
                        case CommunicationFailureException _:
                            Log.Debug("Get Department Info - Start. Communication failure");
                            break;
                        default:
                            break;
                    }
                });
            }
        }
        #endregion
        #region Parameter Methods
        /// <summary>
        /// Order matters: the client key is replaced before GetDisclaimerText builds the URL, and
        /// the ShowContactUsButton value set there is what the IsChatEnabled setter checks.
        /// </summary>
        protected override async Task OnParameterChange(DisclaimerViewModelParameters parameter)
        {
            _parameters = parameter;
            // A non-empty parameter key overrides the district key, except in demo mode.
            if (!string.IsNullOrEmpty(_parameters.TOSClientKey)  && !Settings.IsDemoMode)
            {
                _tosClientKey = "&clientKey=" + _parameters?.TOSClientKey;
            }

            DisclaimerMessage = GetDisclaimerText(_parameters.DisclaimerType);
                        
             if (_parameters?.DisclaimerType == DisclaimerType.ContactUs)
             {

                await GetDepartmentInfo();
             }


        }
        #endregion
    }
}
