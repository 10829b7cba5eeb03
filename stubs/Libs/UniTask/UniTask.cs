// Stand-in for UniTask (Cysharp.Threading.Tasks): UniTask, UniTask<T>, UniTaskVoid, Forget, Yield, Delay,
// DelayFrame, WaitUntil/WaitWhile, WhenAll, thread switches and UniTaskCompletionSource, built over
// System.Threading.Tasks. Frame-based waits resume on the player loop through PlayerLoopHelper.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks.CompilerServices;

namespace Cysharp.Threading.Tasks
{
    /// <summary>
    /// Imitates UniTask over System.Threading.Tasks: each UniTask or UniTask&lt;T&gt; wraps a Task,
    /// and a default struct counts as already completed, with default(T) as its result. Awaits
    /// resume through ContinueOnCompletingThread, frame-based waits are runners queued on
    /// PlayerLoopHelper, and faults of forgotten tasks or UniTaskVoid methods reach
    /// UniTaskScheduler.
    /// </summary>
    public enum UniTaskStatus
    {
        Pending = 0,
        Succeeded = 1,
        Faulted = 2,
        Canceled = 3
    }

    public enum PlayerLoopTiming
    {
        Initialization = 0,
        LastInitialization = 1,
        EarlyUpdate = 2,
        LastEarlyUpdate = 3,
        FixedUpdate = 4,
        LastFixedUpdate = 5,
        PreUpdate = 6,
        LastPreUpdate = 7,
        Update = 8,
        LastUpdate = 9,
        PreLateUpdate = 10,
        LastPreLateUpdate = 11,
        PostLateUpdate = 12,
        LastPostLateUpdate = 13
    }

    public enum DelayType
    {
        DeltaTime,
        UnscaledDeltaTime,
        Realtime
    }

