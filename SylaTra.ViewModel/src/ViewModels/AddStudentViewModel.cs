/*
 * Runs the multi-step flow that links a student to the signed-in parent's account. The constructor
 * loads household students and a district, builds the step list and the two drawer steps, and may
 * jump ahead when a "lookup" parameter is present. Each step calls NavAction with a target index.
 * NavAction updates the shared step objects, moves Step, and for selected household students
 * starts SubmitCommand. SubmitCommand branches on LookupMode to add students, add one student by
 * ID, or request an ID. Results go to the result drawer or to the completed step. Search text
 * flows through Searcher, which SetSearcherShowDrawer swaps between district and school lookups.
 */
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.ViewModel.Helpers;
using SylaTra.ViewModel.ViewModels.AddStudentViewModelStep;
using SylaTra.ViewModel.ViewModels.AddStudentViewModelStepDrawer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Region = SylaTra.Application.Common.Models.Region;

namespace SylaTra.ViewModel.ViewModels {
    public class AddStudentViewModel: Application.Common.ViewModels.BaseFormsViewModel
    {
        /// <summary>
        /// Index of the drawer shown. 0 is the student-ID drawer (DrawerSteps[0]), 1 is the result
        /// drawer (DrawerSteps[1]), and 2 is the value SetSearcherShowDrawer uses for the search
        /// drawer. Starting at 2 matches _showSearchDrawer starting true.
        /// </summary>
        private int _drawerStep = 2;
        private DistrictRegion _districtRegion;
        /// <summary>
        /// The code reaches steps by fixed position: 0 start, 1 household, 2 district, 3 summary, 4
        /// student info, 5 completed. The casts in NavAction, SubmitCommand and the searchers
        /// depend on this order, so inserting or reordering a step changes which object each index
        /// yields.
        /// </summary>
        private IList<IAddStudentStep> _steps = new List<IAddStudentStep>();
        private IList<Region> _regions = new List<Region>();
        private List<StudentRegistration> _householdStudents;
        private LookupMode _lookupMode;
        private IEnumerable<ISearchValue> _searchItems;
        private bool _showDrawer;
        private bool _showSearchDrawer = true;
        private int _step;
        private ICommand _textChangedCommand;
        private ICommand _selectedItemCommand;
        private ICommand _submitCommand;
        private ICommand _studentIdCommand;
        private readonly IEndpointClient _client;
        private readonly Application.Common.Interfaces.IMessageDialog _messageDialog;
        private ISearchParameter<ISearchValue> _searcher;
        private string _searchText;
        /// <summary>
        /// Holds the newest text from TextChangedCommand, set before the search is awaited, so
        /// results from an older search can be recognised and discarded.
        /// </summary>
        private string _lastSearchText;
        private object _selectedSearchItem;
        /// <summary>
        /// Plain field with no change notification. It is true after a successful add in this
        /// session and is read by BackCommand to publish a flyout update. CreateSteps also copies
        /// its current value into the start step.
        /// </summary>
        public bool StudentAdded;
        private ICommand _backCommand;
        private ICommand _addStudentSelectedTappedCommand;
        private Application.Common.Models.Student _student;
        private string _subHeaderWithEmailText;
        /// <summary>
        /// Filled by the Direct branch of SubmitCommand with one entry per selected household
        /// student. NavAction reads it when it builds the rows of the completed step.
        /// </summary>
        private List<AddStudentResponse> _addStudentResponse;
        public List<AddStudentResponse> AddStudentResponse
        {
            get => _addStudentResponse;
            set
            {
                SetProperty(ref _addStudentResponse, value);
                RaisePropertyChanged(() => AddStudentResponse);
            }
        }
        public AddStudentViewModel(IEndpointClient client, Application.Common.Interfaces.IMessageDialog messageDialog)
        {
            _client = client;
            _messageDialog = messageDialog;
            // A district passed in by the caller wins. Only when none is passed is the district
            // taken from the parent profile below.
            ParameterHelper.Instance.TryGetParameter("district", out _districtRegion);

            // Runs synchronously in the constructor and needs _client, so it must follow the
            // assignment above. Its errors are handled inside, leaving an empty or partial list.
            HouseholdStudents = new List<StudentRegistration>(GetHouseHoldStudents());

            if (_districtRegion == null)
            {
                try
                {
                    // Blocking call on the constructing thread. SubHeaderWithEmailText is only
                    // filled in this branch, so when a district parameter was supplied the
                    // household step's subheader stays unset.
                    var profile = _client.LoadMobileParentProfile(SystemConfiguration.SessionState.SecurityContext.SessionToken);

                    SubHeaderWithEmailText = TextProvider.GetText<AddStudentViewModel>("SubHeaderWithEmail", profile.EmailAddress);

                    // Only the first entry of the profile's region collection is used, as both the
                    // region key and its description.
                    var key = profile.Region.Keys.ElementAt(0);

                    var value = profile.Region[key];

                    _districtRegion = new DistrictRegion
                    {
                        Region = new Region
                        {
                            RegionKey = key,
                            Description = value
                        },
                        District = new District
                        {
                            DistrictKey = profile.DistrictSID,
                            DistrictName = profile.DistrictName
                        }
                    };
                }
                catch(NotAuthenticatedException ex)
                {
                    CrashLogger?.LogException(ex);
                    Application.Common.Logging.Log.Error(@"[AddStudentViewModel] LoadMobileParentProfile Not Authenticated", ex);

                    Application.Common.Ioc.TryResolve<Application.Common.Interfaces.IEventTracker>(out var tracker);
                    tracker?.TrackEvent("NotAuthenticatedException", new Dictionary<string, string>
                    {
                        { "Method", "LoadMobileParentProfile" },
                        { "Exception", $"{ex}" }
                    });

                    Application.Common.Helpers.LogoutHelper.Instance.Logout(false, null, true);
                }
            }

            // Must run before LookupMode is set below, because the LookupMode setter writes
            // Steps[4]. It must also run before any search, because the searchers read Steps[2]
            // when called.
            CreateSteps();

            // Both drawers toggle ShowDrawer when dismissed. Try again also navigates to index 4,
            // the student info step, so the user can correct what was entered.
            DrawerSteps = new List<Application.Common.Interfaces.IStep>
            {
                new StudentIdStepDrawer() { DismissAction = () => { ShowDrawer = !ShowDrawer; } },
                new RegistrationResultDrawer()
                {
                    DismissAction = () => { ShowDrawer = !ShowDrawer; },
                    TryAgainAction = () => { ShowDrawer = !ShowDrawer; NavAction(4); }
                }
            };
            Searcher = GetDistrictSearcher();

            // With a lookup parameter the start step is skipped and the drawer is not a search
            // drawer. AutoDetect opens the household step (1) with the result drawer index; every
            // other mode opens the district step (2). Step is assigned directly, so NavAction's
            // preparation logic does not run for this first move.
            if (Application.Common.ParameterHelper.Instance.TryGetParameter("lookup", out LookupMode lookupMode))
            {
                LookupMode = lookupMode;
                DrawerStep = 0;
                SkipStep0 = true;
                ShowSearchDrawer = false;

                switch (lookupMode)
                {
                    case LookupMode.AutoDetect:
                        DrawerStep = 1;
                        Step = 1;
                        break;
                    default:
                        Step = 2;
                        break;
                }
            }
        }
        public bool SkipStep0 { get; set; }
        public DistrictRegion DistrictRegion => _districtRegion;
        public LookupMode LookupMode
        {
            get => _lookupMode;
            set
            {
                if (SetProperty(ref _lookupMode, value))
                {
                    // Only a changed mode replaces Steps[4]. ID gives a StudentInfoStep; Request
                    // gives a RequestStudentInfoStep seeded with the summary's school; any other
                    // mode keeps the current step. Assigning the same mode again keeps the
                    // existing step and its entered data.
                    Steps[4] = value switch
                    {
                        LookupMode.ID => new StudentInfoStep(NavAction),
                        LookupMode.Request => new RequestStudentInfoStep(NavAction, (Steps[3] as SummaryStep)?.SelectedSchool),
                        _ => Steps[4]
                    };
                }
            }
        }

