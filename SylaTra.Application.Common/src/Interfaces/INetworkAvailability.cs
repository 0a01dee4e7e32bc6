/*
 * Checks network availability either synchronously or as an awaitable task.
 */
using System.Threading.Tasks;

namespace SylaTra.Application.Common.Interfaces
{
    public interface INetworkAvailability
    {
        bool Check();
        Task<bool> CheckAsync();
    }
}
