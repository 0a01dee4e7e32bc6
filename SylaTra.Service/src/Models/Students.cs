/*
 * Models for students: the full MobileStudent with balances, limits, enrollments and accepted
 * payment methods, plus a student's meal transactions and the settings that can be changed. The
 * file also holds registration of a new student and the status results of adding, removing,
 * requesting an ID and transferring a balance.
 */
using System;
using System.Collections.Generic;
using SylaTra.Service.Enums;

namespace SylaTra.Service.Models
{
    public class MobileStudent
    {
        public string StudentSID { get; set; }
        public string StudentID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string ClientKey { get; set; }
        public string HouseholdId { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Balance is a decimal with its own BalanceLastUpdated time; PendingAmount is kept apart
        /// from it.
        /// </summary>
        public decimal Balance { get; set; }
        public DateTime BalanceLastUpdated { get; set; }
        public decimal PendingAmount { get; set; }
        public bool CanBeFunded { get; set; }
        public List<MobileEnrollment> Enrollments { get; set; }
        /// <summary>
        /// These low balance and limit fields match those in
        /// MobileNotificationSettingsAndMealControls, which names them EmailLowBalance,
        /// DailySpendingLimitAmt and WeeklySpendingLimitAmt.
        /// </summary>
        public decimal LowBalanceThreshold { get; set; }
        public bool SendLowBalanceNotification { get; set; }
        public decimal DailySpendingLimitAmount { get; set; }
        public decimal WeeklySpendingLimitAmount { get; set; }
        public string LimitMealOptions { get; set; }
        /// <summary>
        /// InvoiceCount and InvoiceBalance summarise the student's invoices.
        /// </summary>
        public int InvoiceCount { get; set; }
        public decimal InvoiceBalance { get; set; }
        public MobileAcceptedPaymentMethods MealPaymentsAcceptedPaymentMethods { get; set; }
        /// <summary>
        /// The Greenlight balance is kept apart from the meal Balance.
        /// </summary>
        public bool IsGreenLightEnabled { get; set; }
        public decimal GreenLightBalance { get; set; }
        public bool AutopayEnabled { get; set; }
        public decimal LastFundedAmount { get; set; }
    }

    /// <summary>
    /// Filled from a MobileSchool by ObjectHelpers.Cast, which copies the same-named properties.
    /// </summary>
    public class MobileEnrollment
    {
        /// <summary>
        /// MobileSchool has SchoolSID and SchoolName but no Active or SchoolID, so these two have
        /// no same-named source there.
        /// </summary>
        public bool Active { get; set; }
        public string SchoolID { get; set; }
        public string SchoolSID { get; set; }
        public string SchoolName { get; set; }
    }

    public class MobileAcceptedPaymentMethods
    {
        public bool IsAmexAccepted { get; set; }
        public bool IsVisaAccepted { get; set; }
        public bool IsECheckAccepted { get; set; }
        public bool IsDiscoverAccepted { get; set; }
        public bool IsMasterCardAccepted { get; set; }
    }

    public class MobileStudentTransaction
    {
        /// <summary>
        /// TransactionDate is text here, unlike the DateTime dates of Greenlight transactions.
        /// </summary>
        public string TransactionDate { get; set; }
        public string MealSession { get; set; }
        public string ItemDescription { get; set; }
        public decimal TotalTransactionAmount { get; set; }
        public string StudentSID { get; set; }
    }

    public class MobileNotificationSettingsAndMealControls
    {
        /// <summary>
        /// StudentKey picks the student whose settings change.
        /// </summary>
        public string StudentKey { get; set; }
        public decimal LowBalanceThreshold { get; set; }
        public bool EmailLowBalance { get; set; }
        public decimal DailySpendingLimitAmt { get; set; }
        public decimal WeeklySpendingLimitAmt { get; set; }
        public string LimitMealOptions { get; set; }
    }

    public class MobileStudentRegistration
    {
        public string StudentID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// DateOfBirth is text; DistrictSID and SchoolSID place the student.
        /// </summary>
        public string DateOfBirth { get; set; }
        public string DistrictSID { get; set; }
        public string SchoolSID { get; set; }
    }

    public class AddStudentResponse
    {
        public string Status { get; set; }
    }

    public class RemoveStudentResponse
    {
        public string Status { get; set; }
        public string ResultCode { get; set; }
    }

    public class StudentIdResponse
    {
        public string Status { get; set; }
    }

    public class StudentBalanceTransferResponse
    {
        public string DistrictMessage { get; set; }
        /// <summary>
        /// Result is a StudentBalanceTransferResult, and DistrictMessage carries the district's
        /// text.
        /// </summary>
        public StudentBalanceTransferResult Result { get; set; }
    }
}
