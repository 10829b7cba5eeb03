/*
 * Posts a subscribed offer's subscription id and claim ids to the subscription claim route.
 */
using System.Collections.Generic;
using GARRAREX.IAP;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		public static IWebRequest SubscriptionAcknowledgeClaim(SubscribedOffer offer)
		{
			// Submit's default type adds the session headers, so this needs a signed-in player.
			return Submit("iap/1/subscription/1/claim", new Dictionary<string, object>
			{
				{ "subscription_id", offer.SubscriptionId },
				{ "claim_ids", offer.ClaimIds.ToArray() },
			});
		}
	}
}
