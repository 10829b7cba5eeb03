// Stand-in for UniTask (Cysharp.Threading.Tasks): awaiting coroutines and engine async operations.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class EnumeratorAsyncExtensions
    {
        /// <summary>
        /// Steps the coroutine on the player loop, one step per frame: a nested IEnumerator (or custom
        /// yield instruction) runs to its end first, an AsyncOperation is waited for, anything else
        /// waits a frame. An exception it throws faults the task.
        /// </summary>
        public static UniTask ToUniTask(this IEnumerator enumerator, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            var source = new TaskCompletionSource<bool>();
            var stack = new Stack<IEnumerator>();
            stack.Push(enumerator);
            AsyncOperation waiting = null;
            PlayerLoopHelper.AddAction(timing, () =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    source.TrySetCanceled(cancellationToken);
                    return false;
                }
                try
                {
                    if (waiting != null)
                    {
                        if (!waiting.isDone)
                        {
                            return true;
                        }
                        waiting = null;
                    }
                    while (stack.Count > 0)
                    {
                        IEnumerator top = stack.Peek();
                        if (!top.MoveNext())
                        {
                            stack.Pop();
                            continue;
                        }
                        if (top.Current is IEnumerator nested)
                        {
                            stack.Push(nested);
                            continue;
                        }
                        waiting = top.Current as AsyncOperation;
                        return true;
                    }
                    source.TrySetResult(true);
                    return false;
                }
                catch (Exception exception)
                {
                    source.TrySetException(exception);
                    return false;
                }
            });
            return new UniTask(source.Task);
        }

        /// <summary>Runs the coroutine on the behaviour, with the engine's coroutine rules.</summary>
        public static UniTask ToUniTask(this IEnumerator enumerator, MonoBehaviour coroutineRunner)
        {
            var source = new TaskCompletionSource<bool>();
            coroutineRunner.StartCoroutine(Run(enumerator, source));
            return new UniTask(source.Task);
        }

        private static IEnumerator Run(IEnumerator enumerator, TaskCompletionSource<bool> source)
        {
            yield return enumerator;
            source.TrySetResult(true);
        }

        public static UniTask ToUniTask(this AsyncOperation operation, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return UniTask.WaitUntil(() => operation.isDone, timing, cancellationToken);
        }

        /// <summary>Awaits the coroutine as ToUniTask runs it.</summary>
        public static UniTask.Awaiter GetAwaiter(this IEnumerator enumerator)
        {
            return enumerator.ToUniTask().GetAwaiter();
        }

        public static UniTask.Awaiter GetAwaiter(this AsyncOperation operation)
        {
            return operation.ToUniTask().GetAwaiter();
        }
    }
}
