using System;
using System.Collections.Generic;
using Cysharp.Text;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Facts about this run (API environment, resource manager version, caching, ...) gathered for
	/// debug reports; each is logged as it is added. Scene object of the systems bootstrap.
	/// </summary>
	public class DebugInformation : MonoBehaviour
	{
		private readonly Dictionary<string, object> m_ApplicationInformation = new Dictionary<string, object>();

		public IReadOnlyDictionary<string, object> ApplicationInformation => m_ApplicationInformation;

		/// <summary>
		/// Sets key to value, replacing an earlier value.
		/// </summary>
		public void AddApplicationInformation(string key, object value)
		{
			m_ApplicationInformation[key] = value;
			LogService.Log("DebugInformation", ZString.Format("{0} = {1}", key, value));
		}

		/// <summary>
		/// Logs the managed memory in use, tagged with where it was taken.
		/// </summary>
		public static void LogPlayerMemInfo(string tag)
		{
			LogService.Log("DebugInformation", ZString.Format("{0}: managed memory {1:N0} bytes", tag, GC.GetTotalMemory(false)));
		}
	}
}
