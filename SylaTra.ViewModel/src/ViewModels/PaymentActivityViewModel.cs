/*
 * Shows a payment history list that can be narrowed to one student. Start and Refresh both go
 * through Refresh(bool), which fetches the session's full history via DoApiWorkAsync. It stores
 * that history as both the cache and the shown list, rebuilds the student picker with a
 * placeholder row first, and resets the selection to null. Picking a row through
 * SelectedStudentCommand sets SelectedStudent, refilters the cached history in memory through
 * SortList and closes the drawer. Tapping a payment opens PaymentDetailViewModel as a modal with
 * that payment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;
using static SylaTra.Application.Common.SystemConfiguration;
using SylaTra.Application.Common.ViewModels;
using CALNOREN.JsonService.Client;
using SylaTra.ViewModel.Helpers;

namespace SylaTra.ViewModel.ViewModels
{
	public class PaymentActivityViewModel : RefreshableFormsViewModel
	{
		private bool _showDrawer;
		public bool _drawerOpen;
		private bool _showPaymentHistory;
		private bool _showPaymentPlans;

		private List<PaymentSummary> _paymentHistory;

		private List<Student> _studentsList;

		private Student _selectedStudent;

		public override string Title => TextProvider.GetText<PaymentActivityViewModel>("W0ZiESr2eB");

		public bool ShowDrawer
		{
			get => _showDrawer;
			set => SetProperty(ref _showDrawer, value);
		}

		public bool DrawerOpen
		{
			get => _drawerOpen;
			set => SetProperty(ref _drawerOpen, value);
		}

		public bool ShowPaymentHistory
		{
			get => _showPaymentHistory;

			set => SetProperty(ref _showPaymentHistory, value);
		}

		public List<PaymentSummary> PaymentHistory
		{
			get => _paymentHistory;

			set => SetProperty(ref _paymentHistory, value);
		}

		public List<Student> StudentsList
		{
			get => _studentsList;
			set => SetProperty(ref _studentsList, value);
		}

		public Student SelectedStudent
		{
			get => _selectedStudent;
			set
			{
				SetProperty(ref _selectedStudent, value);
				// SelectedStudentText is derived from SelectedStudent, so its change is raised
				// here too, which keeps the caption in step with the selection.
				RaisePropertyChanged(() => SelectedStudentText);
			}
		}

		public string SelectedStudentText
		{
			get
			{
				if (SelectedStudent != null)
				{
					return SelectedStudent.FirstName;
				}

				return TextProvider.GetText<PaymentActivityViewModel>("AllStudents");
			}
		}

		/// <summary>
		/// Holds the last full fetched history. SortList always filters from this, so switching
		/// students needs no server call.
		/// </summary>
		private List<PaymentSummary> CachedPaymentHistory
		{
			get;
			set;
		}
		private ICommand _drawerOpenCommand;

		public ICommand DrawerOpenCommand => _drawerOpenCommand ??= new Xamarin.Forms.Command(() => {
			DrawerOpen = !DrawerOpen;
		});

		private ICommand _selectedStudentCommand;
		public ICommand SelectedStudentCommand => _selectedStudentCommand ??= new AsyncCommand<Student>(async student =>
		{
			// The placeholder row stands for "all students" and maps to null, which SortList
			// treats as no filter.
			if (student is StudentPlaceholder)
			{
				SelectedStudent = null;
			}
			else
			{
				SelectedStudent = student;
			}
			// This runs after the selection is set because SortList reads SelectedStudent.
			SortList();
			DrawerOpen = false;
		});

		internal class StudentPlaceholder : Student
		{
			public StudentPlaceholder()
			{
				FirstName = Student.TextProvider.GetText<PaymentActivityViewModel>("StudentsPlaceholder");
			}
		}

		private ICommand _itemSelectedCommand;

		public ICommand ItemSelectedCommand => _itemSelectedCommand ??= new AsyncCommand<PaymentSummary>(async payment =>
		{
			await ShowModalViewModel<PaymentDetailViewModel>(payment);
		});

		public override async Task Refresh()
		{
			await Refresh(false);
		}

		public override async Task Start()
		{
			Log.Debug("[PaymentActivityViewModel] Start");
			await Refresh(true);
			Log.Debug("[PaymentActivityViewModel] Start Complete");
		}

		public override async Task Refresh(bool showLoadingIndicator)
		{
			Log.Debug("[PaymentActivityViewModel] Refresh");
			IEnumerable<PaymentSummary> payHistory = null;

			await this.DoApiWorkAsync(client =>
			{
				payHistory = client.GetPaymentHistory(SessionState.SecurityContext.SessionToken);
				SessionState.Students.Select(x => x.ClientKey).Distinct().ToList();
			}, args =>
			{
				// Logout happens only when the fault's inner exception is a
				// NotAuthenticatedException. Any other fault falls through to the list rebuild
				// with payHistory possibly still null, which gives a null PaymentHistory.
				if (args.IsFaulted)
				{
					if (args.Exception?.InnerException is NotAuthenticatedException notAuthedEx)
					{
						Log.Error("[PaymentActivityViewModel] Refresh. Not Authenticated. Logging out", notAuthedEx);
						if (Ioc.TryResolve(out IEventTracker tracker))
						{
							tracker.TrackEvent("NotAuthenticatedException", new Dictionary<string, string>
							{
								{"Method", "GetPaymentHistory"},
								{"Exception", $"{notAuthedEx}" }
							});
						}
						this.Logout(true);
						return;
					}
				}

				//Populate the History
				var payHistoryUpdated = payHistory?.ToList();
				// Cache and shown list get the same list instance. SortList then assigns a new
				// filtered list to PaymentHistory instead of changing this one.
				CachedPaymentHistory = payHistoryUpdated;
				PaymentHistory = payHistoryUpdated;

				//Populate the Students Dropdown
				var studentsWithPlaceholder = new List<Student>{ new StudentPlaceholder() };
				foreach (Student student in SessionState.Students)
				{
					studentsWithPlaceholder.Add(student);
				}

				StudentsList = studentsWithPlaceholder;
				
				// The full history is shown, so the selection is "all students", which is null as
				// when the placeholder row is picked; the caption follows.
				SelectedStudent = null;
			});
			Log.Debug("[PaymentActivityViewModel] Refresh Complete");

		}

		private void SortList()
		{
			Log.Debug("[PaymentActivityViewModel] SortListByStudent");
			//Return cache if "all students"
			if (SelectedStudent == null)
			{
				PaymentHistory = CachedPaymentHistory;
				return;
			}

			// If not return the filtered list
			PaymentHistory = CachedPaymentHistory?.Where(f => f.FundingDetails.Where(x =>
					x.Value.StudentName.ToLower().Equals(SelectedStudent?.FirstName?.ToLower()))
				.Any()).ToList();
			Log.Debug("[PaymentActivityViewModel] SortListByStudent Complete");

		}
		internal async Task SortListByStudent()
		{
			Log.Debug("[PaymentActivityViewModel] SortListByStudent");
			if (SelectedStudent == null)
			{
				return;
			}

			// Clearing first empties the shown list while the server call runs.
			PaymentHistory.Clear();

			IEnumerable<PaymentSummary> sortedList = new List<PaymentSummary>();

			await this.DoApiWorkAsync(client =>
			{
				// This query runs on the server, unlike SortList. The placeholder fetches the full
				// history, while any other student is queried by StudentSID.
				if (SelectedStudent is StudentPlaceholder)
				{
					sortedList = client.GetPaymentHistory(SessionState.SecurityContext.SessionToken);

					return;
				}
				sortedList = client.GetPaymentHistoryByStudent(SessionState.SecurityContext.SessionToken, SelectedStudent.StudentSID);
			}, args =>
			{
				if (args.IsFaulted)
				{
					return;
				}

				PaymentHistory = sortedList?.ToList();
			});
			Log.Debug("[PaymentActivityViewModel] SortListByStudent Complete");
		}
	}

}
