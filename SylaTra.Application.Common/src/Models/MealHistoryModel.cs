using System;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// One meal or deposit of a student; Amount is negative for a purchase.
    /// </summary>
    public class MealHistoryModel
    {
        public decimal Amount { get; set; }
        public DateTime Date { get; set; }
        public string Meal { get; set; }
        public string Session { get; set; }
        public string StudentSID { get; set; }
    }
}
