using System.Threading.Tasks;

namespace SylaTra.ViewModel.Models
{
    /// <summary>
    /// Navigation input for the add-students modal, which completes FinishSource when it closes.
    /// </summary>
    public class ValueAddStudentParameter
    {
        public TaskCompletionSource<bool> FinishSource { get; set; }
    }
}
