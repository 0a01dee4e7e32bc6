using SylaTra.Application.Common;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels.Chat
{
    /// <summary>
    /// The AWS chat, opened for the parent whose name and email the caller left under "Chat".
    /// </summary>
    public class AwsChatViewModel : BaseFormsViewModel
    {
        public AwsChatViewModel()
        {
            ParameterHelper.Instance.TryGetParameter("Chat", out (string firstName, string lastName, string email) chat);
            FirstName = chat.firstName;
            LastName = chat.lastName;
            Email = chat.email;
        }

        public string FirstName { get; }

        public string LastName { get; }

        public string Email { get; }
    }
}
