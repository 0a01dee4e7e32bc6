using System;
using System.Threading.Tasks;

namespace SylaTra.Application.Common.Helpers
{
    public static class AsyncHelpers
    {
        /// <summary>
        /// Runs the task on the thread pool and blocks until it ends, rethrowing its exception.
        /// </summary>
        public static void RunSync(Func<Task> task)
        {
            Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
