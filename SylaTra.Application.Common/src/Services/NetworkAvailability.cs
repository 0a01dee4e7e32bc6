using System.Threading.Tasks;
using SylaTra.Application.Common.Interfaces;

namespace SylaTra.Application.Common.Services
{
    /// <summary>
    /// The service is in-process, so the network always counts as available.
    /// </summary>
    public class NetworkAvailability : INetworkAvailability
    {
        public bool Check()
        {
            return true;
        }

        public Task<bool> CheckAsync()
        {
            return Task.FromResult(true);
        }
    }
}
