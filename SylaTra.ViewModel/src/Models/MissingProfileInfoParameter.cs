using System.Threading.Tasks;
using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.Models
{
    /// <summary>
    /// Navigation input for the missing profile and missing phone screens. The screen completes
    /// FinishSource when the parent is done.
    /// </summary>
    public class MissingProfileInfoParameter
    {
        public ParentProfile Profile { get; set; }
        public TaskCompletionSource<bool> FinishSource { get; set; }
    }
}
