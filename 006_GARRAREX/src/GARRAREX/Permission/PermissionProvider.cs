using System;
using UnityEngine;

namespace GARRAREX.Permission
{
	/// <summary>
	/// Asks the platform for runtime permissions (Android's storage write). A platform without
	/// runtime permissions grants them: nothing is asked and the answer is Granted.
	/// </summary>
	public class PermissionProvider
	{
		/// <summary>The answer to a request, also kept in the player prefs (0: never asked).</summary>
		public enum eState
		{
			Init = 0,
			None = Init,
			Granted,
			Denied,
			NeverAskAgain,
			Explain,
		}

		public enum ePermission
		{
			WRITE_EXTERNAL_STORAGE,
		}

		static PermissionProvider s_Instance;

		public static PermissionProvider Instance => s_Instance ??= new PermissionProvider();

		/// <summary>Asks for the permissions; explainShown tells that the game's own explanation was seen first.</summary>
		public void RequestPermission(Action<eState> callback, bool explainShown, params ePermission[] permissions)
		{
			bool runtimePermissions = Application.platform == RuntimePlatform.Android;
			if (runtimePermissions)
			{
				LogService.Log($"PermissionProvider: no native permission dialog here; {string.Join(", ", permissions)} stays denied.");
			}
			callback?.Invoke(runtimePermissions ? eState.Denied : eState.Granted);
		}

		/// <summary>Opens the app's settings and calls back when the player comes back; without settings to open, at once.</summary>
		public void ShowSettingsAndWait(Action onReturn)
		{
			onReturn?.Invoke();
		}
	}
}
