using Cysharp.Threading.Tasks;

namespace GARRAREX.Async
{
    public static class FutureExtensions
    {
        /// <summary>
        /// Waits on the player loop until the future is done and gives its value; a failed or
        /// cancelled future gives default (its state tells why), as waiting on it as a coroutine does.
        /// </summary>
        public static async UniTask<T> ToUniTask<T>(this Future<T> future)
        {
            await UniTask.WaitUntil(() => future.IsDone);
            return future.TryGet(out T value) ? value : default;
        }
    }
}
