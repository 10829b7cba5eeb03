/*
 * Sends group requests to "grp" routes. The payloads are built by the caller, or by GroupData and
 * GroupSearchFilter, and are passed to Submit as they are.
 */
using System.Collections.Generic;
using GARRAREX.Groups;
using GARRAREX.ConfigurationClasses;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		public static IWebRequest GroupCreate(GroupData data, GroupsConfig config)
		{
			// The whole body is what GenerateCreateGroupPayload returns. Nothing else is added
			// here.
			return Submit("grp/1/group/1/create", data.GenerateCreateGroupPayload());
		}

		public static IWebRequest GroupSearch(GroupSearchFilter filter)
		{
			return Submit("grp/1/group/1/search", filter.GeneratePayload());
		}

		public static IWebRequest GroupRecommended(Dictionary<string, object> data)
		{
			return Submit("grp/1/group/1/recommended", data);
		}

		/// <summary>Saves the changed fields of the group (the payload names the clan_id and each change).</summary>
		public static IWebRequest SaveGroupData(Dictionary<string, object> payload)
		{
			// The caller's dictionary is the body as it stands, so it must already name the group
			// and its changed fields.
			return Submit("grp/1/group/1/save", payload);
		}
	}
}