    /// <summary>An awaitable unit of work; it wraps a Task.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly partial struct UniTask
    {
        internal readonly Task m_Task;

        public UniTask(Task task)
        {
            m_Task = task;
        }

        internal Task AsTaskOrCompleted => m_Task ?? Task.CompletedTask;

        public UniTaskStatus Status => ToStatus(AsTaskOrCompleted);

        public static UniTask CompletedTask => new UniTask(Task.CompletedTask);

        public Awaiter GetAwaiter() => new Awaiter(AsTaskOrCompleted);

        /// <summary>A task that can be awaited more than once; a Task-backed one already can.</summary>
        public UniTask Preserve() => this;

        public Task AsTask() => AsTaskOrCompleted;

        public UniTask<AsyncUnit> AsAsyncUnitUniTask() => new UniTask<AsyncUnit>(AsTaskOrCompleted.ContinueWith(t => { t.GetAwaiter().GetResult(); return AsyncUnit.Default; }, TaskContinuationOptions.ExecuteSynchronously));

        public void Forget()
        {
            UniTaskScheduler.Observe(AsTaskOrCompleted);
        }

        public UniTask ContinueWith(Action continuation)
        {
            return new UniTask(AsTaskOrCompleted.ContinueWith(t => { t.GetAwaiter().GetResult(); continuation(); }, TaskContinuationOptions.ExecuteSynchronously));
        }

        public UniTask AttachExternalCancellation(CancellationToken cancellationToken)
        {
            return new UniTask(UniTaskScheduler.WithCancellation(AsTaskOrCompleted, cancellationToken));
        }

        public UniTask Timeout(TimeSpan timeout)
        {
            Task task = AsTaskOrCompleted;
            return new UniTask(Task.WhenAny(task, Task.Delay(timeout)).ContinueWith(t =>
            {
                if (t.Result != task)
                {
                    throw new TimeoutException("Exceed Timeout:" + timeout);
                }
                task.GetAwaiter().GetResult();
            }, TaskContinuationOptions.ExecuteSynchronously));
        }

        public override string ToString() => Status.ToString();

        /// <summary>
        /// Runs an await's continuation on the thread that completes the task, as UniTask does: the player loop for
        /// the frame-based waits. (An await on the loop would otherwise go to the thread pool, as the loop's
        /// SynchronizationContext keeps the Task from running it inline.) An await begun on the player loop always
        /// resumes there, as UniTask's Task conversions resume on the context they were awaited on: a task that a pool
        /// thread completes (a Task.Run, a file or a resource list resolved off the loop) would otherwise carry the
        /// awaiting game code onto that thread, beside the loop.
        /// </summary>
        internal static void ContinueOnCompletingThread(Task task, Action continuation)
        {
            bool onLoop = PlayerLoopHelper.IsMainThread;
            task.ContinueWith(_ =>
            {
                if (onLoop && !PlayerLoopHelper.IsMainThread)
                {
                    PlayerLoopHelper.Post(PlayerLoopTiming.Update, () => RunContinuation(continuation));
                    return;
                }
                RunContinuation(continuation);
            }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
        }

        private static void RunContinuation(Action continuation)
        {
            try
            {
                continuation();
            }
            catch (Exception exception)
            {
                UniTaskScheduler.PublishUnobservedTaskException(exception);
            }
        }

        internal static UniTaskStatus ToStatus(Task task)
        {
            if (task.IsCanceled)
            {
                return UniTaskStatus.Canceled;
            }
            if (task.IsFaulted)
            {
                return UniTaskStatus.Faulted;
            }
            return task.IsCompleted ? UniTaskStatus.Succeeded : UniTaskStatus.Pending;
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly Task m_Task;

            public Awaiter(Task task)
            {
                m_Task = task;
            }

            public bool IsCompleted => m_Task.IsCompleted;

            public void GetResult() => m_Task.GetAwaiter().GetResult();

            public void OnCompleted(Action continuation) => UniTask.ContinueOnCompletingThread(m_Task, continuation);

            public void UnsafeOnCompleted(Action continuation) => UniTask.ContinueOnCompletingThread(m_Task, continuation);
        }
    }

    /// <summary>An awaitable unit of work with a result; it wraps a Task&lt;T&gt;.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        internal readonly Task<T> m_Task;

        public UniTask(Task<T> task)
        {
            m_Task = task;
        }

        public UniTask(T result)
        {
            m_Task = Task.FromResult(result);
        }

        internal Task<T> AsTaskOrDefault => m_Task ?? Task.FromResult(default(T));

        public UniTaskStatus Status => UniTask.ToStatus(AsTaskOrDefault);

        public Awaiter GetAwaiter() => new Awaiter(AsTaskOrDefault);

        /// <summary>A task that can be awaited more than once; a Task-backed one already can.</summary>
        public UniTask<T> Preserve() => this;

        public Task<T> AsTask() => AsTaskOrDefault;

        public static implicit operator UniTask(UniTask<T> task) => new UniTask(task.AsTaskOrDefault);

        public void Forget()
        {
            UniTaskScheduler.Observe(AsTaskOrDefault);
        }

        public UniTask ContinueWith(Action<T> continuation)
        {
            return new UniTask(AsTaskOrDefault.ContinueWith(t => continuation(t.GetAwaiter().GetResult()), TaskContinuationOptions.ExecuteSynchronously));
        }

        public UniTask<R> ContinueWith<R>(Func<T, R> continuation)
        {
            return new UniTask<R>(AsTaskOrDefault.ContinueWith(t => continuation(t.GetAwaiter().GetResult()), TaskContinuationOptions.ExecuteSynchronously));
        }

        public UniTask<T> AttachExternalCancellation(CancellationToken cancellationToken)
        {
            Task<T> task = AsTaskOrDefault;
            return new UniTask<T>(UniTaskScheduler.WithCancellation(task, cancellationToken).ContinueWith(t => { t.GetAwaiter().GetResult(); return task.Result; }, TaskContinuationOptions.ExecuteSynchronously));
        }

        public override string ToString() => Status.ToString();

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly Task<T> m_Task;

            public Awaiter(Task<T> task)
            {
                m_Task = task;
            }

            public bool IsCompleted => m_Task.IsCompleted;

            public T GetResult() => m_Task.GetAwaiter().GetResult();

            public void OnCompleted(Action continuation) => UniTask.ContinueOnCompletingThread(m_Task, continuation);

            public void UnsafeOnCompleted(Action continuation) => UniTask.ContinueOnCompletingThread(m_Task, continuation);
        }
    }

    /// <summary>Fire-and-forget async method result. Its exceptions go to UniTaskScheduler.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget()
        {
        }
    }

    public readonly struct AsyncUnit
    {
        public static readonly AsyncUnit Default = new AsyncUnit();
    }

    /// <summary>Where the exceptions of forgotten tasks go.</summary>
    public static class UniTaskScheduler
    {
        public static event Action<Exception> UnobservedTaskException;

        internal static void Observe(Task task)
        {
            task.ContinueWith(t =>
            {
                Exception exception = t.Exception?.GetBaseException();
                if (exception != null && !(exception is OperationCanceledException))
                {
                    PublishUnobservedTaskException(exception);
                }
            }, TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.OnlyOnFaulted);
        }

        internal static void PublishUnobservedTaskException(Exception exception)
        {
            Action<Exception> handler = UnobservedTaskException;
            if (handler != null)
            {
                handler(exception);
            }
            else
            {
                // With no handler subscribed, this stub writes the exception to standard error,
                // whereas the library logs it through Unity's Debug log.
                Console.Error.WriteLine("UniTaskScheduler UnobservedTaskException: " + exception);
            }
        }

        internal static Task WithCancellation(Task task, CancellationToken cancellationToken)
        {
            if (!cancellationToken.CanBeCanceled)
            {
                return task;
            }
            return task.WaitAsync(cancellationToken);
        }
    }

    public partial struct UniTask
    {
        public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(value);

        public static UniTask FromException(Exception exception) => new UniTask(Task.FromException(exception));

        public static UniTask FromCanceled(CancellationToken cancellationToken = default) => new UniTask(Task.FromCanceled(cancellationToken.IsCancellationRequested ? cancellationToken : new CancellationToken(true)));

        /// <summary>Resumes on the player loop at the given timing, at the earliest in the next run of it.</summary>
        public static UniTask Yield(PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return WaitFrames(1, timing, cancellationToken, false);
        }

        public static UniTask Yield(CancellationToken cancellationToken)
        {
            return Yield(PlayerLoopTiming.Update, cancellationToken);
        }

        /// <summary>Resumes on the player loop in the next frame.</summary>
        public static UniTask NextFrame(PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return WaitFrames(1, timing, cancellationToken, true);
        }

        public static UniTask NextFrame(CancellationToken cancellationToken)
        {
            return NextFrame(PlayerLoopTiming.Update, cancellationToken);
        }

        public static UniTask WaitForEndOfFrame(CancellationToken cancellationToken = default)
        {
            return Yield(PlayerLoopTiming.LastPostLateUpdate, cancellationToken);
        }

        /// <summary>
        /// coroutineRunner is ignored in this stub, which only yields to the LastPostLateUpdate
        /// timing on the player loop; the library instead starts a WaitForEndOfFrame coroutine on
        /// the given behaviour.
        /// </summary>
        public static UniTask WaitForEndOfFrame(object coroutineRunner, CancellationToken cancellationToken = default)
        {
            return Yield(PlayerLoopTiming.LastPostLateUpdate, cancellationToken);
        }

        public static UniTask DelayFrame(int delayFrameCount, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            // In this stub a negative count is clamped to zero, and WaitFrames then still waits
            // one run; the library throws ArgumentOutOfRangeException for a negative frame count.
            return WaitFrames(Math.Max(0, delayFrameCount), delayTiming, cancellationToken, true);
        }

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming, cancellationToken);
        }

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return Delay(delayTimeSpan, ignoreTimeScale ? DelayType.UnscaledDeltaTime : DelayType.DeltaTime, delayTiming, cancellationToken);
        }

        public static UniTask Delay(int millisecondsDelay, DelayType delayType, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return Delay(TimeSpan.FromMilliseconds(millisecondsDelay), delayType, delayTiming, cancellationToken);
        }

        /// <summary>
        /// Waits the given time (measured on the wall clock for every DelayType here), then resumes on the
        /// player loop at the given timing.
        /// </summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, DelayType delayType, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            // In this stub a negative span is clamped to zero, so the wait ends at the first run
            // of the timing; the library throws ArgumentOutOfRangeException for a negative delay.
            long due = PlayerLoopHelper.Now + (long)Math.Max(0, delayTimeSpan.TotalMilliseconds);
            return WaitUntilInternal(() => PlayerLoopHelper.Now >= due, delayTiming, cancellationToken);
        }

        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return WaitUntilInternal(predicate, timing, cancellationToken);
        }

        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return WaitUntilInternal(() => !predicate(), timing, cancellationToken);
        }

        public static UniTask WhenAll(params UniTask[] tasks)
        {
            return new UniTask(Task.WhenAll(Array.ConvertAll(tasks, t => t.AsTaskOrCompleted)));
        }

        public static UniTask WhenAll(IEnumerable<UniTask> tasks)
        {
            var list = new List<Task>();
            foreach (UniTask task in tasks)
            {
                list.Add(task.AsTaskOrCompleted);
            }
            return new UniTask(Task.WhenAll(list));
        }

        public static UniTask<T[]> WhenAll<T>(params UniTask<T>[] tasks)
        {
            return new UniTask<T[]>(Task.WhenAll(Array.ConvertAll(tasks, t => t.AsTaskOrDefault)));
        }

        public static UniTask<T[]> WhenAll<T>(IEnumerable<UniTask<T>> tasks)
        {
            var list = new List<Task<T>>();
            foreach (UniTask<T> task in tasks)
            {
                list.Add(task.AsTaskOrDefault);
            }
            return new UniTask<T[]>(Task.WhenAll(list));
        }

        /// <summary>Runs the action on the thread pool; configureAwait true comes back to the player loop.</summary>
        public static UniTask RunOnThreadPool(Action action, bool configureAwait = true, CancellationToken cancellationToken = default)
        {
            Task task = Task.Run(action, cancellationToken);
            return configureAwait ? ResumeOnPlayerLoop(task, cancellationToken) : new UniTask(task);
        }

        public static UniTask RunOnThreadPool(Func<UniTask> action, bool configureAwait = true, CancellationToken cancellationToken = default)
        {
            Task task = Task.Run(() => action().AsTaskOrCompleted, cancellationToken);
            return configureAwait ? ResumeOnPlayerLoop(task, cancellationToken) : new UniTask(task);
        }

        public static SwitchToMainThreadAwaitable SwitchToMainThread(CancellationToken cancellationToken = default)
        {
            return new SwitchToMainThreadAwaitable(cancellationToken);
        }

        public static SwitchToThreadPoolAwaitable SwitchToThreadPool()
        {
            return new SwitchToThreadPoolAwaitable();
        }

        private static UniTask ResumeOnPlayerLoop(Task task, CancellationToken cancellationToken)
        {
            var source = new TaskCompletionSource<bool>();
            task.ContinueWith(t => PlayerLoopHelper.Post(PlayerLoopTiming.Update, () =>
            {
                if (t.IsFaulted)
                {
                    source.TrySetException(t.Exception.InnerExceptions);
                }
                else if (t.IsCanceled)
                {
                    source.TrySetCanceled(cancellationToken);
                }
                else
                {
                    source.TrySetResult(true);
                }
            }), TaskContinuationOptions.ExecuteSynchronously);
            return new UniTask(source.Task);
        }

        private static UniTask WaitFrames(int frames, PlayerLoopTiming timing, CancellationToken cancellationToken, bool nextFrame)
        {
            // An action added while the loop runs waits for the loop's next run, so one run is one frame.
            int ticks = 0;
            // nextFrame is not read in this stub, so Yield and NextFrame both end after one run;
            // the library's NextFrame also checks that the frame count has moved on. A count below
            // one is raised to one, so DelayFrame(0) waits one run.
            int needed = Math.Max(1, frames);
            return WaitUntilInternal(() => ++ticks >= needed, timing, cancellationToken);
        }

        private static UniTask WaitUntilInternal(Func<bool> predicate, PlayerLoopTiming timing, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return FromCanceled(cancellationToken);
            }
            var source = new TaskCompletionSource<bool>();
            PlayerLoopHelper.AddAction(timing, () =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    source.TrySetCanceled(cancellationToken);
                    return false;
                }
                try
                {
                    if (predicate())
                    {
                        source.TrySetResult(true);
                        return false;
                    }
                }
                catch (Exception exception)
                {
                    source.TrySetException(exception);
                    return false;
                }
                return true;
            });
            return new UniTask(source.Task);
        }
    }

    public readonly struct SwitchToMainThreadAwaitable
    {
        private readonly CancellationToken m_CancellationToken;

        public SwitchToMainThreadAwaitable(CancellationToken cancellationToken)
        {
            m_CancellationToken = cancellationToken;
        }

        public Awaiter GetAwaiter() => new Awaiter(m_CancellationToken);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly CancellationToken m_CancellationToken;

            public Awaiter(CancellationToken cancellationToken)
            {
                m_CancellationToken = cancellationToken;
            }

            public bool IsCompleted => PlayerLoopHelper.IsMainThread;

            public void GetResult() => m_CancellationToken.ThrowIfCancellationRequested();

            public void OnCompleted(Action continuation) => PlayerLoopHelper.Post(PlayerLoopTiming.Update, continuation);

            public void UnsafeOnCompleted(Action continuation) => PlayerLoopHelper.Post(PlayerLoopTiming.Update, continuation);
        }
    }

    public readonly struct SwitchToThreadPoolAwaitable
    {
        public Awaiter GetAwaiter() => new Awaiter();

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            public bool IsCompleted => false;

            public void GetResult()
            {
            }

            public void OnCompleted(Action continuation) => ThreadPool.QueueUserWorkItem(_ => continuation());

            public void UnsafeOnCompleted(Action continuation) => ThreadPool.UnsafeQueueUserWorkItem(_ => continuation(), null);
        }
    }

    /// <summary>A task completed from outside.</summary>
    public class UniTaskCompletionSource
    {
        private readonly TaskCompletionSource<bool> m_Source = new TaskCompletionSource<bool>();

        public UniTask Task => new UniTask(m_Source.Task);

        public bool TrySetResult() => m_Source.TrySetResult(true);

        public bool TrySetException(Exception exception) => m_Source.TrySetException(exception);

        public bool TrySetCanceled(CancellationToken cancellationToken = default) => m_Source.TrySetCanceled(cancellationToken);

        public UniTaskStatus UnsafeGetStatus() => UniTask.ToStatus(m_Source.Task);
    }

    /// <summary>A task with a result completed from outside.</summary>
    public class UniTaskCompletionSource<T>
    {
        private readonly TaskCompletionSource<T> m_Source = new TaskCompletionSource<T>();

        public UniTask<T> Task => new UniTask<T>(m_Source.Task);

        public bool TrySetResult(T result) => m_Source.TrySetResult(result);

        public bool TrySetException(Exception exception) => m_Source.TrySetException(exception);

        public bool TrySetCanceled(CancellationToken cancellationToken = default) => m_Source.TrySetCanceled(cancellationToken);

        public UniTaskStatus UnsafeGetStatus() => UniTask.ToStatus(m_Source.Task);
    }

    public static class UniTaskExtensions
    {
        public static UniTask AsUniTask(this Task task) => new UniTask(task);

        public static UniTask<T> AsUniTask<T>(this Task<T> task) => new UniTask<T>(task);

        public static void Forget(this Task task) => UniTaskScheduler.Observe(task);

        /// <summary>The task, ended with OperationCanceledException once the token is cancelled (UniTask's older name of AttachExternalCancellation).</summary>
        public static UniTask WithCancellation(this UniTask task, CancellationToken cancellationToken) => task.AttachExternalCancellation(cancellationToken);

        /// <summary>A coroutine that waits (a frame at a time) for the task; its fault goes to exceptionHandler, else is thrown.</summary>
        public static System.Collections.IEnumerator ToCoroutine(this UniTask task, Action<Exception> exceptionHandler = null)
        {
            UniTask.Awaiter awaiter = task.GetAwaiter();
            while (!awaiter.IsCompleted) yield return null;
            try { awaiter.GetResult(); }
            catch (Exception e) when (exceptionHandler != null) { exceptionHandler(e); }
        }

        public static System.Collections.IEnumerator ToCoroutine<T>(this UniTask<T> task, Action<T> resultHandler = null, Action<Exception> exceptionHandler = null)
        {
            UniTask<T>.Awaiter awaiter = task.GetAwaiter();
            while (!awaiter.IsCompleted) yield return null;
            T result;
            try { result = awaiter.GetResult(); }
            catch (Exception e) when (exceptionHandler != null) { exceptionHandler(e); yield break; }
            resultHandler?.Invoke(result);
        }

        public static async UniTask<bool> SuppressCancellationThrow(this UniTask task)
        {
            try
            {
                await task;
                return false;
            }
            catch (OperationCanceledException)
            {
                return true;
            }
        }
    }
}

