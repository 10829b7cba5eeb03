/*
 * Calls the external shop through routes under NativeEComRoute. Most actions go through
 * SubmitAsync. Placing an order and the invalid-endpoint probe build their WebRequest here: one
 * adds a transaction header, the other picks the HTTP method. Both send it with SubmitRequest and
 * await it through ToUniTask.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		/// <summary>The route of the external shop's calls; an unknown action is the "invalid endpoint" the debug page tries.</summary>
		const string NativeEComRoute = "ecom/1/shop/1/";

		public static UniTask<IWebRequest> NativeEComProductLookupAsync(ulong[] itemIds)
		{
			// The ids go into the body as an array under "item_ids".
			return SubmitAsync(NativeEComRoute + "products", new Dictionary<string, object> { { "item_ids", itemIds } });
		}

		public static UniTask<IWebRequest> NativeEComAccountLookupAsync()
		{
			return SubmitAsync(NativeEComRoute + "account", null);
		}

		public static UniTask<IWebRequest> NativeEComAccountLinkAsync(string authCode)
		{
			return SubmitAsync(NativeEComRoute + "account_link", new Dictionary<string, object> { { "auth_code", authCode } });
		}

		public static UniTask<IWebRequest> NativeEComAccountUnlinkAsync()
		{
			return SubmitAsync(NativeEComRoute + "account_unlink", null);
		}

		public static UniTask<IWebRequest> NativeEComCheckAccountLinkStatusAsnyc()
		{
			return SubmitAsync(NativeEComRoute + "account_status", null);
		}

		public static UniTask<IWebRequest> NativeEComPrepareOrderAsync(string offerId, ulong itemId, int quantity)
		{
			// The offer, item and quantity are sent as given, with no check on quantity.
			return SubmitAsync(NativeEComRoute + "prepare_order", new Dictionary<string, object> { { "offer_id", offerId }, { "item_id", itemId }, { "quantity", quantity } });
		}

		public static UniTask<IWebRequest> NativeEComSetShippingAddressAsync(string contractId, string shippingAddressId)
		{
			return SubmitAsync(NativeEComRoute + "shipping_address", new Dictionary<string, object> { { "contract_id", contractId }, { "address_id", shippingAddressId } });
		}

		/// <summary>Places the prepared order; the transaction id is the one PrepareOrder's answer named in its header.</summary>
		public static UniTask<IWebRequest> NativeEComPlaceOrderAsync(string contractId, string tenderPlanId, string paymentId, string rewardItemId, string transactionId, string paymentType = null)
		{
			// "payment_type" stays in the dictionary even when it is null, so the key is always
			// present in the body.
			var request = new WebRequest(NativeEComRoute + "place_order", new Dictionary<string, object>
			{
				{ "contract_id", contractId },
				{ "tender_plan_id", tenderPlanId },
				{ "payment_id", paymentId },
				{ "reward_item_id", rewardItemId },
				{ "payment_type", paymentType },
			}, Session_JSON);
			// Send applies these headers after the system headers, so a header added here with the
			// same name as a system one replaces it.
			request.AddHeader(NativeEComAvakinTransactionIdHeader, transactionId);
			// ToUniTask finishes once Finish has set the task's result, which is after OnResponse
			// and OnFinished have run.
			return SubmitRequest(request).ToUniTask();
		}

		public static UniTask<IWebRequest> NativeEComInvalidEndpointAsync(eHTTPMethod method)
		{
			// With a GET, Send writes no body. Other methods send the empty dictionary, serialized
			// as JSON.
			return SubmitRequest(new WebRequest(NativeEComRoute + "invalid", new Dictionary<string, object>(), Session_JSON, method)).ToUniTask();
		}
	}
}