        public string SubHeaderWithEmailText
        {
            get => _subHeaderWithEmailText;
            set
            {
                SetProperty(ref _subHeaderWithEmailText, value);
                RaisePropertyChanged(() => SubHeaderWithEmailText);
            }
        }
        public List<StudentRegistration> HouseholdStudents
        {
            get => _householdStudents;
            set
            {
                SetProperty(ref _householdStudents, value);
                RaisePropertyChanged(() => HouseholdStudents);
            }
        }


        #region Properties
        /// <summary>
        /// Both flags are true from the district step (index 2) onward and hidden on the start and
        /// household steps.
        /// </summary>
        public bool CloseVisible => Step > 1;

        public bool ProgressVisible => Step > 1;

        /// <summary>
        /// Indexes Steps with Step, so Step must stay within 0 to 5 while the six-step list is in
        /// place.
        /// </summary>
        public IAddStudentStep CurrentStep => Steps[Step];

        public IList<IAddStudentStep> Steps
        {
            get => _steps;
            set => SetProperty(ref _steps, value);
        }
        public IList<Application.Common.Interfaces.IStep> DrawerSteps { get; }
        public ISearchParameter<ISearchValue> Searcher
        {
            get => _searcher;
            set => SetProperty(ref _searcher, value);
        }
        public bool ShowDrawer
        {
            get => _showDrawer;
            set => SetProperty(ref _showDrawer, value);
        }
        public IEnumerable<ISearchValue> SearchItems
        {
            // Never returns null, so bindings can enumerate it before any search has run.
            get => _searchItems ?? Enumerable.Empty<ISearchValue>();
            set => SetProperty(ref _searchItems, value);
        }
        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }
        public object SelectedSearchItem
        {
            get => _selectedSearchItem;
            set => SetProperty(ref _selectedSearchItem, value);
        }
        public int Step
        {
            get => _step;
            set => SetProperty(ref _step, value);
        }
        /// <summary>
        /// Height of the drawer for the current DrawerStep. The result drawer is shorter (320) when
        /// the student was already added than for other outcomes (620). Any DrawerStep other than
        /// 0, 1 or 2 yields -1.
        /// </summary>
        public double DrawerLength
        {
            get
            {
                switch(DrawerStep)
                {
                    case 0:
                        return 350;
                    case 1:
                        return (DrawerSteps[1] as RegistrationResultDrawer).AlreadyAdded == true ? 320 : 620;
                    case 2:
                        return 700;
                    default:
                        return -1;
                }
            }
        }
        public int DrawerStep
        {
            get => _drawerStep;
            set
            {
                SetProperty(ref _drawerStep, value);
                // DrawerLength is computed from DrawerStep, so it is raised here because it has no
                // backing field of its own.
                RaisePropertyChanged(() => DrawerLength);
            }
        }

