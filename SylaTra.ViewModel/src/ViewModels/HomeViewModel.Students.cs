using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Loader;
using Xamarin.CommunityToolkit.UI.Views;

namespace SylaTra.ViewModel.ViewModels;

/// <summary>
/// The main part of HomeViewModel: the selected student's meal controls and low-balance settings,
/// the drawer that adds household students, and the loading that each refresh pass asks for by
/// publishing RefreshHomeMessage.
/// </summary>
public partial class HomeViewModel
{
    private readonly IEndpointClient _client;
    private readonly IMessageDialog _messageDialog;
    private readonly IEventTracker _tracker;
    private readonly LoadHandler _handler;
    private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
    private readonly BasketViewModel _cartPage = new BasketViewModel();
    private bool _loading;
    private bool _isStudentRemoved;
    private Student _student;
    private ApplicationSession _session;
    private IEnumerable<SchoolFilter> _schoolFilterItems;
    private ICommand _lowBalanceWarningCommand;
    private ICommand _summaryCommand;
    private ICommand _saveCommand;
    private ICommand<QuickLinkSchoolCardItems> _quickLinkTappedCommand;
    private ICommand _studentTappedCommand;
    private ICommand _dailyLimitCommand;
    private ICommand _weeklyLimitCommand;
    private bool _willReceiveLowBalanceWarning;
    private bool _allowAlaCarte;
    private decimal _dailySpendingLimit;
    private decimal _weeklySpendingLimit;
    private bool _dailySpendsToggleEnabled;
    private bool _weeklySpendsToggleEnabled;
    private bool _isPageDirty;
    private bool _drawerOpen;
    private int _drawerStep;
    private int _orderSteps;
    private List<StudentRegistration> _householdStudents = new List<StudentRegistration>();
    private LayoutState _studentLayoutState = LayoutState.Loading;
    private Student _photoEditedStudent;
    private bool _showImageEditor;

    public HomeViewModel(IEndpointClient client, IMessageDialog messageDialog)
    {
        _client = client;
        _messageDialog = messageDialog;
        Ioc.TryResolve(out _tracker);

        _handler = new LoadHandler(client);
        _handler.StudentsLoaded += OnStudentsLoaded;
        _handler.GreenlightRegistrationLoaded += (s, registration) => RaisePropertyChanged(() => GreenLightMarketingEnabled);

        _messenger?.Subscribe<CardLinkChangedMessage>(OnCardLinkChanged);
        _messenger?.Subscribe<RefreshHomeMessage>(_ => LoadHome());

        // DrawerStep indexes this list. Step one adds the ticked household students, step two
        // follows while they are added, step three sums up, step four offers the unlinked
        // Greenlight cards and step five follows a photo edit.
        DrawerSteps = new List<IStep>
        {
            new HomeDrawerStepOne(_ => this.DoApiWorkAsync(FinishAddingStudent)),
            new HomeDrawerStepTwo(),
            new HomeDrawerStepThree(() =>
            {
                DrawerStep = 0;
                RaisePropertyChanged(() => DrawerLength);
            }, () => DrawerOpen = false),
            new HomeDrawerStepFour(),
            new HomeDrawerStepFive()
        };
    }

    public override async Task Start()
    {
        await base.Start();
        await Refresh();
    }

    public override Task Refresh(bool showLoadingIndicator)
    {
        // A new sign-in: the last session's students, household list and drawer go, and this
        // session's are loaded as at the first sign-in.
        if (_session != SystemConfiguration.SessionState)
        {
            _session = SystemConfiguration.SessionState;
            IsStudentAvailableExecuted = false;
            HouseholdStudents = new List<StudentRegistration>();
            DrawerStep = 0;
            DrawerOpen = false;
            OnStudentsLoaded(this, _session.Students ?? new List<Student>());
        }

        return InternalRefreshTask();
    }

