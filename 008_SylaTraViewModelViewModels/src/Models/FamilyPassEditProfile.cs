using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.Models
{
    /// <summary>
    /// The family pass as the profile screen's auto-renew drawer shows it.
    /// </summary>
    public class FamilyPassEditProfile : FamilyPass
    {
    }
}
