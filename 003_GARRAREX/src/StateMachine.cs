using System;
using System.Collections.Generic;
using System.Text;

namespace GARRAREX
{
    /// <summary>
    /// A stack of states. The top state is active; pushing suspends it (or pauses it under an
    /// overlay), popping exits it and resumes the one below.
    /// </summary>
    public class StateMachine
    {
        public enum PushState
        {
            DEFAULT,
            AlwaysPush,
            Replace,
            UniqueKeepSubstates,
            Overlay,
            Exclusive,
            Forward,
            ForwardThenReplace,
            Join,
            Linear,
            Queue,
            CLOSE,
            POP,
            RELATIVE,
            // The same meanings under the names the game also writes.
            Add = DEFAULT,
            Child = DEFAULT,
            Additive = Overlay,
            ABOVE = Overlay,
            REPLACE = Replace,
            POP_CURRENT = POP,
            POP_ALL = POP,
            CLOSE_OVERLAY = CLOSE
        }

        protected readonly List<State> m_Stack = new List<State>();
        /// <summary>The pushes asked for with Queue, made at the machine's next Update.</summary>
        readonly List<Action> m_Queued = new List<Action>();
        int m_ProcessingDepth;

        public int Count => m_Stack.Count;

        public int StateCount => m_Stack.Count;

        /// <summary>
        /// The stack, bottom first.
        /// </summary>
        public IReadOnlyList<State> States => m_Stack;

        /// <summary>
        /// True while a push, pop or terminate runs, including the states' own enter, exit,
        /// suspend and resume work inside it.
        /// </summary>
        public bool ProcessingActions => m_ProcessingDepth > 0;

        /// <summary>
        /// Pushes a new T. A unique T already on the stack is not created again: the states above it
        /// are popped (kept with UniqueKeepSubstates) and it is reset with the new data instead.
        /// Replace pops the top first; Overlay pauses the top instead of suspending it; Queue pushes at the next Update.
        /// </summary>
        public T Push<T>(object lData = null, PushState lPushState = PushState.DEFAULT) where T : State, new()
        {
            // Queue waits for the machine's next Update (what asked for it finishes first); nothing is pushed yet.
            if (lPushState == PushState.Queue)
            {
                m_Queued.Add(() => Push<T>(lData));
                return null;
            }

            if (lPushState != PushState.AlwaysPush)
            {
                T lExisting = GetState<T>();
                if (lExisting != null && lExisting.IsUnique)
                {
                    if (lPushState != PushState.UniqueKeepSubstates)
                    {
                        PopUntil<T>();
                    }
                    lExisting.AttachData(lData);
                    lExisting.Reset();
                    return lExisting;
                }
            }

            if (lPushState == PushState.Replace && m_Stack.Count > 0)
            {
                Pop(null, false);
            }

            return (T)PushMade(new T(), lData, lPushState);
        }

        /// <summary>
        /// Pushes a state made elsewhere (reached as Push, through StateMachineExtensions).
        /// </summary>
        internal State PushMade(State lState, object lData, PushState lPushState)
        {
            ++m_ProcessingDepth;
            try { return PushInternal(lState, lData, lPushState); }
            finally { --m_ProcessingDepth; }
        }

        private State PushInternal(State lState, object lData, PushState lPushState)
        {
            State lTop = GetCurrentState<State>();
            if (lTop != null && lTop.Internal == State.InternalState.Active)
            {
                if (lPushState == PushState.Overlay)
                {
                    lTop.Pause();
                }
                else
                {
                    lTop.Suspend();
                }
            }

            lState.SetOwningMachine(this);
            lState.AttachData(lData);
            m_Stack.Add(lState);
            lState.Enter();
            return lState;
        }

        /// <summary>
        /// Exits the top state; the new top resumes unless lResume is false. States have no exit
        /// transition here, so every pop is at once and can't be refused: immediate, immediately
        /// and forceCancel (the callers' ways to ask for that) change nothing. pushedData is another
        /// name callers give lData.
        /// </summary>
        public void Pop(object lData = null, bool lResume = true, bool immediate = false, bool forceCancel = false, bool immediately = false, object pushedData = null)
        {
            ++m_ProcessingDepth;
            try { PopInternal(lData ?? pushedData, lResume); }
            finally { --m_ProcessingDepth; }
        }

        private void PopInternal(object lData, bool lResume)
        {
            if (m_Stack.Count == 0)
            {
                return;
            }

            State lTop = m_Stack[m_Stack.Count - 1];
            m_Stack.RemoveAt(m_Stack.Count - 1);
            lTop.Exit();

            State lNewTop = GetCurrentState<State>();
            if (lNewTop != null)
            {
                if (lData != null)
                {
                    lNewTop.AttachData(lData);
                }
                if (lResume && lNewTop.Internal != State.InternalState.Active)
                {
                    lNewTop.Resume();
                }
            }
        }

