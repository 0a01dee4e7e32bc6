namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Notification settings and meal controls of one student.
    /// </summary>
    public class StudentSettings
    {
        public string StudentKey { get; set; }
        public decimal LowBalanceThreshold { get; set; }
        public bool EmailLowBalance { get; set; }
        public decimal DailySpendingLimitAmt { get; set; }
        public decimal WeeklySpendingLimitAmt { get; set; }
        public string LimitMealOptions { get; set; }
    }
}
