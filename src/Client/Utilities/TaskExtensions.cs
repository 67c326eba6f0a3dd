using System.Threading.Tasks;

namespace Torritix.SupportAssist.Client.Utilities
{
    /// <summary>
    /// Helpers for tasks.
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// Waits for the task and returns its result, resuming on the captured context or not.
        /// </summary>
        public static T GetAsyncResult<T>(this Task<T> task, bool continueOnCapturedContext)
        {
            return task.ConfigureAwait(continueOnCapturedContext).GetAwaiter().GetResult();
        }
    }
}
