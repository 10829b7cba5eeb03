using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>A direction pressed on the keyboard or a controller to move through a panel's list.</summary>
	public enum UINavigationAction
	{
		Up,
		Down,
		Left,
		Right
	}

	/// <summary>
	/// Arrow keys for the shop and store panels: a panel registers its handler while its state is
	/// open, and a press goes to the most recently registered panel that is active. The panels
	/// scroll their lists by the velocities here.
	/// </summary>
	[ServiceImplementation]
	public class UINavigationHandler : IOnServiceRegistered, IOnServiceUnregistered, IOnUpdateListener
	{
		private const float k_ScrollSpeed = 2000.0f;

		public static readonly Vector2 VelocityUp = new Vector2(0.0f, -k_ScrollSpeed);
		public static readonly Vector2 VelocityDown = new Vector2(0.0f, k_ScrollSpeed);
		public static readonly Vector2 VelocityLeft = new Vector2(k_ScrollSpeed, 0.0f);
		public static readonly Vector2 VelocityRight = new Vector2(-k_ScrollSpeed, 0.0f);

		private readonly List<KeyValuePair<Component, Action<UINavigationAction>>> m_Registrations = new List<KeyValuePair<Component, Action<UINavigationAction>>>();
		private MonoBehaviourEventsService m_Events;

		public void RegisterDelegate(Component owner, Action<UINavigationAction> handler)
		{
			if (owner == null || handler == null)
			{
				return;
			}
			DeregisterDelegate(owner, handler);
			m_Registrations.Add(new KeyValuePair<Component, Action<UINavigationAction>>(owner, handler));
		}

		public void DeregisterDelegate(Component owner, Action<UINavigationAction> handler)
		{
			m_Registrations.RemoveAll(r => r.Key == null || (r.Key == owner && r.Value == handler));
		}

		void IOnUpdateListener.OnUpdate()
		{
			if (Input.GetKeyDown(KeyCode.UpArrow))
			{
				Dispatch(UINavigationAction.Up);
			}
			else if (Input.GetKeyDown(KeyCode.DownArrow))
			{
				Dispatch(UINavigationAction.Down);
			}
			else if (Input.GetKeyDown(KeyCode.LeftArrow))
			{
				Dispatch(UINavigationAction.Left);
			}
			else if (Input.GetKeyDown(KeyCode.RightArrow))
			{
				Dispatch(UINavigationAction.Right);
			}
		}

		private void Dispatch(UINavigationAction action)
		{
			for (int i = m_Registrations.Count - 1; i >= 0; i--)
			{
				Component owner = m_Registrations[i].Key;
				if (owner != null && owner.gameObject.activeInHierarchy)
				{
					m_Registrations[i].Value(action);
					return;
				}
			}
		}

		void IOnServiceRegistered.OnRegisteredOnServiceLocator(ServiceLocator serviceLocator)
		{
			m_Events = serviceLocator.GetInstance<MonoBehaviourEventsService>();
			m_Events?.SubscribeToUpdateLoop(this);
		}

		void IOnServiceUnregistered.OnUnregisteredFromServiceLocator(ServiceLocator serviceLocator)
		{
			if (m_Events != null)
			{
				m_Events.UnsubscribeFromUpdateLoop(this);
				m_Events = null;
			}
		}
	}
}
