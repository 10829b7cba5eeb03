using System;
using System.Collections;

namespace GARRAREX.Async
{
    /// <summary>
    /// The settled state of work that finishes later, whatever its result type; a coroutine can
    /// yield it to wait until it is done.
    /// </summary>
    public interface IFuture : IEnumerator
    {
        bool IsDone { get; }

        bool IsPending { get; }

        bool IsSuccess { get; }

        bool IsFailure { get; }

        bool IsCancelled { get; }

        float Progress { get; }

        Exception GetFailure();

        bool AttemptCancel();
    }
}
