/*
 * View model lifecycle contract: Start with or without parameters, Init, and End, all
 * asynchronous.
 */
using System.Threading.Tasks;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IViewModel
    {
        Task Start();
        Task Start(params object[] parameters);
        Task Init();
        Task End();
    }
}
