/*
 * Payment schedule data contract: next due date and amount, first unpaid installment date,
 * installment amount, late fee, installment count and current installment number. The dates are
 * non-nullable, so a missing value stays DateTime.MinValue.
 */
using SylaTra.Service.Models;
using SylaTra.Service.Enums;
using System;
using System.Runtime.Serialization;

namespace SylaTra.Service
{
    [DataContract]
    public class MobilePaymentScheduleDetails
    {
        [DataMember]
        public DateTime NextDueDate { get; set; }

        [DataMember]
        public decimal NextDueAmount { get; set; }

        [DataMember]
        public DateTime FirstUnpaidInstallmentDate { get; set; }

        /// <summary>
        /// Serialized as installmentAmt, not under the property name.
        /// </summary>
        [DataMember(Name = "installmentAmt")]
        public decimal InstallmentAmount { get; set; }

        [DataMember]
        public decimal LateFeeDue { get; set; }

        [DataMember]
        public int NumberOfInstallments { get; set; }

        [DataMember]
        public int CurrentInstallment { get; set; }
    }
}
