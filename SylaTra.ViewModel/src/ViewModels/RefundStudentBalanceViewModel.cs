/*
 * Lets the parent pick one of the session's students and request a refund of an amount from that
 * student's balance. OnParameterChange narrows SessionState.Students to the parameter's district
 * keys. RefundCommand sends the student's district key, student ID and Amount, then hands any
 * response to the transfer-complete screen to show the outcome.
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
    /// Requests a refund of money from a student's meal account; only students of the districts
    /// in the parameter can be chosen.
    /// </summary>
    public class RefundStudentBalanceViewModel : ParameterViewModel<RefundStudentBalanceViewModelParameters>
    {
        /// <summary>
        /// Starts empty so the picker binds to a list before the parameter arrives.
        /// </summary>
        private List<Student> _students = new List<Student>();
        private Student _student;
        private decimal _amount;
        private ICommand _refundCommand;

        public List<Student> Students
        {
            get => _students;
            set => SetProperty(ref _students, value);
        }

        public Student Student
        {
            get => _student;
            set => SetProperty(ref _student, value);
        }

        public decimal Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }

        public ICommand RefundCommand => _refundCommand ?? (_refundCommand = new AsyncCommand(async () =>
        {
            // With no student chosen, no request is sent and nothing is shown.
            if (Student == null) return;

            StudentBalanceTransferResponse response = null;
            await this.DoApiWorkAsync(client =>
            {
                response = client.RefundStudentBalance(SessionState.SecurityContext.SessionToken, Student.ClientKey, Student.StudentSID, Amount);
            });

            // A null response, as when the call throws before assigning it, shows no result
            // screen.
            if (response != null)
            {
                await TransferStudentBalanceCompleteViewModel.ShowResult(response);
            }
        }));

        protected override Task OnParameterChange(RefundStudentBalanceViewModelParameters parameter)
        {
            // Students whose ClientKey is not among the parameter's keys are left out; no match
            // yields an empty list.
            Students = SessionState.Students.Where(s => parameter.ClientKeys.Contains(s.ClientKey)).ToList();
            return Task.CompletedTask;
        }
    }
}
