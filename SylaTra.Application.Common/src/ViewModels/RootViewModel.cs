namespace SylaTra.Application.Common.ViewModels
{
    /// <summary>
    /// Root ViewModel used for wrapping the home icon with the child ViewModels.
    /// </summary>
    public class RootViewModel : BaseFormsViewModel
    {
    }
}
