using System.Linq;
using System.Threading.Tasks;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Views;
using SylaTra.ViewModel.Models;
using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>Profile, missing info and phone, account deletion.</summary>
    public class ProfileTests
    {
        /// <summary>Signs in; the tests then open their screen as the menu or home does.</summary>
        static async Task SignIn(string user)
        {
            StartTests.Launch();
            await LoginHelper.Instance.Auth(user, "test12");
        }

        static string Token => SystemConfiguration.SessionState.SecurityContext.SessionToken;

        static INavigationService Navigation => Ioc.Resolve<INavigationService>();

        static T Current<T>() where T : Page
        {
            StartTests.WaitFor(() => (Shell.Current.Navigation.ModalStack.LastOrDefault() ?? Shell.Current.CurrentPage) is T);
            return (T)(Shell.Current.Navigation.ModalStack.LastOrDefault() ?? Shell.Current.CurrentPage);
        }

        /// <summary>Home shows the missing info and phone prompts this way and waits on FinishSource.</summary>
        static async Task<MissingProfileInfoParameter> Prompt<TViewModel>()
        {
            var parameter = new MissingProfileInfoParameter { Profile = SystemConfiguration.SessionState.Parent.Profile, FinishSource = new TaskCompletionSource<bool>() };
            await Navigation.PushModalAsync(typeof(TViewModel), parameter);
            return parameter;
        }

        [Fact]
        public async Task EditProfile_SaveNewName_SavesProfile()
        {
            await SignIn("demoannualfee");
            await Navigation.PushAsync(typeof(EditProfileViewModel));

            var page = Current<EditProfilePage>();
            var viewModel = (EditProfileViewModel)page.BindingContext;
            StartTests.WaitFor(() => viewModel.Profile != null);
            page.FindByName<Entry>("FirstName").Text = "Dana";
            viewModel.SaveCommand.Execute(null);

            StartTests.WaitFor(() => SystemConfiguration.SessionState.Parent.FirstName == "Dana");
            Assert.Equal("Dana", Ioc.Resolve<IEndpointClient>().LoadMobileParentProfile(Token).FirstName);
        }

        [Fact]
        public async Task MissingPhone_SaveNumber_SavesProfileAndLetsHomeGoOn()
        {
            await SignIn("nomobile");
            var prompt = await Prompt<MissingPhoneViewModel>();

            var page = Current<MissingPhonePage>();
            page.FindByName<Entry>("MobilePhone").Text = "5555550199";
            ((MissingPhoneViewModel)page.BindingContext).SaveCommand.Execute(null);

            StartTests.WaitFor(() => prompt.FinishSource.Task.IsCompleted);
            Assert.Empty(Shell.Current.Navigation.ModalStack);
            Assert.Equal("5555550199", Ioc.Resolve<IEndpointClient>().LoadMobileParentProfile(Token).MobilePhone);
            Assert.Equal("5555550199", SystemConfiguration.SessionState.Parent.Profile.MobilePhone);
        }

        [Fact]
        public async Task MissingProfileInfo_SaveEmailAndAnswers_CompletesProfile()
        {
            await SignIn("nosecurity");
            var prompt = await Prompt<MissingProfileInfoViewModel>();

            var page = Current<MissingProfileInfoPage>();
            var viewModel = (MissingProfileInfoViewModel)page.BindingContext;
            StartTests.WaitFor(() => viewModel.SecurityQuestions != null);
            Assert.False(viewModel.SaveCommand.CanExecute(null));
            page.FindByName<Entry>("EmailAddress").Text = "nosecurity@demo.example";
            page.FindByName<Picker>("FirstQuestion").SelectedIndex = 0;
            page.FindByName<Entry>("FirstAnswer").Text = "Tucson";
            page.FindByName<Picker>("SecondQuestion").SelectedIndex = 0;
            page.FindByName<Entry>("SecondAnswer").Text = "Rex";
            viewModel.SaveCommand.Execute(null);

            StartTests.WaitFor(() => prompt.FinishSource.Task.IsCompleted);
            var profile = SystemConfiguration.SessionState.Parent.Profile;
            Assert.Equal("nosecurity@demo.example", profile.EmailAddress);
            Assert.True(profile.HasSecurityAnswerOne && profile.HasSecurityAnswerTwo);
        }
    }
}
