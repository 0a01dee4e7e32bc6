using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels
{
    // View models that navigation (ShowViewModel<T>, Navigate<T>) and text lookups (GetText<T>)
    // name, but that are not written yet. Each comes with the job issue for that view model, which
    // replaces its declaration here with the real class.
    public class AcknowledgementViewModel : BaseFormsViewModel { }
    public class AwsChatViewModel : BaseFormsViewModel { }
    public class EditProfileViewModel : BaseFormsViewModel { }
    public class MissingPhoneViewModel : BaseFormsViewModel { }
    public class MissingProfileInfoViewModel : BaseFormsViewModel { }
}
