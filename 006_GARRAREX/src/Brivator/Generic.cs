using System;
using System.Collections.Generic;
using System.Globalization;
using GARRAREX;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// Helpers without a better home: checks that a panel's serialised references are set, app
	/// version comparison, and the text forms of time spans, vectors and colours.
	/// </summary>
	public static class Generic
	{
		/// <summary>
		/// Set from the debug menu: every version check reports the app out of date.
		/// </summary>
		public static bool ForceAppVersionOutOfData = false;

		/// <summary>
		/// Logs the message when any object is missing (null, or a destroyed engine object).
		/// True when every object is present.
		/// </summary>
		public static bool VerifyObjects(string message, params object[] objects)
		{
			if (objects == null)
			{
				LogService.LogError(message);
				return false;
			}

			foreach (object obj in objects)
			{
				if (IsMissing(obj))
				{
					LogService.LogError(message);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// As VerifyObjects, for a serialised array: a null or empty array counts as missing.
		/// </summary>
		public static bool VerifyObjectsArray<T>(string message, T[] objects)
		{
			if (objects == null || objects.Length == 0)
			{
				LogService.LogError(message);
				return false;
			}

			foreach (T obj in objects)
			{
				if (IsMissing(obj))
				{
					LogService.LogError(message);
					return false;
				}
			}

			return true;
		}

		private static bool IsMissing(object obj)
		{
			if (obj is UnityEngine.Object unityObject)
			{
				return unityObject == null;
			}

			return obj == null;
		}

		/// <summary>
		/// The first three parts of a version as numbers, e.g. "2.023.00.107856" gives "2.23.0". A
		/// version that does not start with three numbers is given back as it is.
		/// </summary>
		public static string TryGetSimpleAppVersion(string version)
		{
			int[] parts = ParseVersion(version);
			if (parts == null)
			{
				return version;
			}

			return parts[0] + "." + parts[1] + "." + parts[2];
		}

		/// <summary>
		/// True when the latest version is newer than the current one, comparing the first three
		/// parts as numbers. An unreadable version counts as up to date.
		/// </summary>
		public static bool IsAppVersionOutOfDate(string currentVersion, string latestVersion)
		{
			if (ForceAppVersionOutOfData)
			{
				return true;
			}

			int[] current = ParseVersion(currentVersion);
			int[] latest = ParseVersion(latestVersion);
			if (current == null || latest == null)
			{
				return false;
			}

			for (int i = 0; i < 3; i++)
			{
				if (latest[i] != current[i])
				{
					return latest[i] > current[i];
				}
			}

			return false;
		}

		private static int[] ParseVersion(string version)
		{
			if (string.IsNullOrEmpty(version))
			{
				return null;
			}

			string[] split = version.Trim().Split('.');
			if (split.Length < 3)
			{
				return null;
			}

			int[] parts = new int[3];
			for (int i = 0; i < 3; i++)
			{
				if (!int.TryParse(split[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out parts[i]))
				{
					return null;
				}
			}

			return parts;
		}

		/// <summary>
		/// Seconds left as "1d 02:03:04", or "02:03:04" under a day; a negative count gives
		/// "00:00:00".
		/// </summary>
		public static string GetTimeRemainingText(long seconds)
		{
			TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, seconds));
			string time = string.Format(CultureInfo.InvariantCulture, "{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
			return span.Days > 0 ? span.Days.ToString(CultureInfo.InvariantCulture) + "d " + time : time;
		}

		/// <summary>
		/// "x,y,z,w" with invariant numbers, as the server reads item details.
		/// </summary>
		public static string Vector4String(Vector4 vector)
		{
			return string.Join(",", new List<string>
			{
				vector.x.ToString(CultureInfo.InvariantCulture),
				vector.y.ToString(CultureInfo.InvariantCulture),
				vector.z.ToString(CultureInfo.InvariantCulture),
				vector.w.ToString(CultureInfo.InvariantCulture),
			});
		}

		/// <summary>
		/// "r,g,b,a" as bytes, as the server reads item colours.
		/// </summary>
		public static string Color32String(Color32 colour)
		{
			return colour.r + "," + colour.g + "," + colour.b + "," + colour.a;
		}
	}
}
