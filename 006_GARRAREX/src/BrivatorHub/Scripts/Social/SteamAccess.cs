using System;
using System.Collections;
using Brivator;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using Steamworks;

namespace BrivatorHub.Scripts.Social
{
	/// <summary>
	/// Sign in with the Steam account of the running Steam client. The login details are the
	/// player's Steam id, read only while Steam says a user is logged on.
	/// </summary>
	[ServiceImplementation]
	public class SteamAccess
	{
		LoginDetails m_LoginDetails;

		public IEnumerator SteamAuthenticationCoroutine()
		{
			m_LoginDetails = null;
			if (!SteamUser.BLoggedOn())
			{
				LogService.Log("SteamAccess - no Steam user is logged on.");
				yield break;
			}
			CSteamID steamId = SteamUser.GetSteamID();
			if (steamId.IsValid())
			{
				m_LoginDetails = new LoginDetails
				{
					Type = "steam",
					LoginType = LoginHandler.eLoginType.SignInSteam,
					Id = steamId.ToString(),
					AccessToken = steamId.ToString(),
				};
			}
		}

		public bool TryGetLoginDetails(out LoginDetails loginDetails)
		{
			loginDetails = SteamUser.BLoggedOn() ? m_LoginDetails : null;
			return loginDetails != null;
		}

		public IEnumerator LinkAccountCoroutine(Action<bool, LoginDetails> callback)
		{
			yield return SteamAuthenticationCoroutine();
			bool success = TryGetLoginDetails(out LoginDetails loginDetails);
			callback.AttemptInvoke(success, loginDetails);
		}
	}
}
