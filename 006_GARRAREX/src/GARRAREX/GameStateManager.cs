using System;

namespace GARRAREX
{
	/// <summary>
	/// The game's own stack of states (Services.GameStateManager). The top state is the screen the
	/// player is on; with no state at all the player is in a scene. It ticks its states from the
	/// MonoBehaviourEvents update loop once that service is there.
	/// </summary>
	public sealed class GameStateManager : StateMachine, IDependsOnServices, IOnServiceRegistered, IOnServiceUnregistered, IOnUpdateListener, IOnLateUpdateListener
	{
		private bool m_Subscribed;

		public Type[] DependsOnServices => new[] { typeof(MonoBehaviourEventsService) };

		/// <summary>
		/// True when a T is anywhere on the stack.
		/// </summary>
		public bool HasState<T>() where T : State
		{
			return GetState<T>() != null;
		}

		/// <summary>
		/// True when the stack is empty, which the game reads as being in a scene.
		/// </summary>
		public bool HasNoState()
		{
			return StateCount == 0;
		}

		/// <summary>
		/// Pushes a state made elsewhere unless a unique state of its type is already on the stack.
		/// </summary>
		public bool TryPushState(State lState, object lData = null, PushState lPushState = PushState.DEFAULT)
		{
			if (lState == null)
			{
				return false;
			}

			if (lState.IsUnique)
			{
				foreach (State lExisting in States)
				{
					if (lExisting.GetType() == lState.GetType())
					{
						return false;
					}
				}
			}

			this.Push(lState, lData, lPushState);
			return true;
		}

		/// <summary>
		/// Exits every state, top first; a state with its own stack empties it as it exits.
		/// </summary>
		public void TerminateAll()
		{
			Terminate();
		}

		void IOnServiceRegistered.OnRegisteredOnServiceLocator(ServiceLocator serviceLocator)
		{
			MonoBehaviourEventsService lEvents = serviceLocator.GetInstance<MonoBehaviourEventsService>();
			if (lEvents != null && !m_Subscribed)
			{
				lEvents.SubscribeToUpdateLoop(this);
				lEvents.SubscribeToLateUpdateLoop(this);
				m_Subscribed = true;
			}
		}

		void IOnServiceUnregistered.OnUnregisteredFromServiceLocator(ServiceLocator serviceLocator)
		{
			MonoBehaviourEventsService lEvents = serviceLocator.GetInstance<MonoBehaviourEventsService>();
			if (lEvents != null && m_Subscribed)
			{
				lEvents.UnsubscribeFromUpdateLoop(this);
				lEvents.UnsubscribeFromLateUpdateLoop(this);
			}
			m_Subscribed = false;
		}

		void IOnUpdateListener.OnUpdate()
		{
			Update();
		}

		void IOnLateUpdateListener.OnLateUpdate()
		{
			ProcessEndOfFrame();
		}
	}
}
