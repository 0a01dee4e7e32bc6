using System;
using System.Threading.Tasks;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// Base of the platform chat providers, built with the chat settings.
    /// </summary>
    public abstract class BaseChatProvider : IChatProvider
    {
        protected BaseChatProvider(IChatSettings settings)
        {
            Settings = settings;
        }

        protected IChatSettings Settings { get; }

        public abstract void IsAvailable(Action<bool> availableCallback);

        public abstract Task<bool> IsAvailableAsync();

        public abstract void StartChat(string firstName, string lastName, string email);
    }
}
