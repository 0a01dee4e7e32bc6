/*
 * Remote configuration lifecycle: fetch values, activate them, set defaults, and read typed values
 * by key.
 */
using System.Threading.Tasks;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IRemoteConfigurationService
    {
        Task FetchAsync();
        Task ActivateAsync();
        Task SetDefaults();
        TInput Get<TInput>(string key);
    }
}
