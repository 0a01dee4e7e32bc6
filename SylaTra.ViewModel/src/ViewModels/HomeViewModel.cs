/*
 * Drives the home page: it edits a student's low-balance warning and meal-control limits, saves
 * them through the API client, routes quick-link taps to in-app pages or the browser, builds store
 * school filters, and shows the Greenlight card-assignment prompt. The edit flow shares state
 * across methods: the modal's OnChange sets the change flags and IsPageDirty, ApplyQueryAttributes
 * validates them and starts ExecuteSaveCommand, and a successful save copies the values into
 * _student and clears the flags. Because unchanged values fall back to _student, a loaded student
 * is expected before saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using static SylaTra.Application.Common.Global.Settings;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using static SylaTra.Application.Common.SystemConfiguration;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.Models;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
  /// <summary>
  /// Class HomeViewModel.
  /// </summary>
  /// <seealso cref="RefreshableFormsViewModel"/>
  public partial class HomeViewModel : RefreshableFormsViewModel,  IQueryAttributable
  {
    /// <summary>
    /// Gets the low balance warning command.
    /// </summary>
    /// <value>The low balance warning command.</value>
    public ICommand LowBalanceWarningCommand => _lowBalanceWarningCommand ??= new AsyncCommand(async () =>
    {
      // The low-balance amount lies between 0 and 30, where the modal keeps it.
      var parameter = new InputModalCurrencyValue(LowBalanceWarningAmount)
      {
        Title = TextProvider.GetText(this, "r5KPL60Qqq"),
        SubHeader = TextProvider.GetText(this, "SendNotificationLowBalanceText", _student?.FirstName),
        Min = 0,
        Max = 30
      };
      // Takes the entered amount and marks the page dirty only when it differs from the student's
      // saved amount, not the previous modal value. Typing the saved amount back leaves the flags
      // as they were; it does not clear them.
      parameter.OnChange = () =>
      {
        if (_student?.LowBalanceWarningAmount != parameter.Value)
        {
          LowBalanceWarningAmount = parameter.Value;
          IsPageDirty = true;
          IsLowBalanceChanged = true;
        }
      };
      // Nothing is sent to the server here. The change only sets the flags, and the save is
      // started later from ApplyQueryAttributes when the page is dirty.
      await ShowViewModel<InputModalViewModel>(parameter);
    });

        /// <summary>
    /// Gets the summary command.
    /// </summary>
    /// <value>The summary command.</value>
    public ICommand SummaryCommand => _summaryCommand ??= new AsyncCommand(async () =>
    {
      // Only DrawerLength is raised after moving to step 2, so bindings that read DrawerLength are
      // refreshed for the new step.
      DrawerStep = 2;
      RaisePropertyChanged(() => DrawerLength);
    });

    /// <summary>
    /// Gets the save command.
    /// </summary>
    /// <value>The save command.</value>
    public ICommand SaveCommand => _saveCommand ??= new AsyncCommand(ExecuteSaveCommand);

    /// <summary>
    /// Works in two delegates given to DoApiWorkAsync. The first builds the settings, sends them
    /// and reloads the students. The second handles the outcome: on a fault it logs by exception
    /// type and shows a generic dialog; on success it commits each changed value into _student and
    /// clears its flag.
    /// </summary>
    private async Task ExecuteSaveCommand()
    {
      Log.Debug($"[{nameof(HomeViewModel)}] ExecuteSaveCommand.");
      await this.DoApiWorkAsync(client =>
        {
          // Only values whose change flag is set come from the page; the rest come from _student,
          // which is read without a null check. EmailLowBalance and the meal option always use the
          // current page values, e.g. AllowAlaCarte true sends "mealsoralc".
          var settings = new StudentSettings
          {
            StudentKey = _student?.StudentSID,
            LowBalanceThreshold = IsLowBalanceChanged ? LowBalanceWarningAmount : _student.LowBalanceWarningAmount,
            EmailLowBalance = WillReceiveLowBalanceWarning,
            DailySpendingLimitAmt = IsDailySpendingLimitChanged ? DailySpendingLimit : _student.MealControlDailySpendingLimit,
            WeeklySpendingLimitAmt = IsWeeklySpendingLimitChanged ? WeeklySpendingLimit : _student.MealControlWeeklySpendingLimit,
            LimitMealOptions = AllowAlaCarte ? "mealsoralc" : "mealsonly"
          };
          // The update is sent before the student list is reloaded with the same session token, so
          // the reloaded list reflects the saved settings.
          client.UpdateNotificationSettingsAndMealControls(_student?.ClientKey, settings, SessionState.SecurityContext.SessionToken);
          SessionState.Students = client.GetStudents(SessionState.SecurityContext.SessionToken);
          RaisePropertyChanged(() => CurrentDistrict);
          // The picker is given the reloaded list, with the same student chosen from it.
          OnStudentsLoaded(this, SessionState.Students);

        }, args =>
        {
          if (args.IsFaulted)
          {
            // The specific cause is read from the inner exception of args.Exception, not from the
            // exception itself.
            var innerException = args.Exception?.InnerException;
            if (innerException is OperationCanceledException)
            {
              Log.Debug($"[{nameof(HomeViewModel)}]  AddToCartCommand. Operation Cancelled");
            }
            else if (innerException is NotAuthenticatedException notAuthenticatedException)
            {
              Log.Error($"[{nameof(HomeViewModel)}]  AddToCartCommand. Not Authenticated. Logging out", notAuthenticatedException);
              if (Ioc.TryResolve(out IEventTracker tracker))
              {
                tracker.TrackEvent("NotAuthenticatedException", new Dictionary<string, string>
                {
                  { "Method", nameof(IEndpointClient.UpdateNotificationSettingsAndMealControls) },
                  { "Exception", $"{notAuthenticatedException}" }
                });
              }
              // The logout is passed true, and the event is only tracked when an IEventTracker can
              // be resolved.
              this.Logout(true);
            }
            else if (innerException is CommunicationFailureException)
            {
              Log.Debug($"[{nameof(HomeViewModel)}]  AddToCartCommand. Communication failure");
            }
            else if (innerException is JsonServiceException jsonServiceException)
            {
              Log.Debug($"[{nameof(HomeViewModel)}]  AddToCartCommand Json Service Exception: " + jsonServiceException.Message);
            }
            // Every faulted case falls through to this dialog, including cancellation and the
            // logout path.
            _messageDialog.SendMessage(TextProvider.GetText(this, "hGb4EKjztf"), TextProvider.GetText(this, "a1MDnZ2umo"));
          }
          else
          {
            Log.Debug("[HomeViewModel] ExecuteSaveCommand. Student Settings Updated.");

            Ioc.Resolve<IEventTracker>().TrackEvent("Student", "Updated", "Student");

            // Copying into _student makes the new value the baseline for later comparisons. For
            // example, after saving 10 the modal's OnChange ignores a typed 10, and a failed
            // validation reverts to 10.
            if (IsLowBalanceChanged)
            {
              _student.LowBalanceWarningAmount = LowBalanceWarningAmount;
              RaisePropertyChanged(() => LowBalanceWarningAmount);
              IsLowBalanceChanged = false;
            }

            if (IsDailySpendingLimitChanged)
            {
              _student.MealControlDailySpendingLimit = DailySpendingLimit;
              RaisePropertyChanged(() => DailySpendingLimit);
              IsDailySpendingLimitChanged = false;
            }

            if (IsWeeklySpendingLimitChanged)
            {
              _student.MealControlWeeklySpendingLimit = WeeklySpendingLimit;
              RaisePropertyChanged(() => WeeklySpendingLimit);
              IsWeeklySpendingLimitChanged = false;
            }

            if (IsReceiveLowBalanceWarningChanged)
            {
              _student.WillReceiveLowBalanceWarning = WillReceiveLowBalanceWarning;
              IsReceiveLowBalanceWarningChanged = false;
            }

            if (IsAllowAlaCarteToggleChanged)
            {
              _student.MealOption = AllowAlaCarte ? "mealsoralc" : "mealsonly";
              IsAllowAlaCarteToggleChanged = false;
            }

            // IsPageDirty and the flags are cleared only on success. After a fault they stay set,
            // so the next dirty return to the page tries the save again.
            IsPageDirty = false;
          }
          // IsBusy is cleared whether the save failed or succeeded.
          IsBusy = false;
        });
      Log.Debug($"[{nameof(HomeViewModel)}] ExecuteSaveCommand Completed.");
    }

    /// <summary>
    /// Gets or sets a value indicating whether pending changes were handled on return from the input modal.
    /// </summary>
    /// <value><c>true</c> if pending changes were handled; otherwise, <c>false</c>.</value>
    public bool IsPageDirtyLoaded { get; set; }

    /// <inheritdoc/>
    void IQueryAttributable.ApplyQueryAttributes(IDictionary<string, string> query)
    {
      // Acts only when the query's "parameter" entry resolves to an InputModalCurrencyValue and
      // the page is dirty. The low balance, daily limit and weekly limit are checked in that
      // order. The first invalid one is reverted to the student's saved value, and the method
      // returns without saving. For example, with a valid low balance and an invalid daily limit,
      // the daily limit is reverted and the weekly limit is never checked.
      if (query.ContainsKey("parameter") && ParameterHelper.Instance.TryGetParameter<InputModalCurrencyValue>(query["parameter"], out var param))
      {
        if (IsPageDirty)
        {
          // Set before validation, so it stays true even when a check fails and nothing is saved.
          IsPageDirtyLoaded = true;

          if (IsLowBalanceChanged && !IsLowBalanceValid)
          {
            //Send an alert with the current DistrictLowBalanceThreshold
            _messageDialog.SendMessage(TextProvider.GetText(this, "LowBalanceThresoldValidationMessage"));
            LowBalanceWarningAmount = _student.LowBalanceWarningAmount;
            RaisePropertyChanged(() => LowBalanceWarningAmount);
            IsLowBalanceChanged = false;
            // Clearing IsPageDirty here also leaves any other pending flags set but unsaved until
            // the page is dirtied again.
            IsPageDirty = false;

            return;
          }

          if (IsDailySpendingLimitChanged && !IsDailySpendingLimitValid)
          {
            _messageDialog.SendMessage(DailySpendingLimitValidationMessage);
            DailySpendingLimit = _student.MealControlDailySpendingLimit;
            RaisePropertyChanged(() => DailySpendingLimit);
            IsDailySpendingLimitChanged = false;
            IsPageDirty = false;

            return;
          }

          if (IsWeeklySpendingLimitChanged && !IsWeeklySpendingLimitValid)
          {
            _messageDialog.SendMessage(WeeklySpendingLimitValidationMessage);
            WeeklySpendingLimit = _student.MealControlWeeklySpendingLimit;
            RaisePropertyChanged(() => WeeklySpendingLimit);
            IsWeeklySpendingLimitChanged = false;
            IsPageDirty = false;

            return;
          }

          if (IsLowBalanceChanged)
          {
            // The modal's final value is taken again from the parameter before saving.
            LowBalanceWarningAmount = param.Value;
            RaisePropertyChanged(() => LowBalanceWarningAmount);
          }

          // Not awaited, so this method returns before the save and its result handling finish.
          ExecuteSaveCommand();
        }
      }
    }

    /// <summary>
    /// Gets or sets the school filter items.
    /// </summary>
    public IEnumerable<SchoolFilter> SchoolFilterItems
    {
      get
      {
        return _schoolFilterItems;
      }
      set
      {
        _schoolFilterItems = value;
        // The value stored from GetStoreSchoolsList is a deferred LINQ query. Each enumeration
        // re-reads the current SessionState, so the list can change between uses.
        RaisePropertyChanged(() => SchoolFilterItems);
      }
    }

    /// <summary>
    /// Gets the quick link tapped command.
    /// </summary>
    /// <value>The quick link tapped command.</value>
    public ICommand<QuickLinkSchoolCardItems> QuickLinkTappedCommand => _quickLinkTappedCommand ??= new AsyncCommand<QuickLinkSchoolCardItems>(async q =>
    {
      // IsBusy is set for the whole time HandleUrl is awaited, including the navigation, and
      // cleared however it ends.
      IsBusy = true;

      try
      {
        // HandleUrl may return a navigation or a launcher task, or an already completed task when
        // nothing is opened.
        await HandleUrl(q.Link, q.ClientKey, q.GroupTitle, q.Id);
      }
      finally
      {
        IsBusy = false;
      }
    });

    /// <summary>
    /// Resolves in order. An empty URL does nothing. The environment base plus the link decides
    /// productKey, then the store, funds or product-list pages. When none match, the link itself
    /// must be absolute: http and https open in the browser, file URLs are re-rooted on the web
    /// service URL, and any other scheme does nothing.
    /// </summary>
    private Task HandleUrl(QuickLinkItemLink link, string clientKey, string groupTitle, string id)
    {
      var handleUrlTask = Task.CompletedTask;
      if (string.IsNullOrEmpty(link?.Url))
      {
        return handleUrlTask;
      }

      // The base URL is picked by country and environment, and its trailing '/' is trimmed, so a
      // base ending in '/' joined with a link such as "/getstoremain" gets a single slash.
      var envBaseUri = ApplicationSettings.EnvironmentSettings.Endpoints[ApplicationSettings.Country][ApplicationSettings.Environment].Url.TrimEnd('/');
      if (Uri.TryCreate(envBaseUri + link.Url, UriKind.Absolute, out var partnerUrl))
      {
        var query = System.Web.HttpUtility.ParseQueryString(partnerUrl.Query);

        var productKey = query.Get("productKey");
        // productKey wins over the path checks below. Those compare whole entries of Uri.Segments,
        // where every segment but the last keeps its trailing '/'. So "getstoremain" matches only
        // as the final segment, e.g. "/a/getstoremain" but not "/getstoremain/x". A matching path
        // whose display flag is false falls through to the absolute-link handling.
        if (!string.IsNullOrEmpty(productKey))
        {
          return ShowViewModel<ProductDetailViewModel>(new ProductDetailViewModelParameters(productKey, groupTitle, clientKey));
        }
        else if (partnerUrl.Segments.Any(x => x == "getstoremain") && SessionState.DisplayStore)
        {
          return Shell.Current.GoToAsync("//main/store");
        }
        else if (partnerUrl.Segments.Any(x => x == "listbalances") && SessionState.DisplayMeals)
        {
          return Shell.Current.GoToAsync("//main/funds");
        }
        else if (partnerUrl.Segments.Any(x => x == "getlistproducts") && SessionState.DisplayStore)
        {
          // When the query lacks selectedProductGroupIDs this is null, and the interpolated route
          // ends in "groups=".
          var selectedProductGroupId = query.Get("selectedProductGroupIDs");
          // Rebuilds SchoolFilterItems first, so both the fallback filter and the available
          // filters come from the current session.
          GetStoreSchoolsList();
          // The school must belong to the district whose key equals clientKey and carry the tapped
          // id as its SchoolSID.
          var school = SessionState.AssociatedDistricts?.FirstOrDefault(x => x.DistrictKey == clientKey)?.Schools?.FirstOrDefault(x => x.SchoolSID == id);
          if (!string.IsNullOrEmpty(school?.SchoolSID))
          {
            ParameterHelper.Instance.SetParameter("SchoolFilters", new SchoolFilter()
            {
              DistrictId = clientKey,
              SchoolID = school?.SchoolSID ?? id,
              ClientKey = clientKey,
              SchoolName = school?.SchoolName
            });
          }
          else
          {
            // Falls back to the first available filter, which is null when no student has a
            // matching district and enrollment, or the session has no student list.
            ParameterHelper.Instance.SetParameter("SchoolFilters", SchoolFilterItems?.FirstOrDefault());
          }
          ParameterHelper.Instance.SetParameter("AvailableSchoolFilters", SchoolFilterItems);
          return Shell.Current.GoToAsync($"storepage?groups={selectedProductGroupId}");
        }

      }

      // Also reached when the base-joined URL matched no branch. A relative link.Url fails this
      // absolute parse, and nothing is opened.
      bool isValidLink = Uri.TryCreate(link?.Url, UriKind.Absolute, out var url);
      if (!isValidLink)
      {
        return handleUrlTask;
      }

      if (url.Scheme == Uri.UriSchemeHttp || url.Scheme == Uri.UriSchemeHttps)
      {
        handleUrlTask = Launcher.OpenAsync(url);
      }
      else if (url.Scheme == Uri.UriSchemeFile)
      {
        // The file URL's original text is appended directly to the web service URL.
        var serverPath = new Uri($"{Constants.WebServiceUrl}{url.OriginalString}");
        handleUrlTask = Launcher.OpenAsync(serverPath);
      }

      return handleUrlTask;
    }

    /// <summary>
    /// One filter per student: the district matches the student's ClientKey, and the enrollment in
    /// that district is preferred over the first enrollment. Students lacking either are dropped.
    /// Filters equal in all five fields collapse to the first, so two siblings at the same school
    /// give one entry.
    /// </summary>
    private void GetStoreSchoolsList()
    {
      var schoolFilters = SessionState.Students?.Select(x =>
      {
        var district = SessionState.AssociatedDistricts?.FirstOrDefault(d => d.DistrictKey == x.ClientKey);
        var enrollment = x.Enrollments?.FirstOrDefault(e => e.DistrictKey == x.ClientKey) ?? x.Enrollments?.FirstOrDefault();
        return new
        {
          District = district,
          Enrollment = enrollment,
          Student = x
        };
      })
        .Where(x => x.District != null && x.Enrollment != null)
        .Select(x => new SchoolFilter()
        {
          DistrictId = x.District.DistrictKey,
          DistrictName = x.District.DistrictName,
          FilterID = x.Enrollment.SchoolID,
          SchoolID = x.Enrollment.SchoolSID,
          SchoolName = x.Enrollment.SchoolName,
        })
        .GroupBy(x => new { x.DistrictId, x.DistrictName, x.FilterID, x.SchoolID, x.SchoolName })
        .Select(x => x.First());
      SchoolFilterItems = schoolFilters;
    }

    /// <summary>
    /// Method to show/hide Greenlight Marketing Banner on Home Page.
    /// </summary>
    private async Task ShowHideMarketingBanner()
    {
      // The drawer is toggled only after the student check has run and the household has students.
      if (IsStudentAvailableExecuted && HouseholdStudents.Count > 0)
        DrawerOpen = !DrawerOpen;
      //Added logic to display assign a card only if the RegisterGL Status in NoOp(4) And Need Agreement(2)
      if (SessionState.RegisterGreenLightAccount?.Status == GreenlightRegistrationStatus.AlreadyRegistered || SessionState.RegisterGreenLightAccount?.Status == GreenlightRegistrationStatus.Complete)
      {
        // The prompt needs a registration status of AlreadyRegistered or Complete, at least one
        // unlinked card, Greenlight enabled and the session flag unset. Setting the flag keeps
        // either prompt block from running again until it is cleared.
        if (!SessionState.IsUnlinkedCardExecuted && UnlinkedCards.Any() && IsGreenLightEnabled)
        {
          UpdateStudentCollection();
          AssignCardPrompt();
          OrderSteps = UnlinkedCards.Count();
          _tracker?.TrackEvent("Has GL Students");
          SessionState.IsUnlinkedCardExecuted = true;
        }
      }
    }

    private void OnCardLinkChanged(CardLinkChangedMessage msg)
    {
      try
      {
        this.UpdateGreenlightCardCollection(UnlinkedCards);
        // Not awaited, and it contains no await itself, so it runs to completion here. Its
        // exceptions go to its returned task rather than to this catch.
        ShowHideMarketingBanner();
        RaisePropertyChanged(() => SelectedStudent);
        RaisePropertyChanged(() => GreenLightMarketingEnabled);
        RaisePropertyChanged(() => HomeItems);
        // Repeats the prompt check for households without students and shares the same session
        // flag, so the prompt is not shown twice.
        if (HouseholdStudents == null || HouseholdStudents.Count <= 0)
        {
          //Added logic to display assign a card only if the RegisterGL Status in NoOp(4) And Need Agreement(2)
          if (SessionState.RegisterGreenLightAccount?.Status == GreenlightRegistrationStatus.AlreadyRegistered || SessionState.RegisterGreenLightAccount?.Status == GreenlightRegistrationStatus.Complete)
          {
            if (!SessionState.IsUnlinkedCardExecuted && UnlinkedCards.Any() && IsGreenLightEnabled)
            {
              UpdateStudentCollection();
              AssignCardPrompt();
              OrderSteps = UnlinkedCards.Count();
              _tracker?.TrackEvent("Has GL Students");
              SessionState.IsUnlinkedCardExecuted = true;
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Exceptions from the refresh are logged and not rethrown, so the message sender is not
        // affected.
        CrashLogger.LogException(ex);
      }
    }

    private Task ValueAddStudentsRepeater(Task t)
    {
      // With no students and no households, the add-students modal is shown on the main thread.
      // The returned task finishes only after finishSource completes, and the continuation's
      // thread blocks on Wait until then.
      if (SessionState.Students?.Any() != true && !SessionState.HouseHolds.Any())
      {
        var finishSource = new TaskCompletionSource<bool>();
        return MainThread.InvokeOnMainThreadAsync(() => ShowModalViewModel<ValueAddStudentsViewModel>(new ValueAddStudentParameter
        {
          FinishSource = finishSource
        }))
          .ContinueWith(_ => finishSource.Task.Wait());
      }

      // With students or households present, the layout state is only re-announced and the
      // returned task is already complete.
      RaisePropertyChanged(() => StudentLayoutState);

      return Task.CompletedTask;
    }
  }

}
