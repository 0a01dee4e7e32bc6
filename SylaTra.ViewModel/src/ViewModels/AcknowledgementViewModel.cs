using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// The acknowledgements screen of the menu: a title and one text.
    /// </summary>
    public class AcknowledgementViewModel : BaseFormsViewModel
    {
        public AcknowledgementViewModel()
        {
            Title = TextProvider.GetText<AcknowledgementViewModel>("AcknowledgementTitle");
        }

        public string AcknowledgementText => TextProvider.GetText<AcknowledgementViewModel>("AcknowledgementText");
    }
}
