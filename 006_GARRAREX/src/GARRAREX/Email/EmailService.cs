using System.Collections.Generic;
using GARRAREX;
using GARRAREX.WebService;

namespace Email
{
	/// <summary>
	/// The player's e-mail address checks: the validation mail the server sends, and the
	/// localisation key of an e-mail error the server answers with.
	/// </summary>
	[ServiceImplementation]
	public class EmailService
	{
		static readonly Dictionary<string, string> s_ErrorKeys = new Dictionary<string, string>
		{
			{ "email_invalid", "EmailError_Invalid" },
			{ "email_taken", "EmailError_Taken" },
			{ "email_same", "EmailError_Same" },
		};

		/// <summary>Asks the server to mail the player a validation link; the answer is only logged.</summary>
		public IWebRequest SendValidationEmail()
		{
			IWebRequest request = WebServices.SendValidationEmail();
			request.OnFinished += r =>
			{
				if (r.ResponseStatus != eResponseStatus.Successful)
				{
					r.LogResponseError();
				}
			};
			return request;
		}

		/// <summary>The localisation key of an e-mail error text; unknown errors get the generic key.</summary>
		public LocalisationKey GetLocalisationKeyForEmailError(string error)
		{
			return new LocalisationKey(error != null && s_ErrorKeys.TryGetValue(error, out string key) ? key : "EmailError_Generic");
		}
	}
}
