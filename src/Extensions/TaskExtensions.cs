using System;
using System.Threading.Tasks;

namespace com.zenravan.oauth2.Extensions
{
    /// <summary>
    /// Continuations that run only when the task succeeded; a fault passes through with its own
    /// exception.
    /// </summary>
    public static class TaskExtensions
    {
        public static async Task<TResult> Then<T, TResult>(this Task<T> task, Func<T, TResult> next)
        {
            return next(await task.ConfigureAwait(false));
        }

        /// <summary>
        /// Unwraps the inner task, so the result is the inner task's result.
        /// </summary>
        public static async Task<TResult> Then<T, TResult>(this Task<T> task, Func<T, Task<TResult>> next)
        {
            return await next(await task.ConfigureAwait(false)).ConfigureAwait(false);
        }
    }
}
