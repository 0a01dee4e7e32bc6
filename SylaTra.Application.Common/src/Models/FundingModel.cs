using System.Collections.Generic;
using System.Linq;
using SylaTra.Localization.Interfaces;
using Xamarin.Forms;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// The amount chosen to fund one student's meal account.
    /// </summary>
    public class FundingModel
    {
        private decimal _fundAmount;
        private PaymentModel _paymentModel;

        public FundingModel(Student student)
        {
            Student = student;
        }

        public Student Student { get; }
        public string StudentKey => Student?.StudentSID;
        public string StudentName => Student?.FirstName;

        /// <summary>
        /// Runs OnAmountChangedCommand on every assignment.
        /// </summary>
        public decimal FundAmount
        {
            get => _fundAmount;
            set
            {
                _fundAmount = value;
                OnAmountChangedCommand?.Execute(null);
            }
        }

        public Command OnAmountChangedCommand { get; set; }

        /// <summary>
        /// Setting the payment model rebuilds FundingAmountList: one entry per offered amount,
        /// then an "other" entry when a custom amount is allowed.
        /// </summary>
        public PaymentModel PaymentModel
        {
            get => _paymentModel;
            set
            {
                _paymentModel = value;
                FundingAmountList = (value?.Amounts ?? new List<decimal>()).Select(a => new FundingAmount { Amount = a, StudentKey = StudentKey }).ToList();
                if (value?.AllowCustomAmount == true)
                {
                    FundingAmountList.Add(new FundingAmount { IsOtherAmount = true, StudentKey = StudentKey });
                }
            }
        }

        public List<FundingAmount> FundingAmountList { get; set; } = new List<FundingAmount>();

        public string OtherAmountValidationText => Student.TextProvider.GetText<FundingModel>("OtherAmountValidationText", PaymentModel?.MaxAmount);
    }
}
