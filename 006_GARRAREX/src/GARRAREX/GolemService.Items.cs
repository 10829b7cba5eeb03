using System;
using System.Collections.Generic;
using GARRAREX.Async;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using WebRequest = GARRAREX.WebService.WebRequest;

namespace GARRAREX
{
	public partial class GolemService
	{
		/// <summary>
		/// One downloadable bundle of a golem item: its id (as the item's res:// URLs name it) and
		/// where it is (a CDN URI).
		/// </summary>
		public class GolemItemBundle
		{
			public string BundleID { get; }
			public string URI { get; }

			public GolemItemBundle(string lBundleID, string lURI)
			{
				BundleID = lBundleID;
				URI = lURI;
			}
		}

		/// <summary>
		/// A shop item as the golem (UGC) service describes it: its version, the res:// or
		/// primitive:// URLs of its shop and edit models, its bundles and its free-form shop data
		/// (preview sequences, bounds).
		/// </summary>
		public class GolemItem
		{
			private readonly Dictionary<string, GolemItemBundle> m_Bundles = new Dictionary<string, GolemItemBundle>();

			public string ID { get; private set; }
			public string VersionID { get; private set; }
			public string ShopProxy { get; private set; }
			public string EditProxy { get; private set; }
			public Dictionary<string, object> ShopData { get; private set; }

			/// <summary>
			/// Reads "id", "version_id", "shop_proxy", "edit_proxy", "shop_data" and "bundles" (a
			/// list of { "bundle_id", "uri" }). Returns null when there is no id.
			/// </summary>
			public static GolemItem FromData(Dictionary<string, object> lData)
			{
				if (!lData.GetValidEntry("id", out string lID) || string.IsNullOrEmpty(lID))
				{
					return null;
				}

				GolemItem lItem = new GolemItem { ID = lID };
				lData.GetValidEntry("version_id", out string lVersionID, string.Empty);
				lData.GetValidEntry("shop_proxy", out string lShopProxy, string.Empty);
				lData.GetValidEntry("edit_proxy", out string lEditProxy, string.Empty);
				lData.GetValidEntry("shop_data", out Dictionary<string, object> lShopData, null);
				lItem.VersionID = lVersionID;
				lItem.ShopProxy = lShopProxy;
				lItem.EditProxy = lEditProxy;
				lItem.ShopData = lShopData;
				if (lData.GetValidEntry("bundles", out Dictionary<string, object>[] lBundles))
				{
					foreach (Dictionary<string, object> lBundle in lBundles)
					{
						if (lBundle.GetValidEntry("bundle_id", out string lBundleID) && lBundle.GetValidEntry("uri", out string lURI))
						{
							lItem.m_Bundles[lBundleID] = new GolemItemBundle(lBundleID, lURI);
						}
					}
				}
				return lItem;
			}

			public bool TryGetBundle(string lBundleID, out GolemItemBundle lBundle)
			{
				return m_Bundles.TryGetValue(lBundleID, out lBundle);
			}
		}

		private const string LOOKUP_ROUTE = "glm/1/item/get/1";

		private readonly Dictionary<string, GolemItem> m_Items = new Dictionary<string, GolemItem>();

		/// <summary>
		/// The golem item of a shop item id, asked of the golem service once and then kept. The
		/// future fails when the service fails or knows no such item.
		/// </summary>
		public Future<GolemItem> LookUp(string lItemID, Action<Future<GolemItem>> lCallback = null)
		{
			Future<GolemItem> lFuture = Future<GolemItem>.Create(lCallback);
			if (m_Items.TryGetValue(lItemID, out GolemItem lKnown))
			{
				lFuture.Resolve(lKnown);
				return lFuture;
			}

			var (lURL, lType) = WebServices.CreateGolemRequestDetails(LOOKUP_ROUTE);
			var lParameters = new Dictionary<string, object> { { "item_id", lItemID } };
			WebRequest lRequest = new WebRequest(lURL, lParameters, lType, eHTTPMethod.POST);
			lRequest.OnFinished = lFinished =>
			{
				if (lFinished.ResponseStatus != eResponseStatus.Success)
				{
					lFuture.Reject(new Exception("Golem look up failed for '" + lItemID + "': " + lFinished.ExtractResponseErrors()));
					return;
				}

				GolemItem lItem = lFinished.ResponseData.GetValidEntry("item", out Dictionary<string, object> lItemData) ? GolemItem.FromData(lItemData) : null;
				if (lItem == null)
				{
					lFuture.Reject(new Exception("Golem look up found no item '" + lItemID + "'"));
					return;
				}

				m_Items[lItemID] = lItem;
				lFuture.Resolve(lItem);
			};
			WebServices.SubmitRequest(lRequest, WebServices.eRequestChannel.Ugc);
			return lFuture;
		}
	}
}
