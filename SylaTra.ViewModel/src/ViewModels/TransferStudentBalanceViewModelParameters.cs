using System.Collections.Generic;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Navigation input for the balance transfer screen: the districts whose students may transfer.
    /// </summary>
    public class TransferStudentBalanceViewModelParameters
    {
        public List<string> ClientKeys { get; set; }
    }
}