    /// <summary>
    /// Loads the Greenlight registration, the students and, once a sign-in, the household
    /// students, which the session keeps too. Runs for every RefreshHomeMessage: at the end of a
    /// refresh pass, after a student was added and after a photo was edited. With no students and
    /// no households, the add-students modal follows.
    /// </summary>
    private void LoadHome()
    {
        _handler.GetLoader<GreenlightRegistrationLoader>().Load();
        _handler.GetLoader<StudentLoader>().Load().ContinueWith(ValueAddStudentsRepeater);

        if (!IsStudentAvailableExecuted)
        {
            this.DoApiWorkAsync(client =>
            {
                HouseholdStudents = client.GetHouseholdStudents(SystemConfiguration.SessionState.SecurityContext.SessionToken).ToList();
                SystemConfiguration.SessionState.HouseHolds = HouseholdStudents;
                IsStudentAvailableExecuted = true;
            });
        }
    }

    /// <summary>
    /// Keeps the selected student when the new list still has them, and otherwise selects the
    /// first one. The selection is made after the list is announced, since a picker showing the
    /// list clears its selection when the list is replaced.
    /// </summary>
    private void OnStudentsLoaded(object sender, IEnumerable<Student> students)
    {
        RunOnUiThread(() =>
        {
            var selected = students.FirstOrDefault(s => s.StudentSID == _student?.StudentSID) ?? students.FirstOrDefault();

            UpdateStudentCollection();
            selectStudent(selected);
            StudentLayoutState = LayoutState.Success;
        });
    }

    /// <summary>
    /// Shows the student's saved settings, or none without a student; unsaved changes of the
    /// previous student are dropped.
    /// </summary>
    private void selectStudent(Student student)
    {
        _student = student;
        LowBalanceWarningAmount = student?.LowBalanceWarningAmount ?? 0;
        WillReceiveLowBalanceWarning = student?.WillReceiveLowBalanceWarning == true;
        DailySpendingLimit = student?.MealControlDailySpendingLimit ?? 0;
        WeeklySpendingLimit = student?.MealControlWeeklySpendingLimit ?? 0;
        AllowAlaCarte = string.Compare("mealsoralc", student?.MealOption, StringComparison.CurrentCultureIgnoreCase) == 0;
        DailySpendsToggleEnabled = DailySpendingLimit > 0;
        WeeklySpendsToggleEnabled = WeeklySpendingLimit > 0;

        IsPageDirty = IsLowBalanceChanged = false;
        // Every value shown depends on the student, so all bindings are read again.
        RaisePropertyChanged(string.Empty);
    }

    /// <summary>
    /// Runs the next steps once canContinue gives true.
    /// </summary>
    private async Task InternalRefreshNextSteps(Task<bool> canContinue)
    {
        if (await canContinue)
            await InternalRefreshNextSteps();
    }

