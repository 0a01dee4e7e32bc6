namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Navigation input for the profile screen.
    /// </summary>
    public class ProfileDetailViewModelParameters
    {
        public bool IsRedirectedFromFamilyPass { get; set; }
    }
}
