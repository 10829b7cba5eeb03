using GARRAREX;
using UnityEngine;

/// <summary>
/// Opens this app's page in the device settings (notifications, permissions): the app-settings
/// address on iOS, the application details screen on Android. Other platforms have no such page,
/// so nothing opens there.
/// </summary>
public static class PlatformSettingOpener
{
	private const string IOSAppSettings = "app-settings:";
	private const string AndroidAppDetailsFormat = "package:{0}";

	public static void Open()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.IPhonePlayer:
				Application.OpenURL(IOSAppSettings);
				break;
			case RuntimePlatform.Android:
				OpenAndroidAppDetails();
				break;
			default:
				LogService.Log("PlatformSettingOpener: no app settings page on " + Application.platform);
				break;
		}
	}

	private static void OpenAndroidAppDetails()
	{
		using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
		using (var uriClass = new AndroidJavaClass("android.net.Uri"))
		using (AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("parse", string.Format(AndroidAppDetailsFormat, Application.identifier)))
		using (var intent = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uri))
		{
			activity?.Call("startActivity", intent);
		}
	}
}
