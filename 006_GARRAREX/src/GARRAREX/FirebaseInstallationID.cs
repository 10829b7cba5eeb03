using System;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The install's own id as Firebase gives it: made once per install and kept until the app is
	/// removed (here in PlayerPrefs), so metrics can tell installs apart without the device id.
	/// </summary>
	public static class FirebaseInstallationID
	{
		const string k_InstallationIdKey = "firebase_installation_id";

		public static string getInstallationID()
		{
			string id = PlayerPrefs.GetString(k_InstallationIdKey, string.Empty);
			if (string.IsNullOrEmpty(id))
			{
				id = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(k_InstallationIdKey, id);
				PlayerPrefs.Save();
			}
			return id;
		}
	}
}
