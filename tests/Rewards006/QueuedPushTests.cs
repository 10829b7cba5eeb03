/*
 * Drives StateMachine directly, with no client or server. A Broadcaster is registered in the
 * shared ServiceLocator before the machine exists and removed in finally so later Framework tests
 * start clean. Both states log into one static list, making the exact call order assertable.
 */
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils;
using Xunit;

namespace Tests.Rewards006
{
    /// <summary>
    /// The rule the level-up rests on: a state pushed with PushState.Queue (State_DailyTaskRewards queues State_Levelup
    /// from its reward panel's destroy) waits for the machine's next Update, so what asked for it finishes first; other
    /// pushes enter at once.
    /// </summary>
    [Collection("Framework")]
    public class QueuedPushTests
    {
        private sealed class Below : State
        {
            /// <summary>
            /// Static, so it outlives a test and must be cleared first.
            /// </summary>
            public static readonly List<string> Calls = new List<string>();

            protected override void OnEnter() => Calls.Add("Below.Enter");
            protected override void OnSuspend() => Calls.Add("Below.Suspend");
            protected override void OnExit() { }
        }

        private sealed class Queued : State
        {
            protected override void OnEnter() => Below.Calls.Add("Queued.Enter " + AttachedData);
            protected override void ActiveUpdate() => Below.Calls.Add("Queued.Update");
            protected override void OnExit() { }

            public object AttachedData { get; private set; }

            /// <summary>
            /// Logging this data in OnEnter proves it was attached before entry.
            /// </summary>
            public override void AttachData(object obj) => AttachedData = obj;
        }

        [Fact]
        public void AQueuedPushEntersAtTheNextUpdateWithItsData()
        {
            var broadcaster = new Broadcaster();
            ServiceLocator.Instance.RegisterInstance(broadcaster);
            Below.Calls.Clear();
            try
            {
                var machine = new StateMachine();
                machine.Push<Below>();
                // A queued push returns null: no state is entered yet.
                Assert.Null(machine.Push<Queued>(true, StateMachine.PushState.Queue));
                Assert.IsType<Below>(machine.GetCurrentState());
                Assert.Equal(new[] { "Below.Enter" }, Below.Calls);

                machine.Update();
                Assert.IsType<Queued>(machine.GetCurrentState());
                // Below is suspended before Queued enters, and Queued updates in the same Update
                // that entered it.
                Assert.Equal(new[] { "Below.Enter", "Below.Suspend", "Queued.Enter True", "Queued.Update" }, Below.Calls);
                machine.Terminate();
            }
            finally
            {
                ServiceLocator.Instance.UnregisterInstance<Broadcaster>();
            }
        }
    }
}
