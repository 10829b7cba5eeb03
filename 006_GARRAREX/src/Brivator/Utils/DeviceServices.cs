using System;
using GARRAREX;
using UnityEngine;

namespace Brivator.Utils
{
	/// <summary>What the device tells about other apps installed on it (Android only).</summary>
	public static class DeviceServices
	{
		/// <summary>
		/// The installed version name of the Android package (e.g. the system WebView); empty when
		/// it is not installed or the platform is not Android.
		/// </summary>
		public static string GETAppVersion(string packageName)
		{
			if (Application.platform != RuntimePlatform.Android || string.IsNullOrEmpty(packageName))
			{
				return string.Empty;
			}
			try
			{
				using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
				using (AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager"))
				using (AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0))
				{
					return packageInfo?.Get<string>("versionName") ?? string.Empty;
				}
			}
			catch (Exception exception)
			{
				LogService.LogWarning("GETAppVersion " + packageName + ": " + exception.Message);
				return string.Empty;
			}
		}
	}
}
