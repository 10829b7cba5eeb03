using System;
using System.IO;
using UnityEngine;

namespace GARRAREX.Core
{
	/// <summary>
	/// Where the analysis recordings of this run go (the resource manager's request log): a folder
	/// of its own under the persistent data, named after the time the run started, made on first
	/// use.
	/// </summary>
	public static class ZenlaZa
	{
		private static string s_SessionDataPath;

		public static string SessionDataPath
		{
			get
			{
				if (s_SessionDataPath == null)
				{
					s_SessionDataPath = Path.Combine(Application.persistentDataPath, "sessions", DateTime.UtcNow.ToString("yyyyMMdd_HHmmss"));
					Directory.CreateDirectory(s_SessionDataPath);
				}
				return s_SessionDataPath;
			}
		}
	}
}
