using System.Collections.Generic;

namespace SylaTra.Service
{
    public class PromoCodeResponse
    {
        public string Id { get; set; }
        public decimal Amount { get; set; }
        public bool AmountIsPercentage { get; set; }
        public string Error { get; set; }
        public decimal MinimumOrderTotal { get; set; }
    }

    /// <summary>
    /// Errors starts empty, so a caller can read it without a null check.
    /// </summary>
    public class PromoCodeFailedResponse
    {
        public List<string> Errors { get; set; } = new List<string>();
        public List<PromoCodeResponse> FailedPromoCodes { get; set; }
    }
}
