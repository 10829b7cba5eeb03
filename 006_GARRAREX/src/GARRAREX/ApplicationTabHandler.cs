using System;
using System.Collections.Generic;
using GARRAREX.UI.Panels;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The Tab key for panels with tabs: a press goes to the most recent registration whose panel
	/// is active. Any owner that disables tabbing (an input field being edited) holds presses off
	/// until it enables it again.
	/// </summary>
	public sealed class ApplicationTabHandler : IDependsOnServices, IOnServiceRegistered, IOnServiceUnregistered, IOnUpdateListener
	{
		private readonly List<KeyValuePair<Panel, Action>> m_Registrations = new List<KeyValuePair<Panel, Action>>();
		private readonly HashSet<object> m_Disablers = new HashSet<object>();
		private MonoBehaviourEventsService m_Events;

		public Type[] DependsOnServices => new[] { typeof(MonoBehaviourEventsService) };

		public void RegisterTabDelegate(Panel panel, Action onTab)
		{
			if (panel == null || onTab == null)
			{
				return;
			}
			m_Registrations.Add(new KeyValuePair<Panel, Action>(panel, onTab));
		}

		public void DeregisterTabDelegate(Panel panel, Action onTab)
		{
			m_Registrations.RemoveAll(r => r.Key == panel && r.Value == onTab || r.Key == null);
		}

		public void DisableTabbing(object owner)
		{
			m_Disablers.Add(owner);
		}

		public void EnableTabbing(object owner)
		{
			m_Disablers.Remove(owner);
		}

		void IOnUpdateListener.OnUpdate()
		{
			if (m_Disablers.Count > 0 || !Input.GetKeyDown(KeyCode.Tab))
			{
				return;
			}

			for (int i = m_Registrations.Count - 1; i >= 0; --i)
			{
				Panel lPanel = m_Registrations[i].Key;
				if (lPanel != null && lPanel.gameObject.activeInHierarchy)
				{
					m_Registrations[i].Value();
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
