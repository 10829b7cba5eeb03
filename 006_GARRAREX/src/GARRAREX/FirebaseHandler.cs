using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

namespace GARRAREX
{
	/// <summary>
	/// Firebase for the game: analytics (the Firebase Analytics stand-in) becomes available after
	/// Initialise; Crashlytics has no stand-in, so the custom keys are kept here and the exceptions
	/// reported go to the log with them.
	/// </summary>
	[ServiceImplementation]
	public class FirebaseHandler
	{
		public enum CrashlyticsCustomKeys
		{
			Apartment_Area_Id,
			Apartment_Area_Name,
			Custom_SFS_URI,
			Loaded_Rewarded_Ad_Network
		}

		private readonly Dictionary<CrashlyticsCustomKeys, string> m_CustomKeys = new Dictionary<CrashlyticsCustomKeys, string>();

		public bool FirebaseAvailable { get; private set; }

		public UniTask Initialise()
		{
			FirebaseAvailable = true;
			return UniTask.CompletedTask;
		}

		public void SetCrashlyticsCustomKey(CrashlyticsCustomKeys lKey, string lValue)
		{
			m_CustomKeys[lKey] = lValue ?? string.Empty;
		}

		public void LogException(Exception lException)
		{
			if (lException == null)
			{
				return;
			}
			var lKeys = new List<string>();
			foreach (KeyValuePair<CrashlyticsCustomKeys, string> lPair in m_CustomKeys)
			{
				lKeys.Add(lPair.Key + "=" + lPair.Value);
			}
			LogService.LogError("Crashlytics: " + lException + (lKeys.Count > 0 ? " [" + string.Join(", ", lKeys) + "]" : string.Empty));
		}
	}
}
