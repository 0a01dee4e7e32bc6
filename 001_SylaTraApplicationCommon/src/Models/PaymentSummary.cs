using System.Collections.Generic;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// One past payment; FundingDetails holds its part per student, keyed by student key.
    /// </summary>
    public class PaymentSummary
    {
        public Dictionary<string, FundingDetail> FundingDetails { get; set; } = new Dictionary<string, FundingDetail>();
    }

    public class FundingDetail
    {
        public string StudentName { get; set; }
    }
}