        public ICommand TextChangedCommand
        {
            get => _textChangedCommand ??= new AsyncCommand<TextChangedEventArgs>(
                async (args) =>
                {
                    _lastSearchText = args.NewTextValue;
                    // _lastSearchText is already set to empty above, so any search still running
                    // for earlier text will not overwrite the cleared list. The searcher is not
                    // called at all for empty text.
                    if (string.IsNullOrEmpty(args.NewTextValue))
                    {
                        SearchItems = Enumerable.Empty<ISearchValue>();
                        return;
                    }

                    // The searcher calls the service synchronously, so it is run off the UI
                    // thread. Only the search for the latest text sets the results, so an earlier
                    // one that ends last is dropped.
                    var items = await Task.Run(() => Searcher.Get(args.NewTextValue));
                    if (args.NewTextValue == _lastSearchText)
                        this.SearchItems = items;
                });
        }

        /// <summary>
        /// A flyout update is published only if a student was added during this visit. The command
        /// then goes up one route level in the shell.
        /// </summary>
        public override ICommand BackCommand => _backCommand ??= new AsyncCommand(async () => 
        {
            if (StudentAdded)
            {
                Ioc.TryResolve<TinyMessenger.ITinyMessengerHub>(out var hub);
                hub?.Publish(new UpdateFlyoutMessage(this));
            }

            await Shell.Current.GoToAsync($"..");
        });


        public ICommand AddStudentSelectedTappedCommand
        {
            get => _addStudentSelectedTappedCommand ??= new Command<StudentRegistration>(
                (s) =>
                    {
                        // Toggles the tapped row. When the household step is showing, its add
                        // button is enabled while at least one household student is selected.
                        s.IsSelected = !s.IsSelected;
                        if(Steps[_step] is AddHouseholdStudentStep step)
                        {
                            step.CanAddSelectedStudent = (bool)(HouseholdStudents?.Any(x => x.IsSelected));
                        }
                    });
        }

        public IList<Region> Regions
        {
            get => _regions;
            set => SetProperty(ref _regions, value);
        }

        public Application.Common.Models.Student Student
        {
            get => _student;
            set => SetProperty(ref _student, value);
        }

        /// <summary>
        /// The earliest date of birth allowed is a fixed constant. The latest is today, re-read on
        /// every access.
        /// </summary>
        public DateTime MinDOBDate => new DateTime(1900, 1, 1);

        public DateTime MaxDOBDate => DateTime.Today;
        #endregion

        #region Lifecycle
        /// <summary>
        /// Loads regions through DoApiWorkAsync. On a fault or a null result, Regions keeps its
        /// previous value.
        /// </summary>
        public override async Task Init()
        {
            await base.Init();

            IEnumerable<Region> regions = null;
            await this.DoApiWorkAsync(client =>
                    {
                        regions = client.GetRegions();
                    },
                    args =>
                    {
                        if (args.IsFaulted ||
                            regions == null)
                            return;

                        Regions = new List<Region>(regions);

                        // CreateSteps gave the district step the Regions list that existed at
                        // construction time, so the newly loaded regions must also be pushed to
                        // the step directly.
                        if (Steps[2] is DistrictStep step)
                            step.Regions = new List<Region>(regions);
                    }
            );
        }
        #endregion

        public bool StepValid => Steps[Step].IsValid;

