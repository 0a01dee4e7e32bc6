/*
 * Contracts for starting a chat session and supplying its deployment settings; availability can be
 * checked through a callback or awaited as a task.
 */
using System;
using System.Threading.Tasks;

namespace SylaTra.Application.Common
{
    public interface IChatProvider
    {
        void IsAvailable(Action<bool> availableCallback);
        Task<bool> IsAvailableAsync();
        void StartChat(string firstName, string lastName, string email);
    }

    public interface IChatSettings
    {
        string PodName { get; }
        string OrgId { get; }
        string DeploymentId { get; }
        string ButtonId { get; }
    }
}
