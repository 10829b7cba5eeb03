using System.Collections.Generic;
using System.Linq;
using Brivator;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>The player's friends, requests both ways and blocked people: {"friends": [{"souqa_id", "username", "state", "online", "last_seen"}]}.</summary>
		internal static IWebRequest FriendList(bool limitsEnabled, bool hardCapOnLoad)
		{
			return Submit("social/1/friend/1/list", new Dictionary<string, object> { { "limits", limitsEnabled }, { "hard_cap_on_load", hardCapOnLoad } });
		}

		/// <summary>
		/// One friends action (request, approve, reject, cancel, block, unblock, delete) for these
		/// people; the answer lists them in their new state as FriendList does.
		/// </summary>
		internal static IWebRequest FriendAction(string action, IEnumerable<string> souqaIds)
		{
			return Submit("social/1/friend/1/" + action, new Dictionary<string, object> { { "user_ids", souqaIds.ToArray() } });
		}

		/// <summary>The person a friend code belongs to: {"friend": {"souqa_id", "username", "state"}}, as FriendList lists him.</summary>
		internal static IWebRequest FriendFindByCode(string friendCode)
		{
			return Submit("social/1/friend/1/find_code", new Dictionary<string, object> { { "friend_code", friendCode } });
		}

		/// <summary>The player's lifetime counters: {"stats": {"session_count", "coins_spent", …}}.</summary>
		internal static IWebRequest UserStatsGet()
		{
			return Submit("profile/1/stats/1/get", null);
		}

		/// <summary>
		/// Makes the account of the pre-registration (its id and pre-session): with a signed username
		/// and the platform account the player signed in with, or without them as a guest account.
		/// Answers {"user_id", "login_token", "profile"}.
		/// </summary>
		internal static IWebRequest AccountRegister(long preId, string preSession, string usernameSignature, LoginDetails loginDetails)
		{
			var parameters = new Dictionary<string, object> { { "pre_id", preId }, { "pre_session", preSession } };
			if (!string.IsNullOrEmpty(usernameSignature))
			{
				parameters["signature"] = usernameSignature;
			}
			if (loginDetails != null && !string.IsNullOrEmpty(loginDetails.Type))
			{
				parameters["platform"] = loginDetails.Type;
				parameters["id"] = loginDetails.Id;
			}
			if (!string.IsNullOrEmpty(loginDetails?.Email))
			{
				parameters["email"] = loginDetails.Email;
				parameters["password"] = loginDetails.Password;
			}
			// The consents and the age the new login asked first (State_LoginStart) go with the register, as with a login.
			Brivator.LoginHandler.AddConsents(parameters);
			// The new account is signed in at once: the answer carries its session as a login's does.
			var request = new WebRequest("auth/1/account/1/register", parameters, Public_JSON);
			request.OnResponse = Brivator.LoginHandler.ProcessLoginResponse;
			return SubmitRequest(request);
		}

		/// <summary>The player's user entries, or the one of this key: {"entries": {key: document}}.</summary>
		internal static IWebRequest UserEntriesGet(string key)
		{
			return Submit("profile/1/entries/1/get", key == null ? null : new Dictionary<string, object> { { "key", key } });
		}

		/// <summary>Stores these user entries (key to document) for the player.</summary>
		internal static IWebRequest UserEntriesSet(Dictionary<string, object> entries)
		{
			return Submit("profile/1/entries/1/set", new Dictionary<string, object> { { "entries", entries } });
		}
	}
}
