/*
 * Backs a screen that moves an amount from one student's balance to another's. OnParameterChange
 * fills Students from the session's students. Setting FromStudent narrows the targets that
 * ToStudents offers. TransferCommand sends one request with the chosen pair and Amount, and shows
 * the response when one comes back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Service.Models;
using static SylaTra.Application.Common.SystemConfiguration;
using AsyncCommand = SylaTra.Application.Common.AsyncCommand;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Requests a move of money from one student's meal account to another's in the same
    /// district; only students of the districts in the parameter take part.
    /// </summary>
    public class TransferStudentBalanceViewModel : ParameterViewModel<TransferStudentBalanceViewModelParameters>
    {
        private List<Student> _students = new List<Student>();
        private Student _fromStudent;
        private Student _toStudent;
        private decimal _amount;
        private ICommand _transferCommand;

        public List<Student> Students
        {
            get => _students;
            set => SetProperty(ref _students, value);
        }

        public Student FromStudent
        {
            get => _fromStudent;
            set
            {
                SetProperty(ref _fromStudent, value);
                // ToStudents is computed from FromStudent on each read and has no backing field,
                // so it must be raised by hand; without this the target list would keep showing
                // the previous source's classmates.
                RaisePropertyChanged(() => ToStudents);
            }
        }

        /// <summary>
        /// The other students of the source student's district; a request names one district.
        /// </summary>
        public List<Student> ToStudents => Students.Where(s => s != FromStudent && s.ClientKey == FromStudent?.ClientKey).ToList();

        public Student ToStudent
        {
            get => _toStudent;
            set => SetProperty(ref _toStudent, value);
        }

        public decimal Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }

        public ICommand TransferCommand => _transferCommand ?? (_transferCommand = new AsyncCommand(async () =>
        {
            // Without both ends chosen the command quietly does nothing; Amount is passed on
            // unchecked, so zero or a negative value goes to the service as entered.
            if (FromStudent == null || ToStudent == null) return;

            // Assigned only inside the API callback; if the callback never assigns it, it stays
            // null and no result screen is shown.
            StudentBalanceTransferResponse response = null;
            await this.DoApiWorkAsync(client =>
            {
                // The client key comes from the source student alone, which holds because
                // ToStudents offers only students sharing that key.
                response = client.RequestStudentBalanceTransfer(SessionState.SecurityContext.SessionToken, FromStudent.ClientKey, FromStudent.StudentSID, ToStudent.StudentSID, Amount);
            });

            if (response != null)
            {
                await TransferStudentBalanceCompleteViewModel.ShowResult(response);
            }
        }));

        protected override Task OnParameterChange(TransferStudentBalanceViewModelParameters parameter)
        {
            // Keeps only students whose ClientKey is listed; for example, with keys {A} a session
            // holding students of A and B yields only A's, and an empty key list yields an empty
            // Students.
            Students = SessionState.Students.Where(s => parameter.ClientKeys.Contains(s.ClientKey)).ToList();
            return Task.CompletedTask;
        }
    }
}
