using Xamarin.Forms;

namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// One amount button of a student's funding choice; IsOtherAmount marks the custom amount.
    /// </summary>
    public class FundingAmount
    {
        public decimal Amount { get; set; }
        public bool IsOtherAmount { get; set; }
        public bool IsSelected { get; set; }
        public Color BackgroundColor { get; set; }
        public string StudentKey { get; set; }
    }
}
