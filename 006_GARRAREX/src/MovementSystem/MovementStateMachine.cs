/*
 * Finite state machine over MovementState components on the same GameObject, each addressed by its
 * class name. CacheStates must run before any ChangeState or GetStateByName call. Switching runs
 * OnExit on the old state, records it as previous, then OnEnter on the new one, and Update ticks
 * the current state each frame unless the context is bypassed.
 */
using Cysharp.Text;
using GARRAREX;
using System.Collections.Generic;
using UnityEngine;
namespace MovementSystem
{
	public class MovementStateMachine<TContext> : MonoBehaviour where TContext : Movement
	{
		[SerializeField]
		private TContext m_context;
		private string m_currentStateName;
		private MovementState<TContext> m_currentState;
		private string m_previousStateName;
		private MovementState<TContext> m_previousState;
		private bool m_newStateDeferUpdate;
		//------------------------------------------------------------------
		//optimizations
		private Dictionary<string, MovementState<TContext>> m_stateDirectory;
		private bool m_stateCacheFilled = false;
		//------------------------------------------------------------------
		protected void CacheStates()
		{
			// Collects the MovementState<TContext> components on this GameObject only, not on its
			// children.
			var sts = gameObject.GetComponents<MovementState<TContext>>();
			DebugAssert.IsNotNull(sts, "GetComponents<MovementState<TContext>> failed to find any states");
			DebugAssert.Assert(sts.Length != 0, "Failed to GetComponents<MovementState<TContext>>");

			m_stateDirectory = new Dictionary<string, MovementState<TContext>>(sts.Length);
			DebugAssert.IsNotNull(m_stateDirectory, "failed to allocate m_stateDirectory");

			foreach (var st in sts)
			{
				// The runtime type name is the key, which is why callers can pass
				// nameof(SomeState); two components of one type would collide.
				string name = st.GetType().Name;
				DebugAssert.Assert(!m_stateDirectory.ContainsKey(name), ZString.Format("Duplicate State found: {0}", name));
				m_stateDirectory[name] = st;
			}
			m_stateCacheFilled = true;
		}

		//------------------------------------------------------------------
		public void ChangeState(string nextStateStr)
		{
			DebugAssert.Assert(m_stateCacheFilled, "ChangeState called before state Cache filled!");
			var next = GetStateByName(nextStateStr);
			ChangeState(next);
		}

		//------------------------------------------------------------------
		public void Restart()
		{
			m_currentState = null;
			// Clears the current state without calling its OnExit and leaves the previous state
			// untouched, so the next ChangeState enters even the same state again.
			m_currentStateName = "";
		}
		//------------------------------------------------------------------
		private void ChangeState(MovementState<TContext> nextState)
		{
			// exit old and enter new;
			DebugAssert.Assert(m_context != null, "m_context == null");
			DebugAssert.Assert(nextState != null, "m_next == null");
			// Re-requesting the active state does nothing: no OnExit, no OnEnter, no tick
			// deferral.
			if (m_currentState != nextState) //if state already matches - stay
			{
				// Previous is recorded only when leaving a real state, so after Restart it still
				// holds the state from before the restart.
				if (m_currentState != null)
				{
					m_currentState.OnExit(m_context);
					m_previousStateName = m_currentStateName;
					m_previousState = m_currentState;
				}
				m_currentState = nextState;
				m_currentStateName = m_currentState.GetType().Name;
				// A change made outside Update skips the new state's first tick; a change made
				// from inside Tick is cleared by Update straight after, so the new state ticks
				// next frame.
				m_newStateDeferUpdate = true;
				m_currentState.OnEnter(m_context);
			}
		}
		//------------------------------------------------------------------
		//------------------------------------------------------------------
		private void Update()
		{
			// For a non-null context the cast always succeeds, since TContext derives from
			// Movement.
			var context = m_context as Movement;
			if (!context.ContextBypassed())
			{
				if (m_currentState != null && !m_newStateDeferUpdate)
				{
					m_currentState.Tick(m_context, Time.deltaTime);
				}
				// While the context is bypassed, neither ticking nor clearing of the deferral flag
				// happens.
				m_newStateDeferUpdate = false;
			}
		}
		//------------------------------------------------------------------
		public string GetCurrentStateString()
		{
			return m_currentStateName;
		}
		//------------------------------------------------------------------
		public MovementState<TContext> GetCurrentState()
		{
			return m_currentState;
		}
		//------------------------------------------------------------------
		public string GetPreviousStateString()
		{
			return m_previousStateName;
		}
		//------------------------------------------------------------------
		public MovementState<TContext> GetPreviousState()
		{
			return m_previousState;
		}
		//------------------------------------------------------------------
		public MovementState<TContext> GetStateByName(string nameStateStr)
		{
			DebugAssert.Assert(m_stateCacheFilled, "GetStateByName called before state Cache filled!");
			DebugAssert.Assert(m_stateDirectory.ContainsKey(nameStateStr), ZString.Format("m_stateDirectory does not contain state: {0}", nameStateStr));
			// A missing name throws KeyNotFoundException here after the assert.
			return m_stateDirectory[nameStateStr];
		}
	}
}
