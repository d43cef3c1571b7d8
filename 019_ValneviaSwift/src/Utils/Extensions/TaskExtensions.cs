using Microsoft.Extensions.Logging;

namespace Valnevia.Swift.Utils.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Awaits the task without blocking the caller; cancellation is ignored, other faults go to
        /// the logger when one is given.
        /// </summary>
        public static async void FireAndForget(this Task task, ILogger logger = null)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger?.LogError(ex, ex.Message);
            }
        }
    }
}
