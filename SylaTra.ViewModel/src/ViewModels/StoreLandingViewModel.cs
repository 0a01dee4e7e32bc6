/*
 * Builds a store landing screen as school cards drawn from the session's students and their
 * enrollments, with one card for each distinct district and school pair whose district shows
 * stores. Init asks the service client whether declined payment methods exist, logs out when
 * authentication is lost, and only logs other failures. Start builds the cards, publishes the
 * basket count on the messenger hub, switches to card view and then runs the base start. Clicking
 * a card stores the chosen filter and the full card list in the shared parameter helper before
 * showing the store view. Refresh either rebuilds the cards or republishes the basket count.
 */
using SylaTra.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using static SylaTra.Application.Common.SystemConfiguration;
using TinyMessenger;
using SylaTra.Application.Common.ViewModels;
using CALNOREN.JsonService.Client;

namespace SylaTra.ViewModel.ViewModels
{
    public class StoreLandingViewModel : RefreshableParameterViewModel<StoreFilterParameter>
    {
        private TinyMessenger.ITinyMessengerHub _messenger;
        private string ViewModelText = "[StoreViewModel]";

        private readonly IMessageDialog _messageDialog;
        private ICommand _filterCommand;
        private ICommand _showCartCommand;
        /// <summary>
        /// Starts as an empty list and is replaced as a whole by OnParameterChange.
        /// </summary>
        internal List<FilterItem> Filters = new List<FilterItem>();
        private ICommand _schoolCommand;
        private ICommand _clickedCommand;
        private string SchoolKey = TextProvider.GetText<StoreViewModel>("School");
        private IEnumerable<SchoolFilter> _schoolCardItems = new List<SchoolFilter>();
        /// <summary>
        /// Holds the result of the declined payment methods query made in Init.
        /// </summary>
        private bool _showHasDeclinedPaymentMethodsMessage = false;
        private ViewType _viewType;

        public ViewType ViewType
        {
            get
            {
                return _viewType;
            }

            set
            {
                _viewType = value;
                RaisePropertyChanged("ViewType");
            }
        }

        /// <summary>
        /// Recomputed on every read. It keeps districts with ShowStores set, and, when there are
        /// students, only those matching a student's ClientKey. For example, with districts A and B
        /// showing stores and every student in A, only A is returned. With null or no students,
        /// `null &gt; 0` is false, so both are kept.
        /// </summary>
        public List<District> StoreDistricts => SessionState.AssociatedDistricts.Where(x => x.ShowStores && (SessionState.Students?.Count() > 0 ? SessionState.Students.Any(s => s.ClientKey == x.DistrictKey) : true)).ToList();

        public override async Task Init()
        {
            Log.Debug($"[StoreViewModel] Init");

            // The first delegate makes the service call with the client; the second inspects the
            // outcome.
            await this.DoApiWorkAsync
            (
                client => 
                {
                    _showHasDeclinedPaymentMethodsMessage = client.GetHasDeclinedPaymentMethods(SessionState.SecurityContext.SessionToken);
                },
                args =>
                {
                    if (args.IsFaulted)
                    {
                        // Only the inner exception is classified, so a fault with no inner
                        // exception falls through to the error log with a null exception.
                        var exc = args.Exception?.InnerException;

                        // Cancellation and lost authentication return early. Other failures are
                        // only logged, so Init still completes and the screen stays usable.
                        if (exc is OperationCanceledException)
                        {
                            Log.Debug($"[StoreViewModel] Init. Operation Cancelled");
                            return;
                        }
                        else if (exc is NotAuthenticatedException)
                        {
                            Log.Debug($"[StoreViewModel] Init. Not Authenticated. Logging out");

                            this.Logout();
                            return;
                        }
                        else if (exc is CommunicationFailureException)
                        {
                            Log.Debug($"[StoreViewModel] Init. Communication failure");
                        }
                        else if (args.Exception?.InnerException is JsonServiceException jex)
                        {
                            Log.Debug($"[StoreViewModel] Init Json Service Exception: {jex.Message}");
                        }
                        else
                        {
                            Log.Error("[StoreViewModel] Init Error", exc);
                        }
                    }
                }
            );

            Log.Debug($"[StoreViewModel] Init Completed.");
        }

        public IEnumerable<SchoolFilter> SchoolCardsItems
        {
            get
            {
                return _schoolCardItems;
            }
            set
            {
                _schoolCardItems = value;
                this.RaisePropertyChanged(() => SchoolCardsItems);
            }
        }

