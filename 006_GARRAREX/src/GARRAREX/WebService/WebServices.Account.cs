using System.Collections.Generic;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		internal static IWebRequest SendValidationEmail()
		{
			return Submit("auth/1/email/1/send_validation", null);
		}

		internal static IWebRequest MarketingPreferencesSet(bool allowEmailMarketing)
		{
			return Submit("profile/1/marketing/1/set", new Dictionary<string, object> { { "allow_email_marketing", allowEmailMarketing } });
		}

		/// <summary>Sets the e-mail address, and the password when one is given (with the current one when it is changed).</summary>
		internal static IWebRequest UpdateAccount(string email, string password, string currentPassword)
		{
			var parameters = new Dictionary<string, object>();
			if (!string.IsNullOrEmpty(email))
			{
				parameters["email"] = email;
			}
			if (!string.IsNullOrEmpty(password))
			{
				parameters["password"] = password;
			}
			if (!string.IsNullOrEmpty(currentPassword))
			{
				parameters["current_password"] = currentPassword;
			}
			return Submit("auth/1/account/1/update", parameters);
		}

		internal static IWebRequest LinkAccount(string platform, string token, string id)
		{
			return Submit("auth/1/account/1/link", new Dictionary<string, object> { { "platform", platform }, { "token", token }, { "id", id } });
		}

		internal static IWebRequest UnlinkAccount(string platform)
		{
			return Submit("auth/1/account/1/unlink", new Dictionary<string, object> { { "platform", platform } });
		}

		internal static IWebRequest Logout()
		{
			return Submit("auth/1/session/1/logout", null);
		}

		/// <summary>One of the profile's free texts (location, mood, favourites).</summary>
		internal static IWebRequest ProfileSetText(string field, string value)
		{
			return Submit("profile/1/profile/1/set", new Dictionary<string, object> { { field, value } });
		}

		/// <summary>The player's friend code and the Unix time ("reset_time") from which it may be reset; reset asks for a new code.</summary>
		public static IWebRequest FriendCodeGet(bool reset)
		{
			return Submit("profile/1/friendcode/1/get", new Dictionary<string, object> { { "reset", reset } });
		}
	}
}
