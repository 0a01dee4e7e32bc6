using System;
using System.Threading.Tasks;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Logging;

namespace SylaTra.ViewModel.Loader
{
    /// <summary>
    /// Loads one kind of data off the calling thread and hands the result to the LoadHandler.
    /// </summary>
    public abstract class AbstractLoader<T>
    {
        protected AbstractLoader(LoadHandler handler, IEndpointClient client)
        {
            Handler = handler;
            Client = client;
        }

        protected LoadHandler Handler { get; }

        protected IEndpointClient Client { get; }

        /// <summary>
        /// The session token at the time of the call.
        /// </summary>
        protected string Token => SystemConfiguration.SessionState.SecurityContext.SessionToken;

        public abstract Task Load();

        /// <summary>
        /// Runs load on the thread pool, then passes its result to loaded. A failure is logged
        /// and loaded is not called.
        /// </summary>
        protected async Task RunIt(Func<T> load, Action<T> loaded)
        {
            try
            {
                loaded(await Task.Run(load));
            }
            catch (Exception ex)
            {
                Log.Error($"[{GetType().Name}] Load failed.", ex);
            }
        }
    }
}
