using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using GARRAREX.WebService.Session;

namespace GARRAREX
{
	/// <summary>
	/// Turns the pre-registration (SessionData.PreSessionInfo) into an account on the server: at
	/// once as a guest (StartAccountRegistration), or with the new player's chosen name and the
	/// platform account he signed in with (AccountRegistration). Each hands back the account's
	/// login token, which the caller keeps for the next logins.
	/// </summary>
	[ServiceImplementation]
	public class AccountRegistrationService
	{
		/// <summary>Registers a guest account; its login token, or null when the server refused.</summary>
		public static async UniTask<string> StartAccountRegistration()
		{
			(string token, _) = await Register(null, null);
			return token;
		}

		/// <summary>
		/// Registers the new player's account and saves the avakin he chose (as he customised it) to it, as its
		/// first body and outfit; its login token and profile, or nulls when the server refused.
		/// </summary>
		public async UniTask<(string, Dictionary<string, object>)> AccountRegistration(State_NewUser.Data data)
		{
			(string token, Dictionary<string, object> profile) = await Register(data?.UsernameData?.Signature, data?.LoginDetails);
			if (!string.IsNullOrEmpty(token) && data?.AvakinList != null)
			{
				Brivator.AvakinConfig config = data.GetEditableAvakin.ModifiableConfig.Clone();
				config.SetState(Brivator.AvakinConfig.VisibilityState.Reset);
				if (!await Services.User.UpdateAndSaveConfigsAsync(config, new ConfigHolder()))
				{
					LogService.LogError("AccountRegistrationService: the new account's avakin could not be saved.");
				}
			}
			return (token, profile);
		}

		static async UniTask<(string, Dictionary<string, object>)> Register(string usernameSignature, Brivator.LoginDetails loginDetails)
		{
			var preSession = SessionData.PreSessionInfo;
			if (preSession == null || string.IsNullOrEmpty(preSession.PreSession))
			{
				LogService.LogError("AccountRegistrationService: there is no pre-registration to register.");
				return (null, null);
			}
			IWebRequest request = await WebServices.AccountRegister(preSession.PreId, preSession.PreSession, usernameSignature, loginDetails).ToUniTask();
			if (!request.IsSuccess || request.ResponseData == null)
			{
				LogService.LogError($"AccountRegistrationService: registration failed ({request.StatusCode}).");
				return (null, null);
			}
			request.ResponseData.GetValidEntry("login_token", out string token);
			request.ResponseData.GetValidEntry("profile", out Dictionary<string, object> profile);
			return (token, profile);
		}
	}
}
