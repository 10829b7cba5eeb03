using System.Collections.Generic;

namespace GARRAREX.WebService.MockAPI
{
	// Local answers for the external shop's account and order routes (the debug page registers
	// them): a linked account with one default address and card, and an order ready to place.
	// None of them can set response headers, so a mocked prepare_order carries no transaction id
	// and PrepareOrder reports it as failed.

	/// <summary>ecom account: a linked account with a default address and a default card that needs no CVV.</summary>
	public class NativeEComAccountLookupMockEndpoint : MockAPIFunction
	{
		public override string Route => "ecom/1/shop/1/account";

		public override Dictionary<string, object> Respond(Dictionary<string, object> parameters)
		{
			return new Dictionary<string, object>
			{
				{
					"payload", new Dictionary<string, object>
					{
						{ "accountId", "mock-account" },
						{ "addresses", new[] { NativeEComMockData.Address() } },
						{
							"payments", new Dictionary<string, object>
							{
								{
									"creditCards", new[]
									{
										new Dictionary<string, object>
										{
											{ "id", "mock-card" },
											{ "lastFour", "1111" },
											{ "cardType", "VISA" },
											{ "isDefault", true },
											{ "shouldVerifyCvv", false },
										}
									}
								},
							}
						},
					}
				},
			};
		}
	}

	/// <summary>ecom account_link: any code links.</summary>
	public class NativeEComAccountLinkingMockEndpoint : MockAPIFunction
	{
		public override string Route => "ecom/1/shop/1/account_link";

		public override Dictionary<string, object> Respond(Dictionary<string, object> parameters)
		{
			return new Dictionary<string, object> { { "linked", true } };
		}
	}

	/// <summary>ecom account_unlink: always unlinks.</summary>
	public class NativeEComAccountUnlinkingMockEndpoint : MockAPIFunction
	{
		public override string Route => "ecom/1/shop/1/account_unlink";

		public override Dictionary<string, object> Respond(Dictionary<string, object> parameters)
		{
			return new Dictionary<string, object> { { "linked", false } };
		}
	}

	/// <summary>ecom prepare_order: an order for the item with fixed totals, to the default address.</summary>
	public class NativeEComPrepareOrderMockEndpoint : MockAPIFunction
	{
		public override string Route => "ecom/1/shop/1/prepare_order";

		public override Dictionary<string, object> Respond(Dictionary<string, object> parameters)
		{
			return new Dictionary<string, object> { { "payload", NativeEComMockData.Order() } };
		}
	}

	/// <summary>ecom shipping_address: the order again, delivered to the address given.</summary>
	public class NativeEComSetShippingAddressMockEndpoint : MockAPIFunction
	{
		public override string Route => "ecom/1/shop/1/shipping_address";

		public override Dictionary<string, object> Respond(Dictionary<string, object> parameters)
		{
			Dictionary<string, object> order = NativeEComMockData.Order();
			if (parameters != null && parameters.TryGetValue("address_id", out object addressId) && addressId != null)
			{
				((Dictionary<string, object>)order["deliveryAddress"])["id"] = addressId.ToString();
			}
			return new Dictionary<string, object> { { "payload", order } };
		}
	}

	/// <summary>ecom place_order: the order is placed with a fixed order id.</summary>
	public class NativeEComPlaceOrderMockEndpoint : MockAPIFunction
	{
		public override string Route => "ecom/1/shop/1/place_order";

		public override Dictionary<string, object> Respond(Dictionary<string, object> parameters)
		{
			return new Dictionary<string, object>
			{
				{ "payload", new Dictionary<string, object> { { "orderId", "mock-order" } } },
			};
		}
	}

	/// <summary>The account's address and the order the mocks answer with.</summary>
	internal static class NativeEComMockData
	{
		public static Dictionary<string, object> Address()
		{
			return new Dictionary<string, object>
			{
				{ "id", "mock-address" },
				{ "addressLineOne", "1 Mock Street" },
				{ "isDefault", true },
			};
		}

		public static Dictionary<string, object> Order()
		{
			return new Dictionary<string, object>
			{
				{ "purchaseContractId", "mock-contract" },
				{ "tenderPlanId", "mock-tender-plan" },
				{ "deliveryAddress", Address() },
				{
					"totals", new Dictionary<string, object>
					{
						{ "subTotal", 10m },
						{ "shippingTotal", 0m },
						{ "taxTotal", 0m },
						{ "feesTotal", 0m },
						{ "grandTotal", 10m },
					}
				},
				{ "taxes", new object[0] },
				{ "fees", new object[0] },
			};
		}
	}
}
