/*
 * Fetches the Greenlight registration status through the endpoint client, stores it in shared
 * session state, then passes it to the load handler.
 */
using SylaTra.Application.Common;
using SylaTra.Application.Common.Models;
using static SylaTra.Application.Common.SystemConfiguration;
using System.Threading.Tasks;

namespace SylaTra.ViewModel.Loader
{
	public class GreenlightRegistrationLoader : AbstractLoader<RegisterGreenLightAccount>
	{
		public GreenlightRegistrationLoader(LoadHandler handler, IEndpointClient client) : base(handler, client) { }
		public override Task Load()
		{
			return RunIt(() =>
			{
				return Client.GetGreenLightRegistrationStatus(Token);
			}, (registration) =>
			{
				// Stored before the handler is notified, so code run by the handler already finds
				// the new value in session state.
				SessionState.RegisterGreenLightAccount = registration;
				Handler.OnGreenlightRegistrationLoaded(registration);
			});
		}
	}
}
