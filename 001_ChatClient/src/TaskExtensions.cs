/*
 * Lets a caller stop waiting on a task when a cancellation token fires, without cancelling the
 * task itself. Both overloads race the task against a completion source that the token's
 * registration completes, and they differ only in whether a result is returned.
 */
namespace ChatClient
{
    internal static class TaskExtensions
    {
        internal static async System.Threading.Tasks.Task<T> CustomWaitAsync<T>(
            this System.Threading.Tasks.Task<T> task,
            System.Threading.CancellationToken cancellationToken = default
        )
        {
            System.Threading.Tasks.TaskCompletionSource<bool> tcs = new System.Threading.Tasks.TaskCompletionSource<bool>();

            // The registration completes the source on cancellation, and disposing it on exit
            // keeps the callback from firing after the wait has ended. With a default token
            // nothing is registered, so the call just awaits the task.
            using (cancellationToken.Register(() => tcs.TrySetResult(true)))
            {
                if (
                    await System.Threading
                        .Tasks.Task.WhenAny(new System.Threading.Tasks.Task[] { task, tcs.Task })
                        .ConfigureAwait(false)
                    == tcs.Task
                )
                {
                    // The source completes only through cancellation, so this always throws, and
                    // the underlying task is left running.
                    cancellationToken.ThrowIfCancellationRequested();
                }

                return await task.ConfigureAwait(false);
            }
        }

        internal static async System.Threading.Tasks.Task CustomWaitAsync(
            this System.Threading.Tasks.Task task,
            System.Threading.CancellationToken cancellationToken = default
        )
        {
            System.Threading.Tasks.TaskCompletionSource<bool> tcs = new System.Threading.Tasks.TaskCompletionSource<bool>();

            using (cancellationToken.Register(() => tcs.TrySetResult(true)))
            {
                if (
                    await System.Threading
                        .Tasks.Task.WhenAny(new System.Threading.Tasks.Task[] { task, tcs.Task })
                        .ConfigureAwait(false)
                    == tcs.Task
                )
                {
                    cancellationToken.ThrowIfCancellationRequested();
                }

                await task.ConfigureAwait(false);
            }
        }
    }
}
