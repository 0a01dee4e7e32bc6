using System;
using System.Collections.Generic;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// One past payment; FundingDetails holds its part per student, keyed by student key.
    /// </summary>
    public class PaymentSummary
    {
        public string OrderID { get; set; }
        public string DoingBusinessAs { get; set; }
        public DateTime PaymentDate { get; set; }
        public decimal Total { get; set; }
        public Dictionary<string, FundingDetail> FundingDetails { get; set; } = new Dictionary<string, FundingDetail>();
    }

    public class FundingDetail
    {
        public string StudentName { get; set; }
    }
}
