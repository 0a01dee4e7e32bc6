using System.Collections.Generic;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Navigation input for the balance refund screen: the districts whose students may be refunded.
    /// </summary>
    public class RefundStudentBalanceViewModelParameters
    {
        public List<string> ClientKeys { get; set; }
    }
}