        #region Commands
        public ICommand SubmitCommand
        {
            // Can run only while the current step is valid. The outer try catches what escapes
            // synchronously or from an awaited DoApiWorkAsync, logs it, and shows a generic
            // message.
            get => _submitCommand ??= new AsyncCommand(
                 async () =>
                 {
                     try
                     {
                         switch (LookupMode)
                         {
                             case LookupMode.Direct:
                                 {
                                     // The list is rebuilt on every submit. Students are added one
                                     // call at a time, and each result is paired with the
                                     // registration that produced it.
                                     _addStudentResponse = new List<AddStudentResponse>();
                                     var response = default(AddStudentResult);
                                     await this.DoApiWorkAsync(client =>
                                         {
                                             foreach (var student in HouseholdStudents.Where(p => p.IsSelected))
                                             {
                                                 var registration = new StudentRegistration
                                                 {
                                                     DistrictSID = student.DistrictSID,
                                                     FirstName = student.FirstName,
                                                     LastName = student.LastName,
                                                     StudentID = student.StudentID,
                                                     SchoolSID = student.SchoolSID,
                                                     DateOfBirth = student.DateOfBirth
                                                 };
                                                 // response is overwritten by every call, so
                                                 // StudentAdded below reflects only the last selected
                                                 // student. For example, with three students where
                                                 // the first two succeed and the third fails,
                                                 // StudentAdded ends up false.
                                                 response = client.AddStudent(registration, SystemConfiguration.SessionState.SecurityContext.SessionToken);
                                                 var res = new AddStudentResponse();
                                                 res.ResponseResult = response;
                                                 res.studentRegDirect = new StudentRegistration();
                                                 res.studentRegDirect = registration;
                                                 AddStudentResponse.Add(res);
                                             }
                                             // Refreshes the session's student list inside the
                                             // same background work, so the home screen sees the
                                             // new students.
                                             SystemConfiguration.SessionState.Students = client.GetStudents(SystemConfiguration.SessionState.SecurityContext.SessionToken, true);
                                         },
                                         args =>
                                         {
                                            // On a fault only an authentication failure logs out.
                                            // Any other fault returns without navigating, so the
                                            // household step stays on screen.
                                            if (args.IsFaulted)
                                            {
                                                if (args.Exception?.InnerException is NotAuthenticatedException)
                                                {
                                                    this.Logout(true, null, true);
                                                }
                                                return;
                                            }

                                             StudentAdded = response == AddStudentResult.Success;

                                             Ioc.TryResolve<TinyMessenger.ITinyMessengerHub>(out var hub);

                                             hub?.Publish(new RefreshHomeMessage(this));
                                             if (hub != null)
                                             {
                                                 hub.Publish(new RefreshHomeMessage(this) { IsNewStudentAdded = StudentAdded });
                                             }
                                             // Index 5 is the completed step. NavAction builds its
                                             // rows from AddStudentResponse because selected
                                             // household students exist.
                                             NavAction(5);
                                         }
                                     );
                                     return;
                                 }
                             case LookupMode.ID:
                                 {
                                     // Takes the entered details from the summary step, which
                                     // NavAction fills from the info step before the summary is
                                     // shown.
                                     var summaryStep = Steps[3] as SummaryStep;

                                     var info = summaryStep.StudentInfo as IKnowStudentInfo;
                                     var response = default(AddStudentResult);

                                     await this.DoApiWorkAsync(client =>
                                         {
                                             // Builds a single registration from the summary's
                                             // district and the entered fields. A missing school
                                             // yields a null SchoolSID rather than an error.
                                             var reg = new StudentRegistration
                                             {
                                                 DistrictSID = summaryStep.District.DistrictKey,
                                                 FirstName = info.FirstName.Value,
                                                 LastName = info.LastName.Value,
                                                 StudentID = info.StudentId.Value,
                                                 SchoolSID = summaryStep.SelectedSchool?.SchoolSID,
                                                 DateOfBirth = info.DOB.Value
                                             };
                                             response = client.AddStudent(reg, SystemConfiguration.SessionState.SecurityContext.SessionToken);

                                             SystemConfiguration.SessionState.Students = client.GetStudents(SystemConfiguration.SessionState.SecurityContext.SessionToken, true);
                                         },
                                         async (args) =>
                                         {
                                            if (args.IsFaulted)
                                            {
                                                if (args.Exception?.InnerException is NotAuthenticatedException)
                                                {
                                                    this.Logout(true, null, true);
                                                }
                                                return;
                                            }

                                             // The result drawer is prepared for every outcome but
                                             // shown only when the add did not succeed (see the
                                             // else branch below).
                                             DrawerStep = 1;
                                             ShowSearchDrawer = false;
                                             var drawer = DrawerSteps[1] as RegistrationResultDrawer;

                                             drawer.ShowTryAgain = true;

                                             // Maps the service result to a drawer header. Success
                                             // also repopulates associated districts and marks
                                             // StudentAdded. Added sets AlreadyAdded, which
                                             // shortens DrawerLength to 320.
                                             switch (response)
                                             {

                                                 case AddStudentResult.Success:

                                                     SylaTra.Application.Common.Logging.Log.Debug("[AddStudentStep2ViewModel] Student Added.");
                                                     Application.Common.Helpers.DistrictHelper.PopulateAssociatedDistricts(true);
                                                     StudentAdded = true;

                                                     Ioc.TryResolve<Application.Common.Interfaces.IEventTracker>(out var tracker);
                                                     tracker?.TrackEvent(@"Student", @"Added", @"Student");
                                                     break;
                                                 case AddStudentResult.Added:
                                                     drawer.AlreadyAdded = true;
                                                     drawer.Header = TextProvider.GetText<AddStudentViewModel>("PURXjC22nR");
                                                     SylaTra.Application.Common.Logging.Log.Debug("[AddStudentStep2ViewModel] Cannot add student. Student already associated with current account.");
                                                     break;
                                                 case AddStudentResult.Error:
                                                     drawer.AlreadyAdded = false;
                                                     drawer.ShowTryAgain = true;
                                                     drawer.Header = TextProvider.GetText<AddStudentViewModel>("YtbSv1OFYB");
                                                     SylaTra.Application.Common.Logging.Log.Debug("[AddStudentStep2ViewModel] Cannot add student. Student not found.");
                                                     break;
                                                 case AddStudentResult.MultipleRecordsFound:
                                                     drawer.AlreadyAdded = false;
                                                     drawer.Header = TextProvider.GetText<AddStudentViewModel>("Abj9gu6jTM");
                                                     SylaTra.Application.Common.Logging.Log.Debug("[AddStudentStep2ViewModel] Cannot add student. Too many students match this criteria.");
                                                     break;
                                                 default:
                                                     drawer.AlreadyAdded = false;
                                                     drawer.Header = TextProvider.GetText<AddStudentViewModel>("CodjTEJXU6");
                                                     SylaTra.Application.Common.Logging.Log.Debug("[AddStudentStep2ViewModel] Cannot add student. Unknown error.");

                                                     break;
                                             }
                                             // On success the home screen is refreshed and the
                                             // flow moves to the completed step before opening the
                                             // settings page.
                                             if (response == AddStudentResult.Success)
                                             {
                                                 Ioc.TryResolve<TinyMessenger.ITinyMessengerHub>(out var hub);
                                                 hub?.Publish(new RefreshHomeMessage(this));

                                                 NavAction(5);

                                                 // Looks the new student up in the refreshed session
                                                 // list. A match on first and last name ignoring
                                                 // case, or an exact match on student ID, counts, and
                                                 // the first match wins. For example, entered "ann
                                                 // lee" matches a stored "Ann Lee".
                                                 var student = SystemConfiguration.SessionState.Students.FirstOrDefault(x => (x.FirstName.ToLower() == info.FirstName.Value.ToLower() && x.LastName.ToLower() == info.LastName.Value.ToLower())
                                                                             || x.StudentID == info.StudentId.Value);

                                                 if (student != null)
                                                 {
                                                     student.IsStudentAdded = true;
                                                     await ShowViewModel<StudentSettingsViewModel>(student);
                                                 }
                                             }
                                             else
                                             {
                                                 // DrawerStep was set above while AlreadyAdded still
                                                 // held its old value, so DrawerLength is raised
                                                 // again after the outcome is applied. The drawer
                                                 // also gets the selected district's departments to
                                                 // show.
                                                 var district = Steps[2] as DistrictStep;
                                                 drawer.Departments = district.Departments?.ToList();
                                                 RaisePropertyChanged(() => DrawerLength);
                                                 ShowDrawer = true;
                                             }
                                         }

                                     );

                                     return;
                                 }
                             case LookupMode.Request:
                                 {
                                     var summaryStep = Steps[3] as SummaryStep;

                                     var info = summaryStep.StudentInfo as IRequestInfo;

                                     var response = default(Application.Common.Enums.StudentIdResponseType);

                                     // The continuation reads only response. If the call did not
                                     // assign it, response keeps the enum's default value when it
                                     // reaches the switch.
                                     await this.DoApiWorkAsync(client =>
                                             {
                                                 var reg = new RequestStudentId
                                                 {
                                                     District = summaryStep.District,
                                                     School = summaryStep.SelectedSchool,
                                                     FirstName = info.FirstName.Value,
                                                     LastName = info.LastName.Value,
                                                     DateOfBirth = info.DOB.Value,
                                                     Email = info.Email.Value,
                                                     Comments = info.Comment.Value
                                                 };
                                                 response = client.RequestStudentId(reg, SystemConfiguration.SessionState.SecurityContext.SessionToken);
                                             },
                                             (args) =>
                                             {
                                                 DrawerStep = 1;
                                                 ShowSearchDrawer = false;
                                                 var drawer = DrawerSteps[1] as RegistrationResultDrawer;

                                                 drawer.ShowTryAgain = true;

                                             	switch (response)
                                                 {
                                                     case Application.Common.Enums.StudentIdResponseType.Success:

                                                         Application.Common.Logging.Log.Debug("[AddStudentViewModel] ExecuteNextCommand. Student Id requested.");
                                                         Ioc.Resolve<Application.Common.Interfaces.IEventTracker>().TrackEvent("Student", "Requested", "StudentId");

                                                         NavAction(5);
                                                         break;
                                                     case Application.Common.Enums.StudentIdResponseType.EmailInvalid:

                                                         Application.Common.Logging.Log.Debug("[AddStudentViewModel] ExecuteNextCommand. Unable to request Student ID: Invalid Email Address.");

                                                         drawer.Header = TextProvider.GetText<AddStudentViewModel>("WU2ZxDZZdV");
                                                         break;
                                                     case Application.Common.Enums.StudentIdResponseType.NotSupported:
                                                         // A district that does not support ID requests hides
                                                         // the try again option, since retrying gives the
                                                         // same answer.
                                                         drawer.ShowTryAgain = false;
                                                         Application.Common.Logging.Log.Debug("[AddStudentViewModel] ExecuteNextCommand. Unable to request Student ID: Not supported by district.");
                                                         drawer.Header = TextProvider.GetText<AddStudentViewModel>("LIU539swRF");
                                                         break;
                                                     default:
                                                         Application.Common.Logging.Log.Debug("[AddStudentViewModel] ExecuteNextCommand. Unable to request Student ID: Unknown issue.");
                                                         drawer.Header = TextProvider.GetText<AddStudentViewModel>("WYH7cazkxC");
                                                         break;
                                                 }

                                                 // Only failures open the drawer, with the district's
                                                 // departments attached. Success has already
                                                 // navigated to the completed step.
                                                 if (response != Application.Common.Enums.StudentIdResponseType.Success)
                                                 {
                                                     var district = Steps[2] as DistrictStep;
                                                     drawer.Departments = district.Departments?.ToList();
                                                     ShowDrawer = true;
                                                 }
                                             }
                                         );

                                     return;
                                 }
                             // Unknown and Close submit nothing. Any other mode throws, which the
                             // outer catch turns into the generic message.
                             case LookupMode.Unknown:
                             case LookupMode.Close:
                                 return;
                             default:
                                 throw new ArgumentOutOfRangeException();
                         }
                     }
                     catch (Exception ex)
                     {
                         Application.Common.Ioc.TryResolve<Application.Common.Interfaces.ICrashLogger>(out var logger);
                         logger?.LogException(ex);
                         _messageDialog.SendMessage(TextProvider.GetText(null, null, "a0GSP5T2Ez"));
                     }
                 },
                 () => CurrentStep.IsValid);
        }

