using Cysharp.Text;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace GARRAREX.Game.Analytics
{
	/// <summary>
	/// Counts the play time of users whose tracking was enabled on this device (at registration),
	/// saves it every few seconds and when the app pauses or quits, and reports it to the
	/// PlayTimeTriggers. Users never enabled here are not counted.
	/// </summary>
	[ServiceImplementation]
	public class PlayTimeAutosaver : MonoBehaviour
	{
		private const float k_SaveIntervalSeconds = 10.0f;
		private const string k_TrackingKey = "PlayTime.Tracking.{0}";
		private const string k_PlayTimeKey = "PlayTime.Seconds.{0}";

		private bool m_Running;
		private long m_UserId;
		private float m_PlayTime;
		private float m_NextSave;

		/// <summary>Turns tracking on for the logged-in user, from zero play time.</summary>
		public UniTask EnableTrackingForThisUser()
		{
			long userId = Services.User.UserID;
			PlayerPrefs.SetInt(ZString.Format(k_TrackingKey, userId), 1);
			PlayerPrefs.SetFloat(ZString.Format(k_PlayTimeKey, userId), 0.0f);
			PlayerPrefs.Save();
			return UniTask.CompletedTask;
		}

		/// <summary>Starts counting from the saved play time when tracking is on for the logged-in user.</summary>
		public UniTask Run()
		{
			Save();
			m_UserId = Services.User.UserID;
			m_Running = PlayerPrefs.GetInt(ZString.Format(k_TrackingKey, m_UserId), 0) == 1;
			m_PlayTime = m_Running ? PlayerPrefs.GetFloat(ZString.Format(k_PlayTimeKey, m_UserId), 0.0f) : 0.0f;
			m_NextSave = m_PlayTime + k_SaveIntervalSeconds;
			return UniTask.CompletedTask;
		}

		private void Update()
		{
			if (!m_Running)
			{
				return;
			}

			m_PlayTime += Time.unscaledDeltaTime;
			if (m_PlayTime >= m_NextSave)
			{
				Save();
				m_NextSave = m_PlayTime + k_SaveIntervalSeconds;
			}

			if (Services.Ref.PlayTimeTriggers.Exists)
			{
				Services.PlayTimeTriggers.OnPlayTime(m_PlayTime);
			}
		}

		private void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				Save();
			}
		}

		private void OnApplicationQuit()
		{
			Save();
		}

		private void Save()
		{
			if (m_Running)
			{
				PlayerPrefs.SetFloat(ZString.Format(k_PlayTimeKey, m_UserId), m_PlayTime);
				PlayerPrefs.Save();
			}
		}
	}
}
