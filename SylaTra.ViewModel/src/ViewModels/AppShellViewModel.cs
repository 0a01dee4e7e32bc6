/*
 * Backs the app shell's flyout menu and tab bar. It resolves a message dialog and a messenger hub
 * from the container, both at construction and again whenever the platform reports registration,
 * and subscribes to flyout-update messages. Each UpdateFlyoutMessage runs UpdateFlyout, which
 * refreshes quick links, district flags and departments through API calls, then builds three menu
 * groups and publishes them through Menus. Tab visibility comes from the shared
 * SystemConfiguration.SessionState and is copied on the main thread by UpdateTabs, which runs both
 * after a flyout refresh and on UpdateTabsMessage. Menu entries reach their pages through
 * Navigate, which closes the flyout first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Helpers;
using TinyMessenger;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    public class AppShellViewModel : BaseFormsViewModel
    {
        private ICommand _closeMenuCommand;
        /// <summary>
        /// Starts as an empty list, so the flyout binds to no groups until the first refresh
        /// replaces it.
        /// </summary>
        private IList<MenuGroupModel> _menus = new List<MenuGroupModel>();
        private TinyMessageSubscriptionToken _invoiceToken;
        private Command _logoutCommand;
        private IMessageDialog _messageDialog;
        private ITinyMessengerHub _messengerHub;
        private Command<MenuModel> _selectMenuCommand;
        /// <summary>
        /// Holds the token of the latest UpdateFlyoutMessage subscription; each
        /// RegisterDependencies call overwrites it, and the finalizer passes it to Unsubscribe.
        /// </summary>
        private TinyMessageSubscriptionToken _updateToken;
        private ICommand _disclaimerCommand;
        private string _versionNumber;
        private bool _isMealEnabled;
        private bool _isStoreEnabled;
        private bool _isQuickLinkEnabled;
        /// <summary>
        /// Stays Loading until UpdateFlyout has built the menus and set it to Success.
        /// </summary>
        private LayoutState _flyoutLayoutState = LayoutState.Loading;
        private ICommand _acknowledgementCommand;
        private readonly TinyMessageSubscriptionToken _updateTabsToken;

        public AppShellViewModel()
        {
            // Must run before the UpdateTabsMessage subscription at the end of the constructor,
            // which uses _messengerHub.
            RegisterDependencies();

            // When a platform setup service is registered, its PlatformRegistered event resolves
            // the services again and adds another flyout subscription.
            if (Ioc.TryResolve(out IPlatformSetup platformSetup))
            {
                platformSetup.PlatformRegistered += (s, e) =>
                {
                    RegisterDependencies();
                };
            }

            var platformSettings = Ioc.Resolve<IPlatformSettings>();
            // The version gets " CA" appended only when the configured country is CA. If no
            // platform settings resolve, the null result concatenates as an empty string, leaving
            // just the suffix or an empty string.
            VersionNumber = platformSettings?.GetAppVersion() + (Global.Settings.Country == ApplicationCountry.CA ? " CA" : string.Empty);
            
            // Subscribed once here, unlike the flyout subscription in RegisterDependencies, which
            // is repeated on each platform registration.
            _updateTabsToken = _messengerHub.Subscribe<UpdateTabsMessage>(UpdateTabs);
        }

        /// <summary>
        /// Converts the screen width from pixels to device-independent units; for example, 1080
        /// pixels at density 2.625 gives about 411.4.
        /// </summary>
        public double FlyoutWidth => DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;

        public IList<MenuGroupModel> Menus
        {
            get => _menus;
            set => SetProperty(ref _menus, value);
        }

        public string VersionNumber
        {
            get => _versionNumber;
            set => SetProperty(ref _versionNumber, value);
        }

        public bool IsMealEnabled
        {
            get => _isMealEnabled;
            set => SetProperty(ref _isMealEnabled, value);
        }

        public bool IsStoreEnabled
        {
            get => _isStoreEnabled;
            set => SetProperty(ref _isStoreEnabled, value);
        }

        public bool IsQuickLinkEnabled
        {
            get => _isQuickLinkEnabled;
            set => SetProperty(ref _isQuickLinkEnabled, value);
        }

        /// <summary>
        /// Runs the MenuAction stored on the bound menu item, so each entry carries its own
        /// behaviour; the parameter must not be null.
        /// </summary>
        public Command<MenuModel> SelectMenuCommand
            => _selectMenuCommand ??= new Command<MenuModel>(selectedMenu => selectedMenu.MenuAction());

        /// <summary>
        /// Passes the session's single-sign-on flag to Logout, then closes the flyout.
        /// </summary>
        public Command LogoutCommand => _logoutCommand ??= new Command(() =>
        {
            this.Logout(SystemConfiguration.SessionState.SecurityContext.IsSSO);
            Shell.Current.FlyoutIsPresented = false;
        });

        public ICommand CloseMenuCommand => _closeMenuCommand ??= new Command(() => Shell.Current.FlyoutIsPresented = false);

        /// <summary>
        /// Unsubscribes from the hub only if one was resolved, hence the null-conditional calls.
        /// </summary>
        ~AppShellViewModel()
        {
            _messengerHub?.Unsubscribe<UpdateFlyoutMessage>(_updateToken);
            _messengerHub?.Unsubscribe<InvoiceCountMessage>(_invoiceToken);
        }

        /// <summary>
        /// The first callback does the API work; the second receives the finished task and builds
        /// the menus. The three locals below carry results from the first callback to the second.
        /// </summary>
        private async Task UpdateFlyout()
        {
            var canTransferBalance = false;
            var departmentList = new List<Department>();
            var districtsWithoutEmail = new List<string>();
            await this.DoApiWorkAsync(client =>
                {
                    // The quick links tab shows these (QuickLinksViewModel reads the session's copy).
                    (SystemConfiguration.SessionState.QuickLinks, SystemConfiguration.SessionState.SiteQuickLinks) = client.GetQuickLinks(SystemConfiguration.SessionState.SecurityContext.SessionToken);
                    // UpdateTabs shows the quick links tab only when this count is above zero.
                    SystemConfiguration.SessionState.QuickLinksTotalCount = SystemConfiguration.SessionState.QuickLinks.Count();
                    // Sign-in loads the districts; the session's first flyout refresh sets the
                    // flags below from them (ClientsCanTransferBalance last), later ones skip it.
                    if (SystemConfiguration.SessionState.ClientsCanTransferBalance == null)
                    {
                        // Fetches the districts only if sign-in left the list null.
                        SystemConfiguration.SessionState.AssociatedDistricts ??= client.GetAssociatedDistricts(SystemConfiguration.SessionState?.SecurityContext?.SessionToken);
                        SystemConfiguration.SessionState.AssociatedDistricts.ForEach(p =>
                        {
                            // Invoices are on only when the EnableInvoices flag value exactly
                            // equals "release" or "enabled"; any other value, or a null value,
                            // leaves them off.
                            p.ShowInvoices = ((p.FeatureFlags.FirstOrDefault(c => c.Key == FeatureFlags.Common.FeatureFlags.EnableInvoices).Value?.Equals("release") ?? false) 
                                              || (p.FeatureFlags.FirstOrDefault(c => c.Key == FeatureFlags.Common.FeatureFlags.EnableInvoices).Value?.Equals("enabled") ?? false));
                        });
                        foreach (var district in SystemConfiguration.SessionState.AssociatedDistricts)
                        {
                            // For each district without invoices, this clears Invoice on every
                            // student whose ClientKey equals that district's key. A student in
                            // district A keeps its invoice only if A shows invoices.
                            SystemConfiguration.SessionState.Students.Where(s => !district.ShowInvoices && s.ClientKey == district.DistrictKey).ForEach(si => si.Invoice = null);
                        }
                        // The tabs and menu entries follow what the districts offer.
                        SystemConfiguration.SessionState.DisplayInvoice = SystemConfiguration.SessionState.AssociatedDistricts.Any(d => d.ShowInvoices);
                        SystemConfiguration.SessionState.DisplayStore = SystemConfiguration.SessionState.AssociatedDistricts.Any(d => d.ShowStores);
                        SystemConfiguration.SessionState.DisplayMeals = SystemConfiguration.SessionState.AssociatedDistricts.Any(d => d.ShowMealAccounts);
                        // Because this value is assigned last, a failure in any earlier step
                        // leaves it null, and the next refresh runs this block again.
                        SystemConfiguration.SessionState.ClientsCanTransferBalance = SystemConfiguration.SessionState.AssociatedDistricts.Where(d => d.CanRequestStudentBalanceTransfer).Select(d => d.DistrictKey).ToList();
                    }
                   
                    // UI related changes
                    IsInvoiceEnabled = SystemConfiguration.SessionState.DisplayInvoice ;
                    // Becomes true when at least one district allows student balance transfer
                    // requests.
                    canTransferBalance = (SystemConfiguration.SessionState.ClientsCanTransferBalance?.Count() ?? 0) > 0;
                    // Makes one GetDepartments request per district, using the shared HTTP
                    // cancellation token. A district with no email-capable department, including
                    // one with no departments at all, is recorded in districtsWithoutEmail.
                    foreach (var districtKey in SystemConfiguration.SessionState.AssociatedDistricts.Select(x => x.DistrictKey))
                    {
                        var departments = client.GetDepartments(SystemConfiguration.SessionState.SecurityContext.SessionToken, districtKey, SystemConfiguration.HttpCancellationTokenSource.Token).ToList();
                        departmentList.AddRange(departments);
                        if (!departments.Any(x => x.IsEmailAvailable))
                        {
                            districtsWithoutEmail.Add(districtKey);
                        }
                    }
                },
                task =>
                {
                    // Header text for the first menu group.
                    var logoutTitle = TextProvider.GetText<AppShellViewModel>("zYuYVXvoFO");
                    var menuGroupOneItems = new List<MenuModel>
                    {
                        new ()
                        {
                            Icon = "\uF2BD",
                            MenuText = TextProvider.GetText<AppShellViewModel>("OFP3fnHKoi"),
                            MenuAction = async () =>
                            {
                                // Each entry in this group pops the navigation stack to its root,
                                // waits 200 ms, then navigates, so the target page opens above the
                                // root page and not above whatever page was showing.
                                await Shell.Current.Navigation.PopToRootAsync();
                                await Task.Delay(200);
                                await Navigate<EditProfileViewModel>();
                            }
                        },
                        new ()
                        {
                            Icon = "\uF03A",
                            MenuText = TextProvider.GetText<AppShellViewModel>("W0ZiESr2eB"),
                            MenuAction = async () =>
                            {
                                await Shell.Current.Navigation.PopToRootAsync();
                                await Task.Delay(200);
                                await Navigate<PaymentActivityViewModel>();
                            }
                        },
                        new ()
                        {
                            Icon = "\uF1DA",
                            MenuText = TextProvider.GetText<AppShellViewModel>("ScheduledPayments"),
                            MenuAction = async () =>
                            {
                                await Shell.Current.Navigation.PopToRootAsync();
                                await Task.Delay(200);
                                await Navigate<ScheduledPaymentsViewModel>();
                            }
                        },
                        new ()
                        {
                            Icon = "\uF09D",
                            MenuText = TextProvider.GetText<AppShellViewModel>("WqJySARqbw"),
                            MenuAction = async () =>
                            {
                                await Shell.Current.Navigation.PopToRootAsync();
                                await Task.Delay(200);
                                await Navigate<ManagePaymentMethodViewModel>();
                            }
                        },
                        new ()
                        {
                            Icon = "\uF234",
                            MenuText = TextProvider.GetText<AppShellViewModel>("zYuYVXvoFz"),
                            MenuAction = async () =>
                            {
                                await Shell.Current.Navigation.PopToRootAsync();
                                await Task.Delay(200);
                                await Navigate<AddStudentViewModel>();
                            }
                        }
                    };

                    // The group starts with the five fixed entries; the optional entries below are
                    // appended to its Items in order.
                    var menuGroupOne = new MenuGroupModel(logoutTitle, menuGroupOneItems);

                    // The transfer entry needs a transfer-capable district and meal accounts on.
                    // The refund entry is nested here, so it needs both as well.
                    if (canTransferBalance && SystemConfiguration.SessionState.DisplayMeals)
                    {
                        menuGroupOne.Items.Add(new MenuModel
                        {
                            Icon = "\uF362",
                            MenuText = TextProvider.GetText<AppShellViewModel>("qxAZIY8ctx"),
                            MenuAction = async () =>
                            {
                                // The eligible client keys are rebuilt on each tap. A distinct
                                // student client key stays only if its district allows transfers
                                // and the StudentBalanceTransfer flag is true for that key.
                                // Because && short-circuits, keys whose district disallows
                                // transfers cause no flag request.
                                var clientsCanTransferBalance = new List<string>();
                                await this.DoApiWorkAsync(client =>
                                {
                                    clientsCanTransferBalance.AddRange(SystemConfiguration.SessionState.Students.Select(s => s.ClientKey).Distinct()
                                        .Where(clientKey => (SystemConfiguration.SessionState.AssociatedDistricts.FirstOrDefault(d => d.DistrictKey == clientKey)?.CanRequestStudentBalanceTransfer ?? false)
                                                            && client.GetFeatureFlag(FeatureFlags.Common.FeatureFlags.StudentBalanceTransfer, SystemConfiguration.SessionState.SecurityContext.SessionToken, clientKey, false)));
                                },
                                async completed =>
                                {
                                    // A failed flag request shows the error, not a count of the
                                    // keys collected before it.
                                    if (completed.IsFaulted)
                                    {
                                        // A fault shows the generic unknown-error text and stops
                                        // before any of the checks below.
                                        _messageDialog.SendMessage(TextProvider.GetText<BaseFormsViewModel>(LocalizationKeys.ERROR_UNKNOWN));
                                        return;
                                    }

                                    // The checks run in order and each stops at its own message:
                                    // no district allows transfers, then too few students, then no
                                    // positive balance; only if all pass does navigation happen.
                                    if (!SystemConfiguration.SessionState.AssociatedDistricts.Any(d => d.CanRequestStudentBalanceTransfer))
                                    {
                                        _messageDialog.SendMessage(TextProvider.GetText<AppShellViewModel>("gLJyb2crjl"), null, null, null, null, true);
                                        return;
                                    }

                                    // At least two students must belong to eligible clients. For
                                    // example, with two students in eligible client A holding
                                    // balances 0 and 5, this check passes and so does the next
                                    // one; a single student stops here.
                                    if (SystemConfiguration.SessionState.Students.Count(s => clientsCanTransferBalance.Contains(s.ClientKey)) < 2)
                                    {
                                        _messageDialog.SendMessage(TextProvider.GetText<AppShellViewModel>("QGTvy3hzon"), null, null, null, null, true);
                                        return;
                                    }

                                    if (!SystemConfiguration.SessionState.Students.Any(s => clientsCanTransferBalance.Contains(s.ClientKey) && s.Balance > 0))
                                    {
                                        _messageDialog.SendMessage(TextProvider.GetText<AppShellViewModel>("NU4PFNo63Y"), null, null, null, null, true);
                                        return;
                                    }

                                    await Navigate<TransferStudentBalanceViewModel>(new TransferStudentBalanceViewModelParameters { ClientKeys = clientsCanTransferBalance });
                                });
                            }
                        });
                        // The refund entry appears when any department across all districts has
                        // email available.
                        if (departmentList.Any(x => x.IsEmailAvailable))
                        {
                            menuGroupOne.Items.Add(new MenuModel
                            {
                                Icon = "\uF2F9",
                                Rotation = 180,
                                MenuText = TextProvider.GetText<RefundStudentBalanceViewModel>("SideMenuText"),
                                MenuAction = async () =>
                                {
                                    var clientsCanRefundBalance = new List<string>();
                                    await this.DoApiWorkAsync(client =>
                                    {
                                        // For example, if districtsWithoutEmail is ["B"] and the
                                        // students' client keys are A, A and B, the result is
                                        // ["A"].
                                        if (districtsWithoutEmail.Count > 0)
                                        {
                                            var clientKeys = SystemConfiguration.SessionState.Students.Select(s => s.ClientKey).Distinct();
                                            foreach (var clientKey in clientKeys)
                                            {
                                                // The match is exact, so only a client key that is
                                                // the key of a district without email is left out.
                                                if (!districtsWithoutEmail.Contains(clientKey))
                                                {
                                                    clientsCanRefundBalance.Add(clientKey);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With every district offering email, all distinct
                                            // student client keys are eligible.
                                            clientsCanRefundBalance = SystemConfiguration.SessionState.Students.Select(s => s.ClientKey).Distinct().ToList();
                                        }
                                    },
                                    async completed =>
                                    {
                                        // This entry does not pop to the root first; Navigate
                                        // still closes the flyout.
                                        await Navigate<RefundStudentBalanceViewModel>(new RefundStudentBalanceViewModelParameters { ClientKeys = clientsCanRefundBalance });
                                    });
                                }
                            });
                        }
                    }

                    // Added only when the session flag for this feature is set.
                    if (SystemConfiguration.SessionState.DisplaySELROZOActivities)
                    {
                        menuGroupOne.Items.Add(new MenuModel
                        {
                            Icon = "\uF3FF",
                            MenuText = TextProvider.GetText<AppShellViewModel>("SELROZOActivities"),
                            MenuAction = async () =>
                            {
                                await Shell.Current.Navigation.PopToRootAsync();
                                await Task.Delay(200);
                                // IsBusy goes up before the link request. The ContinueWith below
                                // clears it whether the task completed or faulted.
                                IsBusy = true;
                                Link fullLink = null;
                                await this.DoApiWorkAsync(client =>
                                    {
                                        // Looks the link up by the fixed id "selrozo_activities";
                                        // a null result opens nothing.
                                        fullLink = client.GetLinkById(SystemConfiguration.SessionState.SecurityContext.SessionToken, "selrozo_activities", SystemConfiguration.HttpCancellationTokenSource.Token);
                                    },
                                    args =>
                                    {
                                        if (fullLink != null)
                                        {
                                            Launcher.TryOpenAsync(new Uri(fullLink.Url));
                                        }
                                    }).ContinueWith(arg => { IsBusy = false; });
                            }
                        });
                    }

                    var separatorMenuModel = new SeparatorModel();
                    // This group holds a single separator item and sits between the two real
                    // groups in Menus.
                    var separatorGroup = new SeparatorGroup("Separator", new List<MenuModel>
                    {
                        separatorMenuModel

                    });

                    var menuGroupTwoItems = new List<MenuModel>
                    {
                        new()
                        {
                            Icon = "\uF095",
                            MenuText = TextProvider.GetText<AppShellViewModel>("DLIc2MUEYy"),
                            MenuAction = async () =>
                            {
                                await Shell.Current.Navigation.PopToRootAsync();
                                await Task.Delay(200);
                                // Opens the disclaimer view model with the EnrollStudent
                                // disclaimer type.
                                await Navigate<DisclaimerViewModel>(new DisclaimerViewModelParameters { DisclaimerType = DisclaimerType.EnrollStudent });
                            }
                        },
                        new()
                        {
                            Icon = "\uF2FD",
                            MenuText = TextProvider.GetText<AppShellViewModel>("FAQ"),
                            MenuAction = async () => await Launcher.TryOpenAsync(new Uri("https://help.school-payments.example/ver2/help/gethelp"))
                        },
                        new()
                        {
                            Icon = "\uF2C1",
                            MenuText = TextProvider.GetText<AppShellViewModel>("r69Ll3fawH"),
                            MenuAction = async () =>
                            {
                                // Stores the Request lookup mode under "lookup" before opening
                                // AddStudentViewModel. The add-student entry in the first group
                                // sets no such parameter and also pops to the root first, which
                                // this one does not.
                                ParameterHelper.Instance.SetParameter("lookup", AddStudentViewModelStep.LookupMode.Request);
                                await Navigate<AddStudentViewModel>();
                            }
                        }
                    };

                    var menuGroupTwo = new MenuGroupModel(TextProvider.GetText<AppShellViewModel>("DkwRfkI9HQ"), menuGroupTwoItems);

                    // Replacing the whole list through the setter raises the change notification,
                    // so the flyout rebinds to the new groups in this order.
                    Menus = new List<MenuGroupModel>{ menuGroupOne, separatorGroup, menuGroupTwo };

                    // Applies the session flags set during this refresh to the tabs before the
                    // layout state switches to Success.
                    UpdateTabs(new UpdateTabsMessage(this));

                    FlyoutLayoutState = LayoutState.Success;
                });
        }

        /// <summary>
        /// Copies the session flags onto the bindable properties on the main thread, then raises
        /// change notifications for all four values.
        /// </summary>
        private void UpdateTabs(UpdateTabsMessage msg)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                IsMealEnabled = SystemConfiguration.SessionState.DisplayMeals;
                IsStoreEnabled = SystemConfiguration.SessionState.DisplayStore;
                IsQuickLinkEnabled = SystemConfiguration.SessionState.QuickLinksTotalCount > 0;
                this.InvoiceBadge = SystemConfiguration.SessionState.InvoiceCount;
                RaisePropertyChanged(() => IsMealEnabled);
                RaisePropertyChanged(() => IsStoreEnabled);
                RaisePropertyChanged(() => IsQuickLinkEnabled);
                RaisePropertyChanged(() => InvoiceBadge);
            });
        }

        /// <summary>
        /// The disclaimer type comes from the command parameter.
        /// </summary>
        public ICommand DisclaimerCommand => _disclaimerCommand ??= new AsyncCommand<DisclaimerType>(async (type) =>
        {
            await Navigate<DisclaimerViewModel>(new DisclaimerViewModelParameters { DisclaimerType = type });
        });


        public ICommand AcknowledgementCommand => _acknowledgementCommand ??= new AsyncCommand(async () =>
        {
            await Navigate<AcknowledgementViewModel>();
        });

        /// <summary>
        /// Bound by the flyout to switch between its loading and content layouts.
        /// </summary>
        public LayoutState FlyoutLayoutState
        {
            get => _flyoutLayoutState;
            set => SetProperty(ref _flyoutLayoutState, value);
        }

        /// <summary>
        /// Navigate safely
        /// </summary>
        private async Task Navigate<T>(object parameter = null) where T : BaseFormsViewModel
        {
            // Closes the flyout before showing the target view model.
            Shell.Current.FlyoutIsPresented = false;
            await ShowViewModel<T>(parameter);
        }

        /// <summary>
        /// Runs from the constructor and on each PlatformRegistered event. Every call resolves the
        /// services again and adds a new UpdateFlyoutMessage handler, whose token replaces
        /// _updateToken.
        /// </summary>
        private void RegisterDependencies()
        {
            _messageDialog = Ioc.Resolve<IMessageDialog>();
            _messengerHub = Ioc.Resolve<ITinyMessengerHub>();
            _updateToken = _messengerHub?.Subscribe<UpdateFlyoutMessage>(async _ =>
            {
                await UpdateFlyout();
            });
        }
    }
}