        public ICommand StudentIdCommand
        {
            // Opens the student-ID drawer (DrawerStep 0, height 350) instead of the search drawer.
            get => _studentIdCommand ??= new Command(() =>
            {
                DrawerStep = 0;
                ShowDrawer = true;
                ShowSearchDrawer = false;
            });
        }
        public ICommand SelectedItemCommand
        {
            // A School goes to the summary step. Any other value is unwrapped through
            // AssociatedObject, and only a District updates the district step. In every case
            // except a non-ISearchValue the current step is refreshed and the drawer is toggled,
            // which closes the search drawer that SetSearcherShowDrawer opened.
            get => _selectedItemCommand ??= new Command<ISearchValue>(
                (o) =>
                    {
                        if (o is not ISearchValue item)
                        {
                            return;
                        }

                        if (item is School school)
                        {
                            if (Steps[3] is SummaryStep summaryStep)
                                summaryStep.SelectedSchool = school;
                        }
                        else
                        {
                            var value = item.AssociatedObject;
                            if (value is District district)
                            {
                                if (Steps[2] is DistrictStep step)
                                {
                                    step.SelectedDistrict = district;

                                    // Not awaited. Departments are loaded in the background and
                                    // assigned to the step whenever the call completes. An
                                    // authentication failure ends the session.
                                    this.DoApiWorkAsync(client =>
                                        {
                                            var departments = client.GetDepartments(SystemConfiguration.SessionState.SecurityContext.SessionToken, district.DistrictKey);
                                            step.Departments = departments;
                                        }, args =>
                                        {
                                            if (args.IsFaulted)
                                            {
                                                if (args.Exception?.InnerException is NotAuthenticatedException)
                                                {
                                                    Application.Common.Helpers.LogoutHelper.Instance.Logout(false, null, true);
                                                }
                                            }

                                    });
                                }
                            }
                        }

                        CurrentStep.RaisePropertyChanges();
                        ShowDrawer = !ShowDrawer;
                    });
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Makes one GetSchools call per distinct district. For example, students in districts A, A
        /// and B cause two lookups. A student whose SchoolNumber matches no school is left out.
        /// </summary>
        public List<StudentRegistration> GetHouseHoldStudents()
        {
            var householdStudents = new List<StudentRegistration>();

            try
            {
                var students = _client.GetHouseholdStudents(SystemConfiguration.SessionState.SecurityContext.SessionToken).ToList();

                foreach (var districtSid in students.Select(p => p.DistrictSID).Distinct())
                {
                    var schools = _client.GetSchools(districtSid, null, SystemConfiguration.SessionState.SecurityContext.SessionToken);

                    foreach (var householdStudent in students.Where(p => p.DistrictSID == districtSid))
                    {
                        var school = schools.Where(p => p.SchoolNumber == householdStudent.SchoolNumber).FirstOrDefault();
                        if (school != null)
                        {
                            householdStudent.SchoolName = school.SchoolName;
                            householdStudents.Add(householdStudent);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and sorted by inner exception, and only an authentication
                // failure logs out. The method still returns whatever students were collected
                // before the failure.
                CrashLogger?.LogException(ex);

                switch (ex.InnerException)
                {
                    case OperationCanceledException _:
                        Application.Common.Logging.Log.Debug("[AddStudentViewModel] GetHouseHoldStudents. Operation Cancelled");
                        break;
                    case NotAuthenticatedException _:
                        Application.Common.Logging.Log.Debug("[HomeViewModel] GetHouseHoldStudents. Not Authenticated. Logging out");
                        this.Logout(true, null, true);
                        break;
                    case CommunicationFailureException _:
                        Application.Common.Logging.Log.Debug("[AddStudentViewModel] GetHouseHoldStudents. Communication failure");
                        break;
                    case JsonServiceException jsonServiceException:
                        Application.Common.Logging.Log.Debug("[AddStudentViewModel] GetHouseHoldStudents Json Service Exception: " + jsonServiceException.Message);
                        break;
                }
            }

            return householdStudents;
        }
        private ISearchParameter<ISearchValue> GetDistrictSearcher()
        {
            // Captured by the returned lambda, so it outlives each call. A failed lookup returns
            // the previous search's districts.
            var districts = Enumerable.Empty<District>();

            return new DistrictSearchParameter(s =>
            {
                try
                {
                    // The region is read from the district step when each search runs, not when
                    // the searcher is created. The result is null if Steps[2] is not a
                    // DistrictStep.
                    if (!(Steps[2] is DistrictStep step))
                        return null;

                    // Turns each key/value pair from the service into a District, with the key as
                    // DistrictKey and the value as the name. A null reply becomes an empty
                    // sequence.
                    districts = _client.GetDistricts(step.SelectedRegion.RegionKey, s, SystemConfiguration.SessionState.SecurityContext.SessionToken)?.Select(v => new District { DistrictKey = v.Key, DistrictName = v.Value }) ?? Enumerable.Empty<District>();
                }
                catch (Exception ex)
                {
                    if (ex is NotAuthenticatedException)
                    {
                        this.Logout(true, null, true);
                    }
                     Application.Common.Logging.Log.Debug($"[AddStudentViewModel] GetDistrictSearcher. {ex.Message}");
                }
                return districts;
            });
        }
        private ISearchParameter<ISearchValue> GetSchoolSearcher()
        {
            // Like the district searcher: the last successful result persists across calls and is
            // returned again when a lookup fails.
            var schools = Enumerable.Empty<School>();

            return new SchoolSearchParameter(s =>
            {
                try
                {
                    if (!(Steps[2] is DistrictStep step))
                        return null;

                    // Searches within the district selected on the district step at call time.
                    schools = _client.GetSchools(step.SelectedDistrict.DistrictKey, s, SystemConfiguration.SessionState.SecurityContext.SessionToken);
                }
                catch (Exception ex)
                {
                    if (ex is NotAuthenticatedException)
                    {
                        this.Logout(true, null, true);
                    }
                     Application.Common.Logging.Log.Debug($"[AddStudentViewModel] GetSchoolSearcher. {ex.Message}");
                }

                return schools;
            });
        }
        /// <summary>
        /// Callback every step uses to move to a target index. The checks below run in order, and
        /// Step changes only at the end, so Steps[_step] and CurrentStep still refer to the step
        /// being left.
        /// </summary>
        private void NavAction(int step)
        {
            switch (step)
            {
                // -2 leaves the flow for the login route. -1 and 0 either close the page when the
                // start step was skipped, or restart the flow from the start step.
                case -2:
                    Shell.Current.GoToAsync("../loginpage");
                    return;
                case -1:
                case 0:
                    if (SkipStep0)
                    {
                        PopViewModel();
                        return;
                    }
                    else
                    {
                        // A restart rebuilds every step and reloads household students, so
                        // anything entered earlier is dropped.
                        Step = 0;

                        HouseholdStudents = new List<StudentRegistration>(GetHouseHoldStudents());
                        CreateSteps();

                        if (LookupMode == LookupMode.Request)
                        {
                            // LookupMode is unchanged across the restart, so its setter will not
                            // rebuild Steps[4]. This line restores the request form (without a
                            // school) in place of the StudentInfoStep that CreateSteps added.
                            Steps[4] = new RequestStudentInfoStep(NavAction, null);
                        }
                        // The page takes the new start step, so the mode picked next reaches it.
                        RaisePropertyChanged(() => CurrentStep);
                        return;
                    }
            }


            // Leaving the start step adopts the mode chosen there. This runs before the redirect
            // check below, which depends on that mode.
            if (Steps[_step] is AddStudentStartStep startStep)
            {
                LookupMode = startStep.Mode;
            }

            // From the start step, index 1 goes to the district step instead when an ID is being
            // requested or there are no household students. For example, mode ID with zero
            // household students turns NavAction(1) into step 2.
            if (Steps[_step] is AddStudentStartStep && step == 1)
            {
                if (LookupMode == LookupMode.Request ||
                    HouseholdStudents.Count == 0)
                {
                    step = 2;
                }
            }

            // Counts selections no matter which step is current. Both completed-step branches
            // below depend on this count.
            var householdStudents = HouseholdStudents.Where(bi => bi.IsSelected).ToList();
            if (Steps[_step] is AddHouseholdStudentStep &&
                step == 1 &&
                householdStudents.Count > 0)
            {
                LookupMode = LookupMode.Direct;
                // The command body takes no parameter and reads the selection from
                // HouseholdStudents itself.
                SubmitCommand.Execute(householdStudents);
            }

            // Gives the household step the email subheader each time it is the target.
            if (Steps[1] is AddHouseholdStudentStep householdStep && step == 1)
            {
                householdStep.AddStudentSubHeader = SubHeaderWithEmailText;
            }

            // Manual path: the completed step shows the details and school entered on the summary
            // step.
            if (householdStudents.Count == 0)
            {
                if (Steps[step] is CompletedStep completedStep && Steps[3] is SummaryStep summary)
                {
                    completedStep.Update(summary.StudentInfo);
                    completedStep.UpdateSchool(summary.SelectedSchool);
                    completedStep.IsManualAdd = true;
                }
            }


            if (householdStudents.Count > 0)
            {
                // Builds one display row per add result. A row shows the student ID when one was
                // given, and otherwise the date of birth. Any result other than Success marks the
                // row as an error with a generic message.
                if (Steps[step] is CompletedStep completedStep && Steps[1] is AddHouseholdStudentStep)
                {
                    completedStep.StudentInfoDirects = new List<AddStudentResponse>();
                    foreach (var response in AddStudentResponse)
                    {
                        var registration = new StudentRegistration
                        {
                            FirstName = response.studentRegDirect.FirstName,
                            LastName = response.studentRegDirect.LastName,
                            DateOfBirth = response.studentRegDirect.DateOfBirth,
                            SelectedHeader = (!string.IsNullOrEmpty(response.studentRegDirect.StudentID)) ? TextProvider.GetText<AddStudentViewModel>("StudentID") : TextProvider.GetText<AddStudentViewModel>("DateOfBirth"),
                            SelectedValue = (!string.IsNullOrEmpty(response.studentRegDirect.StudentID)) ? response.studentRegDirect.StudentID : response.studentRegDirect.DateOfBirth.ToString()
                        };

                        var row = new AddStudentResponse
                        {
                            IsError = (!(response.ResponseResult == AddStudentResult.Success)),
                            ResponseError = (response.ResponseResult != AddStudentResult.Success) ? TextProvider.GetText<AddStudentViewModel>("CodjTEJXU6") : null,

                        };
                        row.studentRegDirect = new StudentRegistration();
                        row.studentRegDirect = registration;
                        completedStep.StudentInfoDirects.Add(row);
                    }
                    // Neither flag is true for a mixed result. An empty response list makes both
                    // true, so the first branch wins.
                    var allFailed = AddStudentResponse.Select(g => g.ResponseResult).All(c => c != AddStudentResult.Success);
                    var allSucceeded = AddStudentResponse.Select(g => g.ResponseResult).All(c => c == AddStudentResult.Success);
                    if (allFailed)
                        completedStep.ErrorMessage = TextProvider.GetText<AddStudentViewModel>("AddSelectedStudentAllFailure");
                    else if (allSucceeded)
                        completedStep.ErrorMessage = TextProvider.GetText<AddStudentViewModel>("f5rVu3b2G4");
                    else
                        completedStep.ErrorMessage = TextProvider.GetText<AddStudentViewModel>("AddSelectedStudentPartialFailure");

                    // Marks the completed step as showing household results rather than a single
                    // manual add.
                    completedStep.IsManualAdd = false;
                }
            }

            // Going back to 1 from the district step closes the page if the start step was
            // skipped. It goes to the start step instead when the household step would have been
            // skipped on the way in.
            if (Steps[_step] is DistrictStep && step == 1)
            {
                if (SkipStep0)
                {
                    PopViewModel();
                    return;
                }
                else if (LookupMode == LookupMode.Request ||
                         HouseholdStudents.Count == 0)
                {
                    step = 0;
                }
            }

            // CurrentStep is still the step being left here. Valid entries from an info step are
            // copied to the summary before it is shown.
            var infoStep = CurrentStep as StudentInfoStepBase;
            if (infoStep != null && infoStep.IsValid)
            {
                ((SummaryStep)Steps[3]).StudentInfo = infoStep.StudentInfo;
            }

            var summaryStep = Steps[step] as SummaryStep;
            if (summaryStep != null)
            {
                if (Steps[2] is DistrictStep districtStep)
                {
                    // With no district chosen, navigation to the summary stops here and Step stays
                    // where it was.
                    if (districtStep.SelectedDistrict == null)
                        return;

                    // Only a changed district key triggers reloading the district. Returning to
                    // the summary with the same district keeps its selected school.
                    if (!districtStep.SelectedDistrict.DistrictKey.Equals(summaryStep.DistrictRegion?.District?.DistrictKey))
                    {
                        summaryStep.DistrictRegion = new DistrictRegion
                        {
                            Region = districtStep.SelectedRegion,
                            District = districtStep.SelectedDistrict,
                        };

                        // The continuation runs on a thread pool thread and hands its work to the
                        // UI thread, where the steps are bound. On failure the steps keep their
                        // previous district, and only an authentication failure logs out.
                        Task.Run(() =>
                            {
                                var district = _client.GetDistrict(districtStep.SelectedDistrict.DistrictKey, SystemConfiguration.SessionState.SecurityContext.SessionToken);
                                var departments = _client.GetDepartments(SystemConfiguration.SessionState.SecurityContext.SessionToken, districtStep.SelectedDistrict.DistrictKey);

                                return (district, departments);
                            })
                            .ContinueWith((t) => RunOnUiThread(() =>
                                          {
                                              if (t.IsFaulted)
                                              {
                                                  if (t.Exception.InnerException is NotAuthenticatedException)
                                                  {
                                                      Application.Common.Helpers.LogoutHelper.Instance.Logout(false, null, true);
                                                  }
                                                  return;
                                              }
                                              _districtRegion = new DistrictRegion
                                              {
                                                  Region = districtStep.SelectedRegion,
                                                  District = t.Result.district
                                              };

                                              this.Steps.ForEach(s =>
                                              {
                                                  s.UpdateDistrict(t.Result.district);
                                                  s.UpdateDepartments(t.Result.departments);
                                              });
                                              summaryStep.Update(_districtRegion, this._lookupMode);

                                              // The school belonged to the previous district, so
                                              // it is cleared after the update.
                                              summaryStep.SelectedSchool = null;
                                          }));
                    }
                }
            }

            // All preparation above is finished before the target becomes current. The raised
            // changes let the page rebind and re-check the new step's validity.
            Step = step;
            RaisePropertyChanged(() => CurrentStep);
            RaisePropertyChanged(() => StepValid);
            CurrentStep.RaisePropertyChanges();
        }
        /// <summary>
        /// Passed to the district and summary steps as their way to open a search. A SearchType
        /// other than District or School keeps the current searcher. The text, results and
        /// selection are always reset so no earlier search shows.
        /// </summary>
        private void SetSearcherShowDrawer(SearchType searchType)
        {
            switch (searchType)
            {
                case SearchType.District:
                    Searcher = GetDistrictSearcher();
                    break;
                case SearchType.School:
                    Searcher = GetSchoolSearcher();
                    break;
            }

            DrawerStep = 2;
            SearchText = string.Empty;
            SearchItems = Enumerable.Empty<ISearchValue>();
            SelectedSearchItem = null;
            ShowDrawer = true;
            ShowSearchDrawer = true;
        }
        /// <summary>
        /// Builds the six steps from the current household list, district, regions and StudentAdded
        /// value. Later changes to those fields do not reach the steps unless they are pushed
        /// separately, as Init and NavAction do.
        /// </summary>
        private void CreateSteps()
        {
            Steps = new List<IAddStudentStep>
            {
                new AddStudentStartStep(NavAction) { StudentAdded= StudentAdded},
                new AddHouseholdStudentStep(NavAction, _householdStudents),
                new DistrictStep(NavAction, _districtRegion) { Regions = Regions, ShowDrawer = SetSearcherShowDrawer },
                new SummaryStep(NavAction) {ShowDrawer = SetSearcherShowDrawer },
                new StudentInfoStep(NavAction),
                new CompletedStep(NavAction)
           };
        }

        /// <summary>
        /// True while the drawer shows search results. The student-ID and result drawers set it to
        /// false.
        /// </summary>
        public bool ShowSearchDrawer
        {
            get => _showSearchDrawer;
            set => SetProperty(ref _showSearchDrawer, value);
        }
        #endregion
    }
}
