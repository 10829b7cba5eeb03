/*
 * Maps Unity's runtime platform and BuildData's flags to the platform, OS and OS family reported
 * for the device. GetPlatform splits Android builds by the Amazon and GPG flags, and desktop
 * players by the Steam flag. GetOS checks the two mobile players first and otherwise asks the
 * system's OS family. GetOSClass groups GetOS's answer.
 */
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// The device the game runs on, as the servers and metrics are told it: the platform (the
	/// store build family), the operating system and its family, and the OS version text.
	/// </summary>
	public static class HostPlatform
	{
		public enum ePlatform
		{
			Unknown,
			iOS,
			Android,
			Amazon,
			GooglePlayGames,
			Steam,
			Web,
			Editor,
		}

		public enum eOS
		{
			Unknown,
			iOS,
			Android,
			Windows,
			MacOS,
			Linux,
		}

		public enum eOSClass
		{
			Unknown,
			Mobile,
			Desktop,
		}

		public static ePlatform GetPlatform()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return ePlatform.iOS;
				case RuntimePlatform.Android:
					// Amazon is checked before GPG, so it wins when both flags are set; with
					// neither flag the answer is plain Android.
					return BuildData.Amazon ? ePlatform.Amazon : BuildData.GPG ? ePlatform.GooglePlayGames : ePlatform.Android;
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.LinuxPlayer:
					// A desktop player built without the Steam flag is reported as Web.
					return BuildData.Steam ? ePlatform.Steam : ePlatform.Web;
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.LinuxEditor:
					return ePlatform.Editor;
				default:
					return ePlatform.Unknown;
			}
		}

		public static eOS GetOS()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return eOS.iOS;
				case RuntimePlatform.Android:
					return eOS.Android;
			}
			// Editor runs reach this switch too, so on a Windows editor this gives Windows, not
			// Unknown.
			switch (SystemInfo.operatingSystemFamily)
			{
				case OperatingSystemFamily.Windows:
					return eOS.Windows;
				case OperatingSystemFamily.MacOSX:
					return eOS.MacOS;
				case OperatingSystemFamily.Linux:
					return eOS.Linux;
				default:
					return eOS.Unknown;
			}
		}

		public static eOSClass GetOSClass()
		{
			switch (GetOS())
			{
				case eOS.iOS:
				case eOS.Android:
					return eOSClass.Mobile;
				case eOS.Windows:
				case eOS.MacOS:
				case eOS.Linux:
					return eOSClass.Desktop;
				default:
					return eOSClass.Unknown;
			}
		}

		public static string GetOSVersion() => SystemInfo.operatingSystem;
	}
}