        /// <summary>
        /// For each student, this finds the district with the same key and an enrollment at one of
        /// its schools. It matches by SchoolSID first and falls back to SchoolNumber. Students with
        /// neither a district nor an enrollment are dropped. Grouping on all five fields and taking
        /// the first leaves one card per school, so two siblings at the same school give one card.
        /// The query is not materialized and runs again on every enumeration. When Students is
        /// null, the card list becomes null.
        /// </summary>
        private void GetStoreSchoolsList()
        {
            SchoolCardsItems = SessionState.Students?
                .Select(x =>
                {
                    var district = StoreDistricts?.FirstOrDefault(d => d.DistrictKey == x.ClientKey);
                    // This looks up the same district as the line above, once for each enrollment
                    // tested.
                    var enrollment = x.Enrollments?.FirstOrDefault(e => StoreDistricts?.FirstOrDefault(d => d.DistrictKey == x.ClientKey)?.Schools?.Any(s => s.SchoolSID == e.SchoolSID) == true);
                    if (enrollment == null)
                        enrollment = x.Enrollments?.FirstOrDefault(e => StoreDistricts?.FirstOrDefault(d => d.DistrictKey == x.ClientKey)?.Schools?.Any(s => s.SchoolNumber == e.SchoolNumber) == true);

                    return new { District = district, Enrollment = enrollment, Student = x };
                })
                .Where(x => x.District != null && x.Enrollment != null)
                .Select(x => new SchoolFilter
                {
                    DistrictId = x.District.DistrictKey,
                    DistrictName = x.District.DistrictName,
                    FilterID = x.Enrollment.SchoolID,
                    SchoolID = x.Enrollment.SchoolSID,
                    SchoolName = x.Enrollment.SchoolName,
                })
                .GroupBy(x => new { x.DistrictId, x.DistrictName, x.FilterID, x.SchoolID, x.SchoolName })
                .Select(x => x.First());
        }

        public ICommand ClickedCommand =>
          _clickedCommand ??
          (_clickedCommand = new AsyncCommand<SchoolFilter>((filter) =>
          {
              // Both parameters are set before navigation so they are already stored when the next
              // view model is shown.
              ParameterHelper.Instance.SetParameter("SchoolFilters", filter);
              ParameterHelper.Instance.SetParameter("AvailableSchoolFilters", SchoolCardsItems);
              return ShowViewModel<StoreViewModel>();
          }));

        public ICommand ShowCartCommand => _showCartCommand ?? (_showCartCommand = new AsyncCommand(
                             async () =>
                             {
                                 await ShowViewModel<BasketViewModel>();
                             }
                 ));

        public StoreLandingViewModel()
        {
            _messageDialog = Ioc.Resolve<IMessageDialog>();
            _messenger = Ioc.Resolve<ITinyMessengerHub>();
        }
        public override async Task Start()
        {
            GetStoreSchoolsList();
            // The publish runs on the thread pool here, while Refresh publishes on the calling
            // thread.
            await Task.Run(() => _messenger.Publish(new CartAmountMessage(this)
            {
                CartCount = SessionState.Basket.BasketItems.Count
            }));
            // Card view is chosen only after the card list has been built.
            ViewType = ViewType.Card;
            await base.Start();
        }

        /// <summary>
        /// This passes true, but the overload's body never reads the flag.
        /// </summary>
        public override async Task Refresh()
        {
            await Refresh(true);
        }

        private ICommand _refreshCommand;
        /// <summary>
        /// The rebuild is synchronous, so the busy and refreshing flags are raised and cleared
        /// around it. This command does not republish the basket count.
        /// </summary>
        public override ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new AsyncCommand(
                             async () =>
                             {
                                 IsBusy = IsRefreshing = true;

                                 GetStoreSchoolsList();

                                 IsBusy = IsRefreshing = false;
                             }));

        public override async Task Refresh(bool showLoadingIndicator)
        {
            Log.Debug($"{ViewModelText} Refresh");

            // A null session state makes the whole expression null, so refresh ends before
            // publishing, the same as for an empty token.
            if (String.IsNullOrEmpty(SessionState?.SecurityContext.SessionToken))
            {
                Log.Debug($"{ViewModelText} Refresh terminating. Session Token null.");
                return;
            }

            _messenger.Publish(new CartAmountMessage(this)
            {
                CartCount = SessionState.Basket.BasketItems.Count
            });
            Log.Debug($"{ViewModelText} Refresh Complete");
        }

        /// <summary>
        /// Flattens every student's enrollments and keeps the first enrollment for each SchoolID,
        /// each as an unselected item. These are wrapped in a single FilterItem labeled with the
        /// School text, or an empty list is returned when there are no enrollments.
        /// </summary>
        private List<FilterItem> GetStartFilterItems()
        {
            
            var items = SessionState.Students
                .SelectMany(x => x.Enrollments)
                .GroupBy(x => x.SchoolID)
                .Select(g => g.First())
                .Select(enrollment => new FilterItemModel
                {
                    FilterID = enrollment.SchoolID,
                    FilterName = enrollment.SchoolName,
                    Selected = false
                })
                .ToList();

            List<FilterItem> list = new List<FilterItem>();
            if(items?.Count>0)
                list.Add(new FilterItem(items, SchoolKey));

            return list;
        }

        protected override Task OnParameterChange(StoreFilterParameter parameter)
        {
            // The incoming list reference replaces the current one; it is not copied.
            Filters = parameter.FilterItems;

            return Task.CompletedTask;
        }
    }
}