    /// <summary>
    /// Opens the drawer on the step that offers the unlinked Greenlight cards.
    /// </summary>
    private Task AssignCardPrompt()
    {
        DrawerStep = 3;
        RaisePropertyChanged(() => DrawerLength);
        DrawerOpen = true;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Takes the session's students into HomeItems and announces them. HomeItems changes only
    /// here, so a binding that reads it again while a student is chosen gets the list it shows.
    /// </summary>
    private void UpdateStudentCollection()
    {
        HomeItems = SystemConfiguration.SessionState.Students;
        RaisePropertyChanged(() => HomeItems);
    }

    /// <summary>
    /// Refills cards with the household's Greenlight cards that are neither linked nor rejected.
    /// </summary>
    private void UpdateGreenlightCardCollection(List<GreenlightCard> cards)
    {
        var loaded = _client.GetGreenlightCards(SystemConfiguration.SessionState.SecurityContext.SessionToken);
        cards.Clear();
        cards.AddRange(loaded.Where(c => !c.LinkedToHousehold && !c.GreenlightChildLinkRejected));
        RaisePropertyChanged(() => UnlinkedCards);
    }

    /// <summary>
    /// Opens the tapped student's detail.
    /// </summary>
    public ICommand StudentTappedCommand => _studentTappedCommand ??= new AsyncCommand<Student>(student =>
        ShowViewModel<StudentDetailViewModel>(new StudentDetailViewModelParameters { Student = student }));

    #region Meal controls and low balance

    public ICommand DailyLimitCommand => _dailyLimitCommand ??= new AsyncCommand(SetMealControlDailyMax);

    public ICommand WeeklyLimitCommand => _weeklyLimitCommand ??= new AsyncCommand(SetMealControlWeeklyMax);

    public Student SelectedStudent
    {
        get => _student;
        set => selectStudent(value);
    }

    /// <summary>
    /// Every setting below acts on the selected student, so the page shows them only with one.
    /// </summary>
    public bool HasSelectedStudent => _student != null;

    public District CurrentDistrict => SystemConfiguration.SessionState.AssociatedDistricts?.FirstOrDefault(d => d.DistrictKey == _student?.ClientKey);

    public bool HasMealControls => (CurrentDistrict?.MealControlAccess ?? MealControlAccess.None) != MealControlAccess.None;

    public bool CanEditMealControls => CurrentDistrict?.MealControlAccess == MealControlAccess.Edit;

    public bool CanEditAlaCarte => CanEditMealControls && CurrentDistrict.MealOptionsEnabled;

    public bool PushNotificationsEnabled => Ioc.TryResolve(out IPlatformNotificationsRegistrar registrar) && registrar.IsPushNotificationsEnabled;

    public decimal LowBalanceWarningAmount { get; set; }

    // The four settings below mark their change, and the page dirty, when they differ from the
    // selected student's saved value.
    public bool WillReceiveLowBalanceWarning
    {
        get => _willReceiveLowBalanceWarning;
        set
        {
            _willReceiveLowBalanceWarning = value;
            IsPageDirty |= IsReceiveLowBalanceWarningChanged = _student != null && value != _student.WillReceiveLowBalanceWarning;
        }
    }

    public bool AllowAlaCarte
    {
        get => _allowAlaCarte;
        set
        {
            _allowAlaCarte = value;
            IsPageDirty |= IsAllowAlaCarteToggleChanged = _student != null && value != (string.Compare("mealsoralc", _student.MealOption, StringComparison.CurrentCultureIgnoreCase) == 0);
        }
    }

    public decimal DailySpendingLimit
    {
        get => _dailySpendingLimit;
        set
        {
            _dailySpendingLimit = value;
            IsPageDirty |= IsDailySpendingLimitChanged = _student != null && value != _student.MealControlDailySpendingLimit;
        }
    }

    public decimal WeeklySpendingLimit
    {
        get => _weeklySpendingLimit;
        set
        {
            _weeklySpendingLimit = value;
            IsPageDirty |= IsWeeklySpendingLimitChanged = _student != null && value != _student.MealControlWeeklySpendingLimit;
        }
    }

    public bool DailySpendsToggleEnabled
    {
        get => _dailySpendsToggleEnabled;
        set => SetProperty(ref _dailySpendsToggleEnabled, value);
    }

    public bool WeeklySpendsToggleEnabled
    {
        get => _weeklySpendsToggleEnabled;
        set => SetProperty(ref _weeklySpendsToggleEnabled, value);
    }

    public bool IsPageDirty
    {
        get => _isPageDirty;
        set => SetProperty(ref _isPageDirty, value);
    }

    public bool IsLowBalanceChanged { get; set; }

    public bool IsReceiveLowBalanceWarningChanged { get; set; }

    public bool IsAllowAlaCarteToggleChanged { get; set; }

    public bool IsDailySpendingLimitChanged { get; set; }

    public bool IsWeeklySpendingLimitChanged { get; set; }

    public bool IsLowBalanceValid => IsLowBalanceAmountValid(LowBalanceWarningAmount);

    public bool IsDailySpendingLimitValid => IsDailyLimitValid(CurrentDistrict, DailySpendingLimit);

    public bool IsWeeklySpendingLimitValid => IsWeeklyLimitValid(CurrentDistrict, WeeklySpendingLimit);

    public string DailySpendingLimitValidationMessage => DailyLimitValidationMessage(CurrentDistrict);

    public string WeeklySpendingLimitValidationMessage => WeeklyLimitValidationMessage(CurrentDistrict);

    // Home's rules for a student's settings, which the student settings page applies too.

    /// <summary>
    /// The same bounds as the low-balance input modal: 0 to 30.
    /// </summary>
    internal static bool IsLowBalanceAmountValid(decimal amount) => amount >= 0 && amount <= 30;

    internal static string LowBalanceValidationMessage => TextProvider.GetText<HomeViewModel>("LowBalanceThresoldValidationMessage");

    internal static bool IsDailyLimitValid(District district, decimal limit) => IsLimitValid(limit, district?.MealControlDailySpendingLimitMin ?? 0, district?.MealControlDailySpendingLimitMax ?? 0);

    internal static bool IsWeeklyLimitValid(District district, decimal limit) => IsLimitValid(limit, district?.MealControlWeeklySpendingLimitMin ?? 0, district?.MealControlWeeklySpendingLimitMax ?? 0);

    internal static string DailyLimitValidationMessage(District district) => LimitValidationMessage(district?.MealControlDailySpendingLimitMin ?? 0, district?.MealControlDailySpendingLimitMax ?? 0);

    internal static string WeeklyLimitValidationMessage(District district) => LimitValidationMessage(district?.MealControlWeeklySpendingLimitMin ?? 0, district?.MealControlWeeklySpendingLimitMax ?? 0);

    /// <summary>
    /// A limit of 0 means no limit. Otherwise it lies within the district's bounds, where a
    /// maximum of 0 means no upper bound, as in SetMealControlDailyMax.
    /// </summary>
    private static bool IsLimitValid(decimal limit, decimal min, decimal max) => limit == 0 || (limit >= min && (max == 0 || limit <= max));

    private static string LimitValidationMessage(decimal min, decimal max) => max == 0
        ? TextProvider.GetText<HomeViewModel>("GreaterThan", min.ToString("C"))
        : TextProvider.GetText<HomeViewModel>("Between", min.ToString("C"), max.ToString("C"));

    #endregion

    #region Students, drawer and Greenlight

    public IEnumerable<Student> HomeItems { get; private set; }

    public LayoutState StudentLayoutState
    {
        get => _studentLayoutState;
        set => SetProperty(ref _studentLayoutState, value);
    }

    public bool HasProfileLoaded => SystemConfiguration.SessionState.Parent?.ProfileOrValueAddedPageLoaded == true;

    public List<StudentRegistration> HouseholdStudents
    {
        get => _householdStudents;
        set => SetProperty(ref _householdStudents, value);
    }

    public bool IsStudentAvailableExecuted { get; set; }

    public IList<IStep> DrawerSteps { get; }

    public bool DrawerOpen
    {
        get => _drawerOpen;
        set => SetProperty(ref _drawerOpen, value);
    }

    public int DrawerStep
    {
        get => _drawerStep;
        set => SetProperty(ref _drawerStep, value);
    }

    /// <summary>
    /// Drawer height for each DrawerStep: 0 the household students 700, 2 the summary 620, any
    /// other step -1, its own height.
    /// </summary>
    public double DrawerLength => DrawerStep switch
    {
        0 => 700,
        2 => 620,
        _ => -1
    };

    public List<GreenlightCard> UnlinkedCards { get; } = new List<GreenlightCard>();

    public int OrderSteps
    {
        get => _orderSteps;
        set => SetProperty(ref _orderSteps, value);
    }

    public bool IsGreenLightEnabled => SystemConfiguration.SessionState.EnableGreenLight;

    /// <summary>
    /// The Greenlight banner invites a parent who has no registration yet.
    /// </summary>
    public bool GreenLightMarketingEnabled => IsGreenLightEnabled && SystemConfiguration.SessionState.RegisterGreenLightAccount == null;

    public Student PhotoEditedStudent
    {
        get => _photoEditedStudent;
        set => SetProperty(ref _photoEditedStudent, value);
    }

    public bool ShowImageEditor
    {
        get => _showImageEditor;
        set => SetProperty(ref _showImageEditor, value);
    }

    #endregion
}
