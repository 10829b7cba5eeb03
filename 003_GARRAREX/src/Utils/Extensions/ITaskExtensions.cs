using System;
using Cysharp.Threading.Tasks;
using GARRAREX.Async.Tasks;

namespace GARRAREX.Utils.Extensions
{
    public static class ITaskExtensions
    {
        /// <summary>
        /// Runs the task now on the main thread, else queues its Execute on the player loop.
        /// </summary>
        public static void ExecuteOnMainThread(this ITask lTask)
        {
            // On the main thread the task runs at once, so a caller may wait on its future there.
            if (PlayerLoopHelper.IsMainThread) lTask.Execute();
            else PlayerLoopHelper.Post(PlayerLoopTiming.Update, lTask.Execute);
        }

        /// <summary>
        /// Runs the task's Execute on a pool thread; with manualYield the caller's continuation comes
        /// back on the pool thread, else on the player loop.
        /// </summary>
        public static void ExecuteOnUniTaskThreadPool(this ITask lTask, bool manualYield = false)
        {
            ExecuteOnUniTaskThreadPoolAsync(lTask, manualYield).Forget();
        }

        public static UniTask ExecuteOnUniTaskThreadPoolAsync(this ITask lTask, bool manualYield = false)
        {
            return UniTask.RunOnThreadPool(lTask.Execute, !manualYield);
        }
    }
}
