using System.Collections.Generic;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>Posts the consents accepted so far (GDPRDataHandler keeps them in ExtraData).</summary>
		public static IWebRequest PostConsentsForUser()
		{
			return Submit("gdpr/1/consent/1/post", new Dictionary<string, object> { { "consents", GDPRDataHandler.ExtraData } });
		}
	}
}
