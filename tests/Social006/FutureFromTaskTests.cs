using System;
using System.Threading.Tasks;
using GARRAREX.Async;
using Xunit;

namespace Tests.Social006
{
    /// <summary>
    /// LibChatManager settles its futures from the chat client's tasks (Future.SetFromTask): a
    /// failed call must reach the caller as the client's own exception, a cancelled one as a
    /// cancellation, and a thread as the resolved value.
    /// </summary>
    public class FutureFromTaskTests
    {
        [Fact]
        public void FaultedTaskRejectsWithItsOwnException()
        {
            var failure = new InvalidOperationException("no connection");
            var future = Future<string>.Create();

            future.SetFromTask(Task.FromException<string>(failure));

            Assert.True(future.IsFailure);
            Assert.Same(failure, future.GetFailure());
        }

        [Fact]
        public void CancelledAndCompletedTasksSettleTheFutureAlike()
        {
            var cancelled = Future.Create();
            cancelled.SetFromTask(Task.FromCanceled(new System.Threading.CancellationToken(true)));
            Assert.True(cancelled.IsCancelled);

            var typed = Future<string>.Create();
            typed.SetFromTask(Task.FromResult("thread-1"));
            Assert.True(typed.IsSuccess);
            Assert.Equal("thread-1", typed.Get());
        }
    }
}
