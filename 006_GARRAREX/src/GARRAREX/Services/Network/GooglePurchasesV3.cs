/*
 * Serializable data types for the result of validating a subscription purchase: a success flag,
 * the purchase record or failure data, and a token. The purchase record holds state strings and a
 * list of line items, each with a product id, expiry time and plan details. All values are public
 * fields, so a serializer can fill them by name.
 */
namespace GARRAREX.Network
{
	using System;
	using System.Collections.Generic;

	[Serializable]
	class SubscriptionValidationResult
	{
		public bool success;

		public SubscriptionPurchase subscriptionPurchase;

		public ValidationFailureData failureData;

		public string token;
	}

	[Serializable]
	class SubscriptionPurchase
	{
		/// <summary>
		/// State and time values are kept as raw strings and are not parsed here.
		/// </summary>
		public string acknowledgementState;

		public CanceledStateContext canceledStateContext;

		public ExternalAccountIdentifiers externalAccountIdentifiers;

		public string kind;

		public string latestOrderId;

		public List<SubscriptionPurchaseLineItem> lineItems;

		public string linkedPurchaseToken;

		public PausedStateContext pausedStateContext;

		public string regionCode;

		public string startTime;

		public SubscribeWithGoogleInfo subscribeWithGoogleInfo;

		public string subscriptionState;

		public TestPurchase testPurchase;
	}

	[Serializable]
	class SubscriptionPurchaseLineItem
	{
		public AutoRenewingPlan autoRenewingPlan;

		public DeferredItemReplacement deferredItemReplacement;

		public string expiryTime;

		public OfferDetails offerDetails;

		public PrepaidPlan prepaidPlan;

		public string productId;
	}
}
