using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.ViewModels.AddStudentViewModelStep
{
    /// <summary>
    /// A district together with the region (state) it was chosen in.
    /// </summary>
    public class DistrictRegion
    {
        public Region Region { get; set; }
        public District District { get; set; }
    }
}