namespace Cysharp.Threading.Tasks.CompilerServices
{
    public struct AsyncUniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder m_Builder;

        public static AsyncUniTaskMethodBuilder Create() => new AsyncUniTaskMethodBuilder { m_Builder = AsyncTaskMethodBuilder.Create() };

        public UniTask Task => new UniTask(m_Builder.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => m_Builder.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => m_Builder.SetStateMachine(stateMachine);

        public void SetResult() => m_Builder.SetResult();

        public void SetException(Exception exception) => m_Builder.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => m_Builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => m_Builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> m_Builder;

        public static AsyncUniTaskMethodBuilder<T> Create() => new AsyncUniTaskMethodBuilder<T> { m_Builder = AsyncTaskMethodBuilder<T>.Create() };

        public UniTask<T> Task => new UniTask<T>(m_Builder.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => m_Builder.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => m_Builder.SetStateMachine(stateMachine);

        public void SetResult(T result) => m_Builder.SetResult(result);

        public void SetException(Exception exception) => m_Builder.SetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => m_Builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => m_Builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        private AsyncTaskMethodBuilder m_Builder;

        public static AsyncUniTaskVoidMethodBuilder Create() => new AsyncUniTaskVoidMethodBuilder { m_Builder = AsyncTaskMethodBuilder.Create() };

        public UniTaskVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => m_Builder.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => m_Builder.SetStateMachine(stateMachine);

        public void SetResult() => m_Builder.SetResult();

        public void SetException(Exception exception)
        {
            if (!(exception is OperationCanceledException))
            {
                UniTaskScheduler.PublishUnobservedTaskException(exception);
            }
            m_Builder.SetResult();
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => m_Builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => m_Builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }
}
