using System.Threading.Tasks;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.ViewModels;
using Xamarin.Forms;

namespace SylaTra.Application.Common.Helpers
{
    public class LogoutHelper
    {
        public static LogoutHelper Instance { get; } = new LogoutHelper();

        /// <summary>
        /// Ends the session and opens the login page alone. skipServerLogout leaves out the service's
        /// logout call (an expired or SSO session); showMessage then tells the user, with the
        /// given message or the session-expired text.
        /// </summary>
        public void Logout(bool skipServerLogout = false, string message = null, bool showMessage = false)
        {
            string token = SystemConfiguration.SessionState.SecurityContext.SessionToken;

            if (!skipServerLogout && !string.IsNullOrEmpty(token))
            {
                Task.Run(() => Ioc.Resolve<IEndpointClient>().Logout(token))
                    .ContinueWith(t => Log.Error("[LogoutHelper] Logout failed.", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
            }

            if (Ioc.TryResolve(out IPlatformSettings platformSettings))
                platformSettings.SetValue(SystemConfiguration.SESSION_TOKEN_KEY, string.Empty);

            SystemConfiguration.SessionState = new ApplicationSession();
            SystemConfiguration.CachedMessages = null;

            Device.BeginInvokeOnMainThread(async () =>
            {
                await Shell.Current.GoToAsync("//loginpage");

                // The last user's pages go from every tab and from the login page, and the next
                // sign-in opens the first tab.
                foreach (ShellItem item in Shell.Current.Items)
                {
                    foreach (ShellSection section in item.Items)
                    {
                        while (section.Navigation.ModalStack.Count > 0)
                            await section.Navigation.PopModalAsync(false);
                        await section.Navigation.PopToRootAsync(false);
                    }
                    item.CurrentItem = item.Items[0];
                }

                if (showMessage && Ioc.TryResolve(out IMessageDialog messageDialog))
                    messageDialog.SendMessage(message ?? BaseFormsViewModel.TextProvider.GetText<LogoutHelper>("SessionExpired"));
            });
        }
    }
}
