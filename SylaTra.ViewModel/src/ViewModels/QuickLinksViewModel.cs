/*
 * Splits the session's quick links into a general list and a "Tools" list, and groups site quick
 * links into school cards. GetQuicklinksList rebuilds all three lists from SessionState on Init
 * and after a successful refresh. Tapping a link calls HandleUrl, which resolves the link against
 * the configured endpoint. It then opens product detail, moves within the shell to store, funds or
 * store page, or launches an outside URL. RefreshCommand fetches both link sets with the session
 * token and stores them in SessionState; on failure it shows an error dialog and logs out when
 * authentication fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Localization;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;
using static SylaTra.Application.Common.SystemConfiguration;
using static SylaTra.Application.Common.Global.Settings;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels;
    
public class QuickLinksViewModel : RefreshableFormsViewModel
{
    private ViewType _viewType;
    private string ViewModelText = $"[QuickLinksViewModel]";
    /// <summary>
    /// The backing lists start empty, so bindings see empty collections until GetQuicklinksList
    /// runs.
    /// </summary>
    private IList<QuickLinkGroup> _quickLinkItems = new List<QuickLinkGroup>();
    private IList<QuickLinkGroup> _toolsQuickLinkItems = new List<QuickLinkGroup>();
    private IList<QuickLinkSchoolGroup> _quickLinkSchoolCardItems = new List<QuickLinkSchoolGroup>();
    private IEnumerable<SchoolFilter> _schoolFilterItems = new List<SchoolFilter>();

    private ICommand _messageCommand;
    private ICommand _showCartCommand;
    private ICommand _refreshCommand;
    /// <summary>
    /// Resolved once in the constructor and used only to show the refresh error message.
    /// </summary>
    private readonly IMessageDialog _messageDialog;
    private ICommand<QuickLinkSchoolCardItems> _schoolTappedCommand;
    private ICommand<QuickLinkItems> _quickLinkTappedCommand;

    public IList<QuickLinkGroup> QuickLinkItems
    {
        get => _quickLinkItems; 
        set
        {
            _quickLinkItems = value; 
            RaisePropertyChanged(() => QuickLinkItems); 
        }
    }  
    public IList<QuickLinkGroup> ToolsQuickLinkItems
    {
        get => _toolsQuickLinkItems; 
        set
        {
            _toolsQuickLinkItems = value; 
            RaisePropertyChanged(() => ToolsQuickLinkItems);
        }
    }

    public IList<QuickLinkSchoolGroup> QuickLinkSchoolCardItems
    {
        get => _quickLinkSchoolCardItems; 
        set
        {
            _quickLinkSchoolCardItems = value; 
            RaisePropertyChanged(() => QuickLinkSchoolCardItems); 
        }
    }

    public IEnumerable<SchoolFilter> SchoolFilterItems
    {
        get => _schoolFilterItems; 
        set
        {
            _schoolFilterItems = value; 
            RaisePropertyChanged(() => SchoolFilterItems); 
        }
    }

    public override async Task Start()
    {
        await base.Start();
    }

    /// <summary>
    /// Builds the lists straight from SessionState before the base init runs, so
    /// SessionState.QuickLinks and SiteQuickLinks must already be set, because GetQuicklinksList
    /// enumerates them without null checks.
    /// </summary>
    public override async Task Init()
    {
        GetQuicklinksList();
        await base.Init();
    }

    public QuickLinksViewModel()
    {
        _messageDialog = Ioc.Resolve<IMessageDialog>();
    }

    public ICommand MessageCommand
    {
        // Created on first access and cached; it opens MessagesViewModel with no parameter.
        get { return _messageCommand ?? (_messageCommand = new Command(async () => await ShowViewModel<MessagesViewModel>(null))); }
    }
    
    /// <summary>
    /// Cached like the other commands; IsBusy is cleared in finally so a failed navigation does not
    /// leave the view busy.
    /// </summary>
    public ICommand<QuickLinkSchoolCardItems> SchoolTappedCommand
    {
        get
        {
            return _schoolTappedCommand ??
                   (_schoolTappedCommand = new AsyncCommand<QuickLinkSchoolCardItems>(async q =>
                   {
                       IsBusy = true;
                       try
                       {
                           await HandleUrl(q.Link, q.ClientKey, q.GroupTitle, q.Id);
                       }
                       finally
                       {
                           IsBusy = false;
                       }
                   }));
        }
    }
    
    public ICommand<QuickLinkItems> QuickLinkTappedCommand
    {
        get
        {
            return _quickLinkTappedCommand ??
                   (_quickLinkTappedCommand = new AsyncCommand<QuickLinkItems>(async q =>
                   {
                       IsBusy = true;
                       try
                       {
                           await HandleUrl(q.Link, q.ClientKey, q.GroupTitle, q.Id);
                       }
                       finally
                       {
                           IsBusy = false;
                       }
                   }));
        }
    }
    
    /// <summary>
    /// The checks run in order and the first match wins. A link whose query has productKey goes to
    /// product detail even if its path also names a store action. Links that match no in-app route
    /// fall through to the outside-URL handling at the end.
    /// </summary>
    private Task HandleUrl(QuickLinkItemLink link, string? clientKey, string? groupTitle, string? id)
    {
        // Returned unchanged when the link has no URL or no case below applies.
        Task task = Task.CompletedTask;
        if(string.IsNullOrEmpty(link?.Url))
            return task;
        var baseUri = ApplicationSettings.EnvironmentSettings.Endpoints[ApplicationSettings.Country][ApplicationSettings.Environment].Url.TrimEnd('/');
        if (Uri.TryCreate(baseUri + link.Url, UriKind.Absolute, out var absoluteUri))
        {
            // Get returns null for a missing key, which the IsNullOrEmpty check treats as no
            // product link.
            NameValueCollection queryParams = HttpUtility.ParseQueryString(absoluteUri.Query);
            string productKey = queryParams.Get("productKey");
            if (!string.IsNullOrEmpty(productKey))
            {
                return ShowViewModel<ProductDetailViewModel>(new ProductDetailViewModelParameters(productKey, groupTitle, clientKey));
            }

            // Uri.Segments keeps the trailing slash on every segment but the last, so the keyword
            // matches only as the final path segment: "/a/getstoremain" matches, "/getstoremain/x"
            // does not. If the session flag is off, the link falls through to outside handling.
            if (absoluteUri.Segments.Any(x => x == "getstoremain") && SessionState.DisplayStore)
            {
                return Shell.Current.GoToAsync("//main/store");
            }

            if (absoluteUri.Segments.Any(x => x == "listbalances") && SessionState.DisplayMeals)
            {
                return Shell.Current.GoToAsync("//main/funds");
            }

            if (absoluteUri.Segments.Any(x => x == "getlistproducts") && SessionState.DisplayStore)
            {
                // A missing group id leaves category null, which interpolates as an empty value
                // ("storepage?groups=").
                string? category = queryParams.Get("selectedProductGroupIDs");
                // Must run before the filters below are read, since it refreshes SchoolFilterItems
                // from the current students and districts.
                GetStoreSchoolsList();
                // A school is matched only when the link's client key names an associated district
                // and its id matches a SchoolSID in that district; otherwise the first available
                // filter is used, which is null when there are none or no student list.
                var school = SessionState.AssociatedDistricts?.FirstOrDefault(x => x.DistrictKey == clientKey)?.Schools?.FirstOrDefault(x => x.SchoolSID == id);
                if (!string.IsNullOrEmpty(school?.SchoolSID))
                {
                    // The link's client key fills both DistrictId and ClientKey of the chosen
                    // filter.
                    ParameterHelper.Instance.SetParameter("SchoolFilters", new SchoolFilter{ DistrictId = clientKey, SchoolID = school?.SchoolSID ?? id, ClientKey = clientKey, SchoolName = school?.SchoolName });
                }
                else
                {
                    ParameterHelper.Instance.SetParameter("SchoolFilters", SchoolFilterItems?.FirstOrDefault());
                }
                ParameterHelper.Instance.SetParameter("AvailableSchoolFilters", SchoolFilterItems);
                // A relative route, pushed onto the current shell navigation stack.
                return Shell.Current.GoToAsync($"storepage?groups={category}");
            }
        }
        //external url
        if (Uri.TryCreate(link?.Url, UriKind.Absolute, out var uri))
        {
            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                task = Launcher.OpenAsync(uri);
            }
            else if (uri.Scheme == Uri.UriSchemeFile)
            {
                // For a file-scheme URI, its original text is appended to the web service URL and
                // that address is opened.
                task = Launcher.OpenAsync(new Uri($"{Constants.WebServiceUrl}{uri.OriginalString}"));
            }
        }
        return task;
    }
    
    /// <summary>
    /// CanExecute is false while IsRefreshing is set, so a pull-to-refresh cannot start a second
    /// fetch while one is running.
    /// </summary>
    public override ICommand RefreshCommand
    {
        get
        {
            return _refreshCommand ??
                   (_refreshCommand = new AsyncCommand(async () =>
                       {
                           await this.DoApiWorkAsync(client =>
                           {
                               IsBusy = IsRefreshing = true;
                               // Without a session token the work ends without a request; the busy
                               // flags are still reset after the await.
                               if (string.IsNullOrEmpty(SessionState?.SecurityContext.SessionToken))
                               {
                                   Log.Debug("[QuickLinksViewModel] RefreshCommand terminating. Session Token null.");
                                   return;
                               }
                               (SessionState.QuickLinks, SessionState.SiteQuickLinks) = client.GetQuickLinks(SessionState.SecurityContext.SessionToken);
                           }, task =>
                               {
                                   // Each faulted case is logged by its inner exception type; an
                                   // authentication failure also tracks an event and forces a
                                   // logout. Every fault then goes to the crash logger and shows
                                   // the error dialog, and the lists are not rebuilt.
                                   if (task.IsFaulted)
                                   {
                                       switch (task.Exception?.InnerException)
                                       {
                                           case OperationCanceledException ex:
                                               Log.Debug($"[QuickLinksViewModel] RefreshCommand. Operation Cancelled");
                                               break;
                                           case NotAuthenticatedException ex:
                                               Log.Error($"[QuickLinksViewModel] RefreshCommand. Not Authenticated. Logging out", ex);
                                               if (Ioc.TryResolve(out IEventTracker tracker))
                                               {
                                                   tracker.TrackEvent(nameof(NotAuthenticatedException), new Dictionary<string, string>
                                                   {
                                                       { "Method", "UpdateNotificationSettingsAndMealControls" },
                                                       { "Exception", $"{ex}" }
                                                   });
                                               }
                                               this.Logout(true, null, true);
                                               break;
                                           case CommunicationFailureException ex:
                                               Log.Debug($"[QuickLinksViewModel] RefreshCommand. Communication failure");
                                               break;
                                           case JsonServiceException ex:
                                               Log.Debug($@"[QuickLinksViewModel] RefreshCommand Json Service Exception: {ex.Message}");
                                               break;
                                       }
                                       CrashLogger.LogException(task.Exception?.InnerException);
                                       _messageDialog.SendMessage(
                                           TextProvider.GetText<QuickLinksViewModel>("RefreshError"),
                                           TextProvider.GetText<QuickLinksViewModel>("jMkm6Z0IcY"));
                                       return;
                                   }
                                   // Success path: rebuilds the bound lists from the links just
                                   // stored in SessionState.
                                   GetQuicklinksList();
                               }
                           );
                           IsBusy = IsRefreshing = false;
                       }, () => !IsRefreshing)
                   );
        }
    }
    
    /// <summary>
    /// A link goes to the tools list only when its GroupTitle equals "Tools" exactly, a
    /// case-sensitive comparison. GroupTitle must not be null, since Equals is called on it.
    /// </summary>
    private void GetQuicklinksList()
    {
        IList<QuickLinkItems> quicklinksItems = new List<QuickLinkItems>();
        IList<QuickLinkItems> toolsQuicklinksItems = new List<QuickLinkItems>();
        foreach (QuickLinkItems q in SessionState.QuickLinks)
        {
            if (q.GroupTitle.Equals("Tools"))
                toolsQuicklinksItems.Add(q);
            else
                quicklinksItems.Add(q);
        }
        
        // New lists are filled rather than the shown ones, so the change events raised afterwards
        // hand bindings another list, which they reload.
        _quickLinkItems = new List<QuickLinkGroup>();
        _quickLinkSchoolCardItems = new List<QuickLinkSchoolGroup>();
        _toolsQuickLinkItems = new List<QuickLinkGroup>();

        // Adds go through the getters into the fresh lists and raise no events. Site groups are
        // sorted by title, while the other two lists keep the order in which each title first
        // appears.
        SessionState.SiteQuickLinks
            .GroupBy(x => x.GroupTitle)
            .OrderBy(x => x.Key)
            .ForEach(x => QuickLinkSchoolCardItems.Add(new QuickLinkSchoolGroup(x.Key, x)));
        
        quicklinksItems
            .GroupBy(x => x.GroupTitle)
            .ForEach(x => QuickLinkItems.Add(new QuickLinkGroup(x.Key, x)));
        toolsQuicklinksItems
            .GroupBy(x => x.GroupTitle)
            .ForEach(x => ToolsQuickLinkItems.Add(new QuickLinkGroup(x.Key, x)));
        // Raised only after all three lists are filled, so bindings reload each list once.
        RaisePropertyChanged(() => QuickLinkItems);
        RaisePropertyChanged(() => QuickLinkSchoolCardItems);
        RaisePropertyChanged(() => ToolsQuickLinkItems);
    }

    /// <summary>
    /// For each student it looks up the district whose DistrictKey equals the student's ClientKey.
    /// It picks the first enrollment whose SchoolSID is in that district, then falls back to
    /// matching by SchoolNumber. Students with no district or matching enrollment are dropped, and
    /// filters whose five fields are all equal collapse to the first. A null student list makes
    /// SchoolFilterItems null. The stored value is a deferred query, so each enumeration re-reads
    /// SessionState as it is at that moment.
    /// </summary>
    private void GetStoreSchoolsList()
    {
        SchoolFilterItems = SessionState.Students?
            .Select(x => new { student = x, district = SessionState.AssociatedDistricts?.FirstOrDefault(d => d.DistrictKey == x.ClientKey)})
            .Select(x => new { x.district, enrollment = x.student.Enrollments?.FirstOrDefault(e => x.district?.Schools?.FirstOrDefault(d => d.SchoolSID == e.SchoolSID) != null) ?? x.student.Enrollments?.FirstOrDefault(e => x.district?.Schools?.FirstOrDefault(d => d.SchoolNumber == e.SchoolNumber) != null) })
            .Where(x => x.district != null && x.enrollment != null)
            .Select(x => new SchoolFilter
            {
                DistrictId = x.district!.DistrictKey,
                DistrictName = x.district.DistrictName,
                FilterID = x.enrollment!.SchoolID,
                SchoolID = x.enrollment.SchoolSID,
                SchoolName = x.enrollment.SchoolName
            })
            .GroupBy(x => new { x.DistrictId, x.DistrictName, x.FilterID, x.SchoolID, x.SchoolName })
            .Select(x => x.First());
    }
}
