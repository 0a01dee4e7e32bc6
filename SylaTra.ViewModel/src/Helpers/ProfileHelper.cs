using System.Threading.Tasks;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.ViewModels;

namespace SylaTra.ViewModel.Helpers
{
    public static class ProfileHelper
    {
        /// <summary>
        /// Saves the parent's profile (SaveMobileParentProfile) for the profile, missing info and
        /// missing phone screens. Saved or not, the session then holds the profile as the service
        /// has it, with the parent's name and email. A mobile number held by another account, or
        /// any other failure, is told in the message dialog and gives false.
        /// </summary>
        public static async Task<bool> SaveProfileAsync(this BaseFormsViewModel viewModel, ParentProfile profile)
        {
            var result = UpdateProfileResponseType.Error;
            await viewModel.DoApiWorkAsync(client =>
            {
                var token = SystemConfiguration.SessionState.SecurityContext.SessionToken;
                result = client.SaveMobileParentProfile(profile, token);

                var parent = SystemConfiguration.SessionState.Parent;
                parent.Profile = client.LoadMobileParentProfile(token);
                parent.FirstName = parent.Profile.FirstName;
                parent.LastName = parent.Profile.LastName;
                parent.EmailAddress = parent.Profile.EmailAddress;
            }, _ => { });

            if (result == UpdateProfileResponseType.Updated)
            {
                return true;
            }

            Ioc.Resolve<IMessageDialog>().SendMessage(result == UpdateProfileResponseType.DuplicatedMobileNumber
                ? BaseFormsViewModel.TextProvider.GetText<EditProfileViewModel>("DuplicatedMobileNumber")
                : BaseFormsViewModel.TextProvider.GetText<BaseFormsViewModel>(LocalizationKeys.ERROR_UNKNOWN));
            return false;
        }
    }
}
