/*
 * Status, payment and schedule data for a family pass: its keys, status values, cancellation
 * request, start date, next renewal date and amount, and creation and modification times. The
 * cancel request date is kept as a string, while the other dates are DateTime values.
 */
using System;
using SylaTra.Application.Common.Enums;

namespace SylaTra.Application.Common.Models
{
    public class FamilyPass
    {
        public string FamilyPassKey { get; set; }
        public string PaymentMethodKey { get; set; }
        public FamilyPassStatus FamilyPassStatus { get; set; }
        public FamilyPassPaymentStatus FamilyPassPaymentStatus { get; set; }
        public bool FamilyPassCancelRequested { get; set; }
        public string FamilyPassCancelRequestedDate { get; set; }
        public DateTime FamilyPassStartDate { get; set; }
        public DateTime FamilyPassNextRenewalDate { get; set; }
        public decimal FamilyPassNextRenewalAmount { get; set; }
        public DateTime FamilyPassCreatedDate { get; set; }
        public DateTime FamilyPassModifiedDate { get; set; }
    }
}
