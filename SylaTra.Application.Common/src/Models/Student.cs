/*
 * Describes a student with balance, spending limits, low balance warning settings, enrollments and
 * optional invoice totals, plus a text provider shared by all students.
 */
using System.Collections.Generic;
using SylaTra.Localization.Interfaces;

namespace SylaTra.Application.Common.Models
{
    public class Student
    {
        private static ITextProvider _textProvider;
        /// <summary>
        /// Resolves ITextProvider from Ioc on first access and caches it in a static field, so
        /// every Student instance shares the same provider.
        /// </summary>
        public static ITextProvider TextProvider => _textProvider ?? (_textProvider = Ioc.Resolve<ITextProvider>());

        public string StudentSID { get; set; }
        public string StudentID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string ClientKey { get; set; }
        public decimal Balance { get; set; }
        public decimal LastFundedAmount { get; set; }
        public bool IsStudentAdded { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can enumerate or add without a null check unless a
        /// setter assigns null.
        /// </summary>
        public List<Enrollment> Enrollments { get; set; } = new List<Enrollment>();

        public decimal LowBalanceWarningAmount { get; set; }
        public bool WillReceiveLowBalanceWarning { get; set; }
        public decimal MealControlDailySpendingLimit { get; set; }
        public decimal MealControlWeeklySpendingLimit { get; set; }

        /// <summary>
        /// "mealsoralc" or "mealsonly".
        /// </summary>
        public string MealOption { get; set; }

        /// <summary>
        /// Open invoices of the student; null where the district does not show invoices.
        /// </summary>
        public StudentInvoice Invoice { get; set; }
    }

    /// <summary>
    /// Holds the number of invoices and their combined balance.
    /// </summary>
    public class StudentInvoice
    {
        public int Count { get; set; }
        public decimal Balance { get; set; }
    }
}
