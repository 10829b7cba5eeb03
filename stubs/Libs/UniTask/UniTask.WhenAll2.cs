// Stand-in for UniTask.WhenAll of two UniTask<T> of different types (Cysharp.Threading.Tasks): both results as a tuple.
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    public readonly partial struct UniTask
    {
        public static UniTask<(T1, T2)> WhenAll<T1, T2>(UniTask<T1> task1, UniTask<T2> task2)
        {
            Task<T1> first = task1.AsTask();
            Task<T2> second = task2.AsTask();
            return new UniTask<(T1, T2)>(Task.WhenAll(first, second).ContinueWith(t =>
            {
                t.GetAwaiter().GetResult();
                return (first.Result, second.Result);
            }, TaskContinuationOptions.ExecuteSynchronously));
        }
    }
}