        /// <summary>
        /// Exits the top-most T wherever it is; the state below resumes, with lData, if T was on top.
        /// </summary>
        public void PopExact<T>(object lData = null) where T : State
        {
            ++m_ProcessingDepth;
            try { PopExactInternal<T>(lData); }
            finally { --m_ProcessingDepth; }
        }

        private void PopExactInternal<T>(object lData) where T : State
        {
            for (int i = m_Stack.Count - 1; i >= 0; --i)
            {
                if (m_Stack[i] is T)
                {
                    if (i == m_Stack.Count - 1)
                    {
                        Pop(lData);
                    }
                    else
                    {
                        State lState = m_Stack[i];
                        m_Stack.RemoveAt(i);
                        lState.Exit();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Pops every state above the top-most T, which then resumes. Without a T nothing is popped.
        /// </summary>
        public void PopUntil<T>() where T : State
        {
            ++m_ProcessingDepth;
            try { PopUntilInternal<T>(); }
            finally { --m_ProcessingDepth; }
        }

        private void PopUntilInternal<T>() where T : State
        {
            if (GetState<T>() == null)
            {
                return;
            }

            while (m_Stack.Count > 0 && !(m_Stack[m_Stack.Count - 1] is T))
            {
                Pop(null, false);
            }

            State lTop = GetCurrentState<State>();
            if (lTop != null && lTop.Internal != State.InternalState.Active)
            {
                lTop.Resume();
            }
        }

        /// <summary>
        /// Exits every state, top first.
        /// </summary>
        public void Terminate()
        {
            ++m_ProcessingDepth;
            try { TerminateInternal(); }
            finally { --m_ProcessingDepth; }
        }

        private void TerminateInternal()
        {
            while (m_Stack.Count > 0)
            {
                Pop(null, false);
            }
        }

        /// <summary>
        /// The top-most T on the stack, or null.
        /// </summary>
        public T GetState<T>() where T : State
        {
            for (int i = m_Stack.Count - 1; i >= 0; --i)
            {
                if (m_Stack[i] is T lState)
                {
                    return lState;
                }
            }
            return null;
        }

        /// <summary>
        /// The top state, or null when the stack is empty.
        /// </summary>
        public State GetCurrentState()
        {
            return GetCurrentState<State>();
        }

        /// <summary>
        /// The top state if it is a T, else null.
        /// </summary>
        public T GetCurrentState<T>() where T : State
        {
            return m_Stack.Count == 0 ? null : m_Stack[m_Stack.Count - 1] as T;
        }

        /// <summary>
        /// Ticks every state, bottom first; each state decides by its own status what runs.
        /// </summary>
        public void Update()
        {
            Action[] lQueued = m_Queued.ToArray();
            m_Queued.Clear();
            foreach (Action lPush in lQueued)
            {
                lPush();
            }

            foreach (State lState in m_Stack.ToArray())
            {
                lState.Update();
            }
        }

        public void ProcessEndOfFrame()
        {
            foreach (State lState in m_Stack.ToArray())
            {
                lState.ProcessEndOfFrame();
            }
        }

        public string Dump()
        {
            var lOutput = new StringBuilder();
            OutputStateStack(lOutput);
            return lOutput.ToString();
        }

        internal void OutputStateStack(StringBuilder lOutput)
        {
            for (int i = 0; i < m_Stack.Count; ++i)
            {
                if (i > 0)
                {
                    lOutput.Append(" > ");
                }
                m_Stack[i].OutputStateStack(lOutput);
            }
        }
    }

    /// <summary>
    /// A state with its own stack of sub-states, made on enter and emptied on exit.
    /// </summary>
    public abstract class StateWithStateMachine : State
    {
        protected StateMachine m_StateMachine;

        public T GetCurrentState<T>() where T : State
        {
            return m_StateMachine?.GetCurrentState<T>();
        }

        protected override void OnEnter()
        {
            if (m_StateMachine == null)
            {
                m_StateMachine = new StateMachine();
            }
        }

        protected override void OnExit()
        {
            m_StateMachine?.Terminate();
        }

        protected override void ActiveUpdate()
        {
            m_StateMachine?.Update();
        }

        protected override void SuspendedUpdate()
        {
            m_StateMachine?.Update();
        }

        internal override void OutputStateStack(StringBuilder lOutput)
        {
            base.OutputStateStack(lOutput);
            if (m_StateMachine != null && m_StateMachine.Count > 0)
            {
                lOutput.Append(" [");
                m_StateMachine.OutputStateStack(lOutput);
                lOutput.Append("]");
            }
        }
    }

    /// <summary>
    /// A state made elsewhere is pushed through this extension, so that the machine's one public Push is the generic
    /// one: the game finds it by name (the NetActor panels' queued game states, GetMethod("Push")).
    /// </summary>
    public static class StateMachineExtensions
    {
        public static State Push(this StateMachine lMachine, State lState, object lData = null, StateMachine.PushState lPushState = StateMachine.PushState.DEFAULT)
        {
            return lMachine.PushMade(lState, lData, lPushState);
        }
    }
}
