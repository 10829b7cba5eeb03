using System.Collections.Generic;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>Posts the player's answers to the consents (GDPRDataHandler keeps them in ConsentsAcceptedData, by uuid).</summary>
		public static IWebRequest PostConsentsForUser()
		{
			var consents = new Dictionary<string, object>();
			foreach (KeyValuePair<string, bool> consent in GDPRDataHandler.ConsentsAcceptedData)
			{
				consents[consent.Key] = consent.Value;
			}
			return Submit("gdpr/1/consent/1/post", new Dictionary<string, object> { { "consents", consents } });
		}
	}
}
