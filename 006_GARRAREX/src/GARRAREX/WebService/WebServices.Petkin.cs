using System.Collections.Generic;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>One player's petkin ("avapet": its name, adoption time and needs).</summary>
		public static IWebRequest PetkinGet(string ownerSouqaId, string petkinId)
		{
			return Submit("avapet/1/avapet/1/get", new Dictionary<string, object> { { "owner_id", ownerSouqaId }, { "avapet_id", petkinId } });
		}

		/// <summary>Stores the player's petkin (as PetkinGet answers it); a name the server refuses fails with "avapet name is not valid".</summary>
		public static IWebRequest PetkinSet(Dictionary<string, object> avapet)
		{
			return Submit("avapet/1/avapet/1/set", new Dictionary<string, object> { { "avapet", avapet } });
		}
	}
}
