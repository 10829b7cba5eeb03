using System.Collections.Generic;
using Cysharp.Text;
using UnityEngine;

namespace GARRAREX.DebugTools
{
	/// <summary>
	/// The metric overlay: created by the bootstrap when metric_visual.enabled is set, it keeps the
	/// last metrics sent to each platform and the pre-session id, and shows them once asked to.
	/// Metrics sent while no overlay exists are not kept.
	/// </summary>
	public class MetricDebug : MonoBehaviour
	{
		private const int k_MaxEntries = 50;

		private static MetricDebug s_Instance;
		private static bool s_ForceShow;

		[SerializeField] private bool m_Visible;

		private readonly List<string> m_Entries = new List<string>();

		public static bool HasInstance => s_Instance != null;

		/// <summary>Shows the overlay now, or as soon as it is created.</summary>
		public static void ForceShow()
		{
			s_ForceShow = true;
			if (s_Instance != null)
			{
				s_Instance.m_Visible = true;
			}
		}

		public static void SetPreId(long preId)
		{
			if (s_Instance != null)
			{
				s_Instance.Add(ZString.Format("PreId {0}", preId));
			}
		}

		public static void AddFirebaseMetric(string name, Dictionary<string, string> metaData)
		{
			s_Instance?.Add("Firebase", name, metaData);
		}

		public static void AddAppsFlyerMetric(string name, Dictionary<string, string> metaData)
		{
			s_Instance?.Add("AppsFlyer", name, metaData);
		}

		private void Awake()
		{
			if (s_Instance != null && s_Instance != this)
			{
				Destroy(gameObject);
				return;
			}
			s_Instance = this;
			m_Visible |= s_ForceShow;
			DontDestroyOnLoad(gameObject);
		}

		private void OnDestroy()
		{
			if (s_Instance == this)
			{
				s_Instance = null;
			}
		}

		private void Add(string platform, string name, Dictionary<string, string> metaData)
		{
			using (var sb = ZString.CreateStringBuilder())
			{
				sb.Append(platform);
				sb.Append(": ");
				sb.Append(name);
				if (metaData != null)
				{
					foreach (KeyValuePair<string, string> pair in metaData)
					{
						sb.Append(' ');
						sb.Append(pair.Key);
						sb.Append('=');
						sb.Append(pair.Value);
					}
				}
				Add(sb.ToString());
			}
		}

		private void Add(string entry)
		{
			m_Entries.Add(entry);
			if (m_Entries.Count > k_MaxEntries)
			{
				m_Entries.RemoveAt(0);
			}
			if (m_Visible)
			{
				LogService.Log("MetricDebug", entry);
			}
		}
	}
}
