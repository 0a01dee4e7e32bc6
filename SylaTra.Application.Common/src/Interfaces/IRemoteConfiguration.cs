/*
 * Remote configuration that is initialized asynchronously and read as boolean flags by key.
 */
using System.Threading.Tasks;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IRemoteConfiguration
    {
        Task Initialize();

        bool GetBoolean(string key);
    }
}
