/*
 * Holds one auto-pay setup: its status, schedule, billing account and last run result, plus a
 * payment amount for each student. Every date is a plain string, so any parsing or formatting is
 * up to the code that reads it.
 */
using System.Collections.Generic;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Auto Pay Settings model.
    /// </summary>
    public class AutoPaySettings
    {
        public string ClientKey { get; set; }
        public string Status { get; set; }
        public string ScheduleType { get; set; }
        public decimal ScheduleLowBalanceAmt { get; set; }
        public string Frequency { get; set; }
        public string ScheduleStartDate { get; set; }
        public string ScheduleLastDate { get; set; }
        public string BillingAcctDesc { get; set; }
        public string BillingAcctKey { get; set; }
        public string LastModifiedDate { get; set; }
        public string LastPaidDate { get; set; }
        public string LastResultDate { get; set; }
        public string LastResultMessage { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new instance can be iterated without a null check unless
        /// something sets it to null.
        /// </summary>
        public List<AutoPayStudentSettings> StudentSettings { get; set; } = new List<AutoPayStudentSettings>();
    }

    public class AutoPayStudentSettings
    {
        public string StudentID { get; set; }
        public string StudentSID { get; set; }
        public decimal PaymentAmount { get; set; }
    }
}
