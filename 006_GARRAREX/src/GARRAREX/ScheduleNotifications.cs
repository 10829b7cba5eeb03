using UnityEngine;
using GARRAREX.LocalNotification;

namespace GARRAREX
{
	/// <summary>
	/// The scene's scheduler of the new user notification: once the main scene has loaded for a
	/// player in his first sessions, a local notification asks him back after a delay. Instance is
	/// null when the scene has none.
	/// </summary>
	public class ScheduleNotifications : MonoBehaviour
	{
		public static ScheduleNotifications Instance { get; private set; }

		[SerializeField] private string m_TitleKey = "Avakinlife";
		[SerializeField] private string m_TextKey = "NUXNotification";
		[SerializeField] private int m_DelaySeconds = 24 * 60 * 60;
		/// <summary>Sessions up to this count are a new user's.</summary>
		[SerializeField] private int m_NewUserSessions = 1;

		private const string k_NUXNotificationTag = "LocalNotifications_NUX";

		private void Awake()
		{
			Instance = this;
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>
		/// For a new user with notifications allowed, replaces any notification scheduled before
		/// by one that arrives after the delay.
		/// </summary>
		public void SetupNUXNotification()
		{
			if (!Services.Ref.LocalNotification.Exists || Services.User == null)
			{
				return;
			}

			ILocalNotification notifications = Services.LocalNotification;
			if (Services.User.SessionCountEntry > m_NewUserSessions || !notifications.HasPermission())
			{
				return;
			}

			notifications.CancelNotification(k_NUXNotificationTag);

			LocalNotificationData data = notifications.CreateNotification(Brivator.Localisation.GetText(m_TitleKey), Brivator.Localisation.GetText(m_TextKey), m_DelaySeconds, null);
			data.PersistancyTag = k_NUXNotificationTag;
			notifications.ScheduleNotification(data);
		}
	}
}
