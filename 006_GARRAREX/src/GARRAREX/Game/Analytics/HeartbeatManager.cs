using GARRAREX.Metrics;
using UnityEngine;

namespace GARRAREX.Game.Analytics
{
	/// <summary>
	/// Sends the client heartbeat metric (where the logged-in user is: a room visit or a frontend
	/// menu) once a minute while the app runs.
	/// </summary>
	[ServiceImplementation]
	public class HeartbeatManager : IOnServiceRegistered, IOnServiceUnregistered, IOnUpdateListener
	{
		private const float k_IntervalSeconds = 60.0f;

		private MonoBehaviourEventsService m_Events;
		private float m_NextHeartbeat;

		void IOnUpdateListener.OnUpdate()
		{
			if (Time.realtimeSinceStartup < m_NextHeartbeat)
			{
				return;
			}
			m_NextHeartbeat = Time.realtimeSinceStartup + k_IntervalSeconds;

			if (!Services.Ref.User.Exists || !Services.User.LoggedIn)
			{
				return;
			}

			var (created, metric) = ClientHeartbeatUtils.CreateClientHeartbeatMetric();
			if (created)
			{
				metric.Send();
			}
		}

		void IOnServiceRegistered.OnRegisteredOnServiceLocator(ServiceLocator serviceLocator)
		{
			m_NextHeartbeat = Time.realtimeSinceStartup + k_IntervalSeconds;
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
