/*
 * Turns a backend notification payload into a schedule or revoke action on the device's local
 * notifications. The constructor reads and checks the payload once, and any failed check leaves
 * the action at None. Process then acts on that stored state. It first cancels any notification
 * already under the same id. For SCHEDULE it creates the notification again through the local
 * notification service. It returns the id that was used.
 */
using Cysharp.Text;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GARRAREX.LocalNotification
{

	#region BackendNotificationData
	public class BackendNotificationData
	{
		public enum eAction
		{
			None,
			SCHEDULE,
			REVOKE
		}

		public BackendNotificationData(IDictionary<string, object> data)
		{
			if (data == null || data.Count == 0)
			{
				return;
			}
			string actionText;
			// The action must match a member name exactly, because TryParse is called without
			// ignoring case: "SCHEDULE" parses but "schedule" does not. A missing action entry
			// also leaves m_Action at its default, None.
			if (data.GetValidEntry<string>("action", out actionText, null) && !string.IsNullOrEmpty(actionText) && !Enum.TryParse<eAction>(actionText, out m_Action))
			{
				m_Action = eAction.None;
			}
			if (m_Action == eAction.None)
			{
				LogService.LogError("DeepL", ZString.Format("Error: BackendNotificationData issue with action:{0}", actionText));
				return;
			}
			data.GetValidEntry<int?>("id", out m_NotificationId, null);
			data.GetValidEntry<bool>("acknowledged", out m_Acknowledged, false);
			data.GetValidEntry<bool>("must_display", out m_MustDisplay, false);
			string scheduledAtText;
			// A schedule time is required for every action, REVOKE included. Without one, the
			// action is reset to None.
			if (data.GetValidEntry<string>("scheduled_at", out scheduledAtText, null))
			{
				try
				{
					// AdjustToUniversal converts the parsed time to UTC, so it compares correctly
					// with DateTime.UtcNow in Process and Schedule.
					m_ScheduledAt = DateTime.Parse(scheduledAtText, null, DateTimeStyles.AdjustToUniversal);
				}
				catch (Exception ex)
				{
					LogService.LogError("DeepL", ZString.Format("Error: BackendNotificationData issue unable to parse schedule time:{0} - Exception:{1}", scheduledAtText, ex.Message));
					m_Action = eAction.None;
					return;
				}
				// The nested "data" dictionary overwrites the data parameter. If it is missing or
				// empty, the message fields stay null and Schedule does nothing.
				if (data.GetValidEntry<IDictionary<string, object>>("data", out data, null) && data != null && data.Count > 0)
				{
					data.GetValidEntry<string>("message_type", out m_MessageType, null);
					data.GetValidEntry<string>("message", out m_Message, null);
					data.GetValidEntry<string>("deep_link", out m_DeepLink, null);
					return;
				}
			}
			else
			{
				m_Action = eAction.None;
				LogService.LogError("DeepL", "Error: BackendNotificationData issue no schedule time");
			}
		}

		/// <summary>
		/// Returns null for an invalid payload; otherwise returns the notification id, which
		/// Schedule may have just assigned. A SCHEDULE whose time has passed is shown only when
		/// must_display is set.
		/// </summary>
		public int? Process()
		{
			if (m_Action == eAction.None)
			{
				return null;
			}
			Cancel();
			if (m_Action == eAction.REVOKE)
			{
				return m_NotificationId;
			}
			if (DateTime.UtcNow > m_ScheduledAt)
			{
				if (m_MustDisplay)
				{
					Schedule();
				}
			}
			else
			{
				Schedule();
			}
			return m_NotificationId;
		}

		private void Cancel()
		{
			if (m_NotificationId.HasValue)
			{
				LogService.Log("DeepL", ZString.Format("Cancel Notification:{0}", m_NotificationId.Value), null, null);
				Services.LocalNotification.CancelNotification(m_NotificationId.Value);
			}
		}

		private void Schedule()
		{
			if (!string.IsNullOrEmpty(m_Message))
			{
				// The delay runs from now to the UTC schedule time. A past time, reached only when
				// must_display is set, falls back to 20 seconds. For example, 90.7 seconds ahead
				// becomes 90 after the int cast.
				double delaySeconds = (m_ScheduledAt - DateTime.UtcNow).TotalSeconds;
				if (delaySeconds < 0.0)
				{
					delaySeconds = 20.0;
				}
				LogService.Log("DeepL", ZString.Format("Schedule Notification:\nMessage:{0}\nAt:{1}\nDeepLink:{2}", m_Message, m_ScheduledAt, m_DeepLink), null, null);
				var newNotificationData = Services.LocalNotification.CreateNotification(LocalisationKeys.Avakinlife.Localise(), m_Message, (int)delaySeconds, m_DeepLink);
				// A backend-supplied id is put on the new notification, so a later revoke cancels
				// the same one. Without one, the id returned by the service is kept.
				if (m_NotificationId.HasValue)
				{
					newNotificationData.Id = m_NotificationId.Value;
				}
				int scheduledId = Services.LocalNotification.ScheduleNotification(newNotificationData);
				if (!m_NotificationId.HasValue)
				{
					m_NotificationId = scheduledId;
				}
			}
		}

		private int? m_NotificationId;
		private readonly string m_Message;
		private readonly string m_MessageType;
		private readonly string m_DeepLink;
		private readonly eAction m_Action;
		private readonly bool m_Acknowledged;
		private readonly bool m_MustDisplay;
		private readonly DateTime m_ScheduledAt;
	}
	#endregion
}
