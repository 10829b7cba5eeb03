using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils;
using Xunit;
using PushState = GARRAREX.StateMachine.PushState;

namespace Tests.Start006
{
    /// <summary>
    /// The game's state stack (GameStateManager on 003's StateMachine): the push kinds, pops and
    /// sub-state machines the game's flows rely on.
    /// </summary>
    [Collection("Framework")]
    public class GameStateRulesTests
    {
        static readonly List<string> s_Calls = new List<string>();

        abstract class Recorded : GameState
        {
            protected override void OnEnter() => s_Calls.Add(Id + ".Enter");
            protected override void OnExit() => s_Calls.Add(Id + ".Exit");
            protected override void OnSuspend() => s_Calls.Add(Id + ".Suspend");
            protected override void OnResume() => s_Calls.Add(Id + ".Resume");
            protected override void OnPause() => s_Calls.Add(Id + ".Pause");
            protected override void OnReset() => s_Calls.Add(Id + ".Reset");
            protected override void ActiveUpdate() => s_Calls.Add(Id + ".Update");
        }

        sealed class A : Recorded { }
        sealed class B : Recorded { }
        sealed class C : Recorded { }

        /// <summary>Like State_BootupError: records whether the stack was mid-action when it entered.</summary>
        sealed class Probe : Recorded
        {
            public bool SawProcessing;
            protected override void OnEnter() { SawProcessing = ((GameStateManager)m_OwningManager).ProcessingActions; base.OnEnter(); }
        }

        sealed class Flow : GameStateWithStateMachine
        {
            protected override void OnEnter() { base.OnEnter(); m_StateMachine.Push<A>(); m_StateMachine.Push<B>(); }
            protected override void OnExit() { base.OnExit(); s_Calls.Add("Flow.Exit"); }
            public int SubCount => m_StateMachine.StateCount;
        }

        static T Run<T>(System.Func<GameStateManager, T> body)
        {
            var broadcaster = new Broadcaster();
            ServiceLocator.Instance.RegisterInstance(broadcaster);
            s_Calls.Clear();
            try
            {
                return body(new GameStateManager());
            }
            finally
            {
                ServiceLocator.Instance.UnregisterInstance<Broadcaster>();
            }
        }

        [Fact]
        public void OverlayPausesTheStateBelowAndReplaceDropsTheTopUnresumed()
        {
            Run(m =>
            {
                A a = m.Push<A>();
                // ABOVE (State_InitialiseGame's maintenance screen) pauses the state below: it is not
                // ticked while the overlay is up, and resumes when the overlay goes.
                m.Push<B>(null, PushState.ABOVE);
                Assert.Equal(State.InternalState.Paused, a.Internal);
                m.Update();
                m.PopExact<B>();
                Assert.Equal(State.InternalState.Active, a.Internal);

                // REPLACE (ShopItemPickerHandler) takes the top's place: the top exits without the
                // state under it ever resuming in between.
                m.Push<B>();
                m.Push<C>(null, PushState.REPLACE);
                Assert.Equal(new[] { "A", "C" }, Ids(m));
                Assert.Equal(new[]
                {
                    "A.Enter", "A.Pause", "B.Enter", "B.Update", "B.Exit", "A.Resume",
                    "A.Suspend", "B.Enter", "B.Exit", "C.Enter"
                }, s_Calls);
                Assert.Equal(PushState.Overlay, PushState.Additive);
                Assert.Equal(PushState.Replace, PushState.REPLACE);
                return 0;
            });
        }

        [Fact]
        public void PopsFindTheirStateAnywhereAndUniquePushesReuseIt()
        {
            Run(m =>
            {
                A a = m.Push<A>();
                m.Push<B>();
                m.Push<C>();

                // State_Bootup pushed again: the states above it go and it is reset in place.
                Assert.Same(a, m.Push<A>());
                Assert.Equal(new[] { "A" }, Ids(m));

                // UniqueKeepSubstates resets it without popping what is above it.
                m.Push<B>();
                m.Push<A>(null, PushState.UniqueKeepSubstates);
                Assert.Equal(new[] { "A", "B" }, Ids(m));

                // PopExact of a state under the top exits it alone; the top stays active.
                m.Push<C>();
                m.PopExact<B>();
                Assert.Equal(new[] { "A", "C" }, Ids(m));
                Assert.False(m.HasState<B>());
                Assert.True(m.HasState<C>());

                // PopUntil of a state that is not there pops nothing.
                m.PopUntil<B>();
                Assert.Equal(2, m.StateCount);
                m.PopUntil<A>();
                Assert.Equal(State.InternalState.Active, a.Internal);
                Assert.Same(a, m.GetCurrentState<A>());
                Assert.Null(m.GetCurrentState<C>());
                return 0;
            });
        }

        [Fact]
        public void TerminateAllEmptiesSubStacksAndTryPushRefusesADuplicate()
        {
            Run(m =>
            {
                Flow flow = m.Push<Flow>();
                Assert.Equal(2, flow.SubCount);
                Assert.True(m.TryPushState(new C(), null));
                Assert.False(m.TryPushState(new C(), null));
                var probe = new Probe();
                Assert.True(m.TryPushState(probe));
                Assert.True(probe.SawProcessing);
                Assert.False(m.ProcessingActions);

                s_Calls.Clear();
                m.TerminateAll();
                Assert.True(m.HasNoState());
                Assert.Equal(new[] { "Probe.Exit", "C.Exit", "B.Exit", "A.Exit", "Flow.Exit" }, s_Calls);
                return 0;
            });
        }

        static string[] Ids(StateMachine m)
        {
            var ids = new List<string>();
            foreach (State s in m.States)
            {
                ids.Add(s.Id);
            }
            return ids.ToArray();
        }
    }
}
