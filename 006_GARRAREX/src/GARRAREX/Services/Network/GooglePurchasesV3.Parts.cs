namespace GARRAREX.Network
{
	using System;
	using System.Collections.Generic;

	// The parts of a Google Play subscription purchase (v2) as the validation response carries
	// them; each field is bound to its response key by name. Times stay raw RFC 3339 strings.

	/// <summary>
	/// Present when the subscription is cancelled or expired; which kind of cancellation it was is
	/// not read by the game.
	/// </summary>
	[Serializable]
	class CanceledStateContext
	{
	}

	/// <summary>The player's account ids in the game's own service, as given at purchase.</summary>
	[Serializable]
	class ExternalAccountIdentifiers
	{
		public string externalAccountId;

		public string obfuscatedExternalAccountId;

		public string obfuscatedExternalProfileId;
	}

	/// <summary>Present while the subscription is paused.</summary>
	[Serializable]
	class PausedStateContext
	{
		public string autoResumeTime;
	}

	/// <summary>The Google profile of a subscription bought through Subscribe with Google.</summary>
	[Serializable]
	class SubscribeWithGoogleInfo
	{
		public string profileId;

		public string profileName;

		public string emailAddress;

		public string givenName;

		public string familyName;
	}

	/// <summary>Present (and empty) when the purchase was made by a licence tester.</summary>
	[Serializable]
	class TestPurchase
	{
	}

	/// <summary>A line item that renews itself.</summary>
	[Serializable]
	class AutoRenewingPlan
	{
		public bool autoRenewEnabled;
	}

	/// <summary>The product that will replace this line item at its next renewal.</summary>
	[Serializable]
	class DeferredItemReplacement
	{
		public string productId;
	}

	/// <summary>The base plan and offer the line item was bought with.</summary>
	[Serializable]
	class OfferDetails
	{
		public List<string> offerTags;

		public string basePlanId;

		public string offerId;
	}

	/// <summary>A line item paid in advance, that does not renew.</summary>
	[Serializable]
	class PrepaidPlan
	{
		public string allowExtendAfterTime;
	}
}
