using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Telemetry;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// Signs the player in and keeps the tokens that sign him in again: the GARRAREX login token
	/// the server hands back (kept per account in PlayerPrefs, with a backup copy), the guest
	/// token of an account without an e-mail, and the legacy token of old installs.
	/// A successful login sets the web session (JWT and session token) from the answer.
	/// </summary>
	public class LoginHandler
	{
		public enum eLoginType
		{
			Standard,
			ValidateToken,
			LegacyToken,
			NewUser,
			SignInApple,
			SignInIOS,
			SignInGoogle,
			SignInSteam,
		}

		const string TokenKey = "garrarex_login_token";
		const string UsernameKey = "garrarex_login_username";
		const string GuestTokenKey = "garrarex_guest_token";
		const string BackupTokenKey = "garrarex_login_token_backup";
		const string LegacyTokenKey = "login_token";

		string m_GARRAREXToken;
		string m_GuestToken;
		string m_Username;

		/// <summary>The token of an old install (before GARRAREX tokens), if one was stored.</summary>
		public string Token { get; private set; }
		public string LoggedInGARRAREXToken => m_GARRAREXToken;
		public string GuestGARRAREXToken => m_GuestToken;

		public bool HasValidGARRAREXData => !string.IsNullOrEmpty(m_GARRAREXToken);
		public bool HasAutoLoginData => HasValidGARRAREXData;
		public bool HasValidateData => !string.IsNullOrEmpty(Token);
		public bool HasGuestLoginToken => !string.IsNullOrEmpty(m_GuestToken);
		/// <summary>A guest account is signed in: its token is the one in use.</summary>
		public bool HasUnlinkedGuestAccount => HasGuestLoginToken && m_GuestToken == m_GARRAREXToken;

		/// <summary>Sends the login the details ask for.</summary>
		public static IWebRequest Login(LoginDetails details)
		{
			string route;
			var parameters = new Dictionary<string, object>
			{
				{ "device_id", WebServices.Session.GetDeviceId() },
				{ "pre_id", GARRAREX.WebService.Session.SessionData.PreId },
			};
			switch (details.LoginType)
			{
				case eLoginType.Standard:
					route = "auth/1/login/1/email";
					parameters["email"] = details.Email;
					parameters["password"] = details.Password;
					break;
				case eLoginType.ValidateToken:
				case eLoginType.LegacyToken:
					route = "auth/1/login/1/token";
					parameters["token"] = details.AccessToken;
					parameters["legacy"] = details.LoginType == eLoginType.LegacyToken;
					break;
				default:
					route = "auth/1/login/1/" + details.LoginType.ToString().Replace("SignIn", string.Empty).ToLowerInvariant();
					parameters["token"] = details.AccessToken;
					parameters["id"] = details.Id;
					break;
			}
			// The consents the player answered after a 451 (State_LoginGDPR) go with the next login; a locked
			// account's login drops that data.
			AddConsents(parameters);

			var request = (WebRequest)WebServices.CreateRequest(route, parameters, eWebRequestType.RawJSONContent | eWebRequestType.Microservice);
			request.OnResponse = ProcessLoginResponse;
			return WebServices.SubmitRequest(request);
		}

		/// <summary>
		/// The consents the player accepted, with the data their states gathered (date of birth, claimed age), as a
		/// login or a register sends them.
		/// </summary>
		internal static void AddConsents(Dictionary<string, object> parameters)
		{
			if (GDPRDataHandler.ConsentsAcceptedData.Count > 0)
			{
				var consents = new Dictionary<string, object>();
				foreach (KeyValuePair<string, bool> consent in GDPRDataHandler.ConsentsAcceptedData)
				{
					consents[consent.Key] = consent.Value;
				}
				parameters["consents"] = consents;
			}
			foreach (KeyValuePair<string, object> extra in GDPRDataHandler.ExtraData)
			{
				parameters[extra.Key] = extra.Value;
			}
		}

		/// <summary>
		/// A successful login carries the session: {"session": {"jwt", "token"}}. A 451 (consents to
		/// give) carries one too, good only for the consent calls.
		/// </summary>
		internal static void ProcessLoginResponse(WebRequest request)
		{
			if (request.ResponseStatus != eResponseStatus.Successful && request.StatusCode != 451)
			{
				return;
			}
			if (request.ResponseData.GetValidEntry("session", out Dictionary<string, object> session))
			{
				session.GetValidEntry("jwt", out string jwt);
				session.GetValidEntry("token", out string token);
				WebServices.Session.JWTSessionToken = jwt;
				WebServices.Session.SessionToken = token;
			}
		}

		/// <summary>Reads the legacy token of an old install.</summary>
		public void LoadData()
		{
			Token = PlayerPrefs.GetString(LegacyTokenKey, string.Empty);
		}

		public void LoadGARRAREXTokenData()
		{
			m_GARRAREXToken = PlayerPrefs.GetString(TokenKey, string.Empty);
			m_GuestToken = PlayerPrefs.GetString(GuestTokenKey, string.Empty);
			m_Username = PlayerPrefs.GetString(UsernameKey, string.Empty);
		}

		public void SetGARRAREXToken(string token)
		{
			m_GARRAREXToken = token;
		}

		public void SetLoggedInUsername(string username)
		{
			m_Username = username;
		}

		public void SaveGARRAREXTokenData()
		{
			PlayerPrefs.SetString(TokenKey, m_GARRAREXToken ?? string.Empty);
			PlayerPrefs.SetString(UsernameKey, m_Username ?? string.Empty);
			PlayerPrefs.SetString(GuestTokenKey, m_GuestToken ?? string.Empty);
			PlayerPrefs.Save();
		}

		public void SaveGARRAREXTokenToBackup()
		{
			PlayerPrefs.SetString(BackupTokenKey, m_GARRAREXToken ?? string.Empty);
			PlayerPrefs.Save();
		}

		/// <summary>Takes the backup copy when no token is stored (e.g. after the app's data was cleared).</summary>
		public void LoadGARRAREXTokenFromBackup()
		{
			if (string.IsNullOrEmpty(m_GARRAREXToken))
			{
				m_GARRAREXToken = PlayerPrefs.GetString(BackupTokenKey, string.Empty);
			}
		}

		/// <summary>The signed-in guest account got an e-mail: its token is no longer kept as the guest token.</summary>
		public void ForgetLinkedGuestToken()
		{
			if (HasUnlinkedGuestAccount)
			{
				m_GuestToken = string.Empty;
				SaveGARRAREXTokenData();
			}
		}

		/// <summary>
		/// Loads the signed-in player's profile into Services.User and takes the session fields it
		/// carries (user id, debug flags, Helpshift HMAC, client token). Null when the profile could
		/// not be loaded.
		/// </summary>
		public async UniTask<Dictionary<string, object>> GetProfileData(Timeline timeline)
		{
			IWebRequest request;
			using (timeline?.NewEvent("ProfileGet"))
			{
				request = await WebServices.ProfileGet().ToUniTask();
			}

			if (request.ResponseStatus != eResponseStatus.Successful || request.ResponseData == null || request.ResponseData.Count == 0)
			{
				LogService.LogError("GetProfileData failed: " + request.StatusCode);
				return null;
			}

			Dictionary<string, object> profile = request.ResponseData;
			GARRAREX.Services.User.LoadProfile(profile);
			WebServices.Session.ProcessProfileUserId(profile);
			WebServices.Session.ProcessProfileDebugData(profile);
			if (profile.GetValidEntry("helpshift_hmac", out string hmac))
			{
				WebServices.Session.SetHelpshiftHMAC(hmac);
			}
			if (profile.GetValidEntry("client_token", out string clientToken))
			{
				WebServices.Session.SetClientToken(clientToken);
			}
			// A guest account's token is remembered as the guest token (kept past a logout) until an e-mail is linked.
			if (profile.GetValidEntry("guest", out bool guest) && guest)
			{
				m_GuestToken = m_GARRAREXToken;
			}
			else if (m_GuestToken == m_GARRAREXToken)
			{
				m_GuestToken = string.Empty;
			}
			SaveGARRAREXTokenData();
			return profile;
		}
	}
}
