using System;
using System.Threading.Tasks;
using SylaTra.Application.Common.Logging;

namespace SylaTra.ViewModel.Helpers
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Lets a task run without awaiting it; a failure is logged instead of being lost.
        /// </summary>
        public static async void SafeFireAndForget(this Task task)
        {
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                Log.Error("[SafeFireAndForget] Task failed.", ex);
            }
        }
    }
}
