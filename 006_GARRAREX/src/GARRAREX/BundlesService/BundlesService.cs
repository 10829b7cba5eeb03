/*
 * Fetches the bundle list from a web service and keeps only bundles that the shop knows and whose
 * sub-items all exist. It caches the result per user gender and maps unowned apartments to the
 * bundle that sells them. QueryService first compares the configured gender and swaps between a
 * current and a last-gender cache, then runs a coroutine. The coroutine resolves with the cached
 * list if there is one; otherwise it posts the request, validates each entry against the shop,
 * stores the list and runs ProcessBundles. ProcessBundles sorts the list, builds the apartment map
 * and copies signature, image and expiry onto shop items. The lookup methods read only this cached
 * state, so they return empty, false or null until a query has stored data.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Cysharp.Text;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using GARRAREX.Async.Tasks;
using GARRAREX.Async;

namespace GARRAREX.BundlesService
{
	/// <summary>
	/// Query and store data from Bundles Service.
	/// </summary>
	public static class BundlesService
	{
		private const string ServiceURL = "shop/1/bundleshop/1/list";

		/// <summary>
		/// Starts at NONE, so the first QueryService always sees a change and swaps. On that first
		/// swap both caches are still null.
		/// </summary>
		private static ShopItem.eGender GenderData { get; set; } = ShopItem.eGender.NONE;

		public static List<BundleServiceData> BundleData          { get; private set; }
		/// <summary>
		/// List for the gender used before the last switch. Switching back swaps it in again, so
		/// the coroutine reuses it instead of sending a new request.
		/// </summary>
		private static List<BundleServiceData> BundleDataLastGender          { get; set; }

		/// <summary>
		/// Maps an apartment sub-item ID to the ItemID of a bundle containing it. It holds only
		/// unowned apartments from unowned bundles, and the first bundle in sort order wins.
		/// </summary>
		private static Dictionary<string, string> ApartmentInBundles          { get; set; }
		private static Dictionary<string, string> ApartmentInBundlesLastGender { get; set; }

		private static bool ForceRefresh                                  { get; set; }
		
		// Params
		public static Action<int, int> OnLoadProgressChanged;

		/// <summary>
		/// Check if an given apartment is present in a server defined bundle.
		/// </summary>
		/// <param name="apartmentID"> Apartment ID to check. </param>
		/// <returns> ItemID of bundle this apartment is in, or string.Empty if none. </returns>
		public static string IsApartmentInBundle(string apartmentID)
		{
			// Returns an empty string before ProcessBundles has built the map or when the
			// apartment is in no listed bundle.
			if (ApartmentInBundles != null && ApartmentInBundles.Count > 0)
			{
				if (ApartmentInBundles.TryGetValue(apartmentID, out string itemID))
				{ 
					return itemID;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Check if a bundle is currently available.
		/// </summary>
		/// <param name="bundleID"> Bundle to check. </param>
		/// <returns> True if data is loaded for this bundle. </returns>
		public static bool IsBundleAvailable(string bundleID)
		{
			// True only for bundles that passed the shop validation and were stored, and only
			// after the coroutine has cached them.
			return BundleData != null && BundleData.Count > 0 && 
				   BundleData.Any(entry => entry.ItemID == bundleID);
		}

		/// <summary>
		/// Verify and return available data for bundles.
		/// </summary>
		/// <param name="bundleID"> Bundle to check for. </param>
		public static BundleServiceData? GetBundleData(string bundleID)
		{
			if (BundleData != null && BundleData.Count > 0)
			{
				// Returns the first entry with a matching ItemID; with no data or no match,
				// `default` of the nullable struct is null.
				foreach (BundleServiceData entry in BundleData.Where(entry => entry.ItemID == bundleID))
				{
					return entry;
				}
			}

			return default;
		}

		/// <summary>
		/// Query the bundles service and prepare bundle paths.
		/// </summary>
		public static Future<List<BundleServiceData>> QueryService(Action<Future<List<BundleServiceData>>> onCompleteCallback = null, 
																   Action<Future<List<BundleServiceData>>> onUpdateCallback = null)
		{
			ShopItem.eGender cGender = GetConfigGender();
			// The gender check runs before the coroutine starts. Swapping here means the cache
			// check in the coroutine sees the new gender's list, or null, which triggers a
			// request.
			if(cGender != GenderData)
			{
				GenderData = cGender;
				SwappedBundleData();
			}

			// The returned task lets callers yield on it or read the resolved list;
			// onCompleteCallback is handed to the task.
			var task = new UnityCoroutineTaskRetVal<List<BundleServiceData>>(QueryServiceCoroutine, onCompleteCallback);
			task.Begin();

			return task;
		}

		private static IEnumerator QueryServiceCoroutine(UnityCoroutineTaskRetVal<List<BundleServiceData>>.Context context)
		{
			// Cache hit: resolves immediately with the stored list, without a web request.
			if(BundleData != null && !ForceRefresh)
            {
				context.Resolve(BundleData);

				yield break;
			}
			else
			{
				ForceRefresh = false;
				// Captured before the yields so a gender switch during the request or the shop
				// lookups can be detected afterwards.
				ShopItem.eGender queryGender = GenderData;
				Dictionary<string, object> jsonObject = new Dictionary<string, object>
				{
					{"profile", Services.Main.UserData}
				};
				// Posts the user's profile data as raw JSON to the microservice endpoint; the
				// request needs a session and uses SSL pinning.
				IWebRequest request = WebServices.CreateRequest(ServiceURL, jsonObject, eWebRequestType.RequiresSession | eWebRequestType.RawJSONContent | eWebRequestType.Microservice | eWebRequestType.SSLPinned, eHTTPMethod.POST);

				BundleMetrics.QueryStartTime = Time.time;
				yield return WebServices.SubmitRequest(request, WebServices.eRequestChannel.Search).WaitForCompletionEnumerator();
				// Logs the HTTP status code and the elapsed time, converted from seconds to
				// milliseconds and bucketed by GetTimeParameter.
				BundleMetrics.RecordEvent(BundleMetrics.ServiceQueried, request.StatusCode.ToString(), GetTimeParameter((Time.time - BundleMetrics.QueryStartTime) * 1000f));

				// Handle errors
				if (request.ResponseStatus != eResponseStatus.STATUS_OK)
				{
					// On failure the caller gets null, and the previously cached BundleData is
					// left as it was.
					LogQueryError(ZString.Format("Not Successful - Status: {0} - Code: {1}", request.ResponseStatus, request.StatusCode));
					context.Resolve(null);
					yield break;
				}

				// Grab data
				Dictionary<string, object> ResponseData = request.ResponseData;
				if (ResponseData == null)
				{
					LogQueryError(ZString.Format("Missing Response Data - Status: {0} - Code: {1}", request.ResponseStatus, request.StatusCode));
					context.Resolve(null);
					yield break;
				}

				// Count how many bundles
				if (ResponseData.GetValidEntry("client_bundle", out Dictionary<string, object> dataDictionary))
                {
					if (dataDictionary.GetValidEntry("bundles", out Dictionary<string, object>[] bundlesData))
					{
						// Create a BundleServiceData for each entry
						List<BundleServiceData> loadedBundles = new List<BundleServiceData>(bundlesData.Length);

						int totalPacks = bundlesData.Length;
						int doneCount  = 0;
						// Entries are checked one after another, and each shop lookup is awaited
						// before the next entry starts.
						foreach (Dictionary<string, object> bundle in bundlesData)
						{
							OnLoadProgressChanged.AttemptInvoke(doneCount, totalPacks);
							doneCount++;

							BundleServiceData bundleData = new BundleServiceData(bundle);

							Future<ShopItem> shopFuture = Services.Shop.GetItemAsync(bundleData.ItemID);

							yield return shopFuture;
							var shopItem = shopFuture.Get();

							// A bundle is dropped if the shop has no such item or it lists no
							// sub-items. One sub-item missing from the shop drops the whole
							// bundle, and the break skips checking the rest.
							if (shopItem != null && shopItem.BundleItems.Count != 0) // Check that the bundle exists in the shop
							{
								bool missingItem = false;
								foreach (string subItem in shopItem.BundleItems)
								{
									var subItemFuture = Services.Shop.ContainsAsync(subItem);
									yield return subItemFuture;
									if (!subItemFuture.Get())
									{
										missingItem = true;
										break;
									}
								}

								if (!missingItem)
								{
									loadedBundles.Add(bundleData);
								}
							}
						}

						// The gender changed while loading, so these results are not cached.
						if (GenderData != queryGender)
						{
							context.Resolve(loadedBundles);
							yield break;
						}

						// Stored before ProcessBundles, because ProcessBundles sorts and reads
						// BundleData in place.
						BundleData = loadedBundles;
						yield return ProcessBundles();

						context.Resolve(BundleData);
						yield break;
					}
					else
					{
						LogQueryError("Unable to find 'bundles' key.");
					}
				}
				else
				{
					LogQueryError("Unable to find 'client_bundle' key.");
				}
			}

			// Reached only when one of the expected response keys is missing.
			context.Resolve(null);
		}

		private static IEnumerator ProcessBundles()
		{
			if(BundleData != null && BundleData.Count > 0)
			{
				// The comparator compares b against a, which gives descending Order: orders 1, 5
				// and 3 become 5, 3, 1. Because the apartment map keeps the first bundle it sees,
				// the highest Order wins for an apartment that appears in two bundles.
				BundleData.Sort((a, bundleServiceData) => bundleServiceData.Order.CompareTo(a.Order));
				ApartmentInBundles = new Dictionary<string, string>();
				for (int i = 0; i < BundleData.Count; i++)
				{
					Future<ShopItem> bundleItemFuture = Services.Shop.GetItemAsync(BundleData[i].ItemID);
					yield return bundleItemFuture;
					var bundle = bundleItemFuture.Get();
					// Owned bundles are skipped, so their apartments never map. Sub-items are then
					// read synchronously from the shop.
					if (bundle != null && bundle.IsBundle && !Services.User.IsItemOwned(bundle))
					{
						for (int j = 0; j < bundle.BundleItems.Count; j++)
						{
							ShopItem subItem = Services.Shop.GetItemSync(bundle.BundleItems[j]);
							if (subItem != null && subItem.Category == ShopItemIndex.ApartmentCategory.Index())
							{
								// Owned apartments are left out, and ContainsKey keeps the
								// earlier, higher-Order bundle for a shared apartment.
								if (!Services.User.IsItemOwned(subItem) && !ApartmentInBundles.ContainsKey(subItem.ID))
								{
									ApartmentInBundles.Add(subItem.ID, bundle.ID);
								}
							}
						}
					}
				}
			}

			// Fetches the shop's bundle items, used both for the owned and unowned log lines and
			// for the ID matching below.
			Future<List<ShopItem>> allBundleItemsFuture = Services.Shop.GetBundleItemsAsync(true, true, false);
			yield return allBundleItemsFuture;
			List<ShopItem> bundleItems = allBundleItemsFuture.Get();

			List<string> unownedBundleDebugInfo = new List<string>(bundleItems.Count);
			List<string> ownedBundleDebugInfo = new List<string>(bundleItems.Count);
			for (int i = 0; i < bundleItems.Count; i++)
			{
				ShopItem shopItem = bundleItems[i];
				if(!Services.User.IsItemOwned(shopItem))
				{
					unownedBundleDebugInfo.Add(shopItem.ID);
				}
				else
				{
					ownedBundleDebugInfo.Add(shopItem.ID);
				}

			}

			LogService.Log("Bundles", $"Unfiltered and unowned bundles: {{{string.Join(", ", unownedBundleDebugInfo.ToArray())}}}.");
			LogService.Log("Bundles", $"Owned bundles: {{{string.Join(", ", ownedBundleDebugInfo.ToArray())}}}.");

			List<string> noDataBundleDebugInfo = new List<string>(BundleData.Count);
			// Each stored service entry is matched by ID to a shop bundle item. Matched entries
			// get their data copied across; unmatched IDs are gathered into one warning.
			foreach (var data in BundleData)
			{
				ShopItem shopItem = bundleItems.Find(x => x.ID == data.ItemID);
				if (shopItem != null)
				{
					LinkShopItemToData(shopItem, data);
				}
				else
				{
					noDataBundleDebugInfo.Add(data.ItemID);
				}
			}

			if(noDataBundleDebugInfo.Count > 0)
			{
				LogService.LogWarning("Bundles", $"Unable to find the following items in the DB: {{{string.Join(", ", noDataBundleDebugInfo.ToArray())}}}.");
			}
		}

		/// <summary>
		/// Writes service data into the shared ShopItem instance. An ID mismatch logs and changes
		/// nothing. The image is replaced only when a path is present, and the expiry only when
		/// EndDate is above 0.
		/// </summary>
		private static void LinkShopItemToData(ShopItem shopItem, BundleServiceData bundleServiceData)
		{
			if(bundleServiceData.ItemID != shopItem.ID)
			{
				LogService.LogError("Bundles", ZString.Format("Trying to link service data for item '{0}' to shop item '{1}'.", bundleServiceData, shopItem));
				return;
			}

			if(!string.IsNullOrEmpty(bundleServiceData.Signature))
				shopItem.Signature = bundleServiceData.Signature;
			else
				LogService.LogError("Bundles", ZString.Format("{0}({1}) does not have a signature!",shopItem.BundleName, shopItem.ID));

			if (!string.IsNullOrEmpty(bundleServiceData.MainImage))
			{
				shopItem.AdditionalImageParams.ReplaceFirstImageURL(bundleServiceData.MainImage);
			}
			
			if(bundleServiceData.EndDate > 0)
				shopItem.m_ExpiryTime = bundleServiceData.EndDate;
		}

		/// <summary>
		/// Buckets a duration in milliseconds by finding the smallest limit still above it. For 80,
		/// the loop passes 500, 250 and 100, stops at 75 and returns "&lt; 100ms"; 999 stops at 500
		/// and returns "&lt; 1000ms"; 0.5 runs through every limit and returns "&lt; 1ms".
		/// </summary>
		private static string GetTimeParameter(float time)
		{
			if (time >= 1000f)
			{
				return ">= 1000ms";
			}

			float[] limits =
			{
				1000f,
				500f,
				250f,
				100f,
				75f,
				50f,
				25f,
				10f,
				1f,
			};

			int maxLimit = 0;
			for (int i = 1; i < limits.Length; i++)
			{
				if(time >= limits[i])
				{
					break;
				}

				maxLimit = i;
			}

			return ZString.Format("< {0}ms", limits[maxLimit].ToString());
		}

		private static ShopItem.eGender GetConfigGender()
		{
			// With no user loaded, the query falls back to FEMALE after raising a debug assert
			// message.
			if (!Services.Ref.User.Exists)
			{
				DebugAssert.Message("User does not exist, defaulting to female gender for bundle service query.");
				return ShopItem.eGender.FEMALE;
			}

			return Services.User.CurrentConfigGender;
		}

		/// <summary>
		/// Swaps both the list and the apartment map, so each gender's list and map stay paired.
		/// </summary>
		private static void SwappedBundleData()
		{
			List<BundleServiceData> backup = BundleDataLastGender;
			BundleDataLastGender = BundleData;
			BundleData = backup;

			Dictionary<string, string> backup2 = ApartmentInBundlesLastGender;
			ApartmentInBundlesLastGender = ApartmentInBundles;
			ApartmentInBundles = backup2;
		}
		
		internal static void LogQueryError(string message)
		{
			// An empty message ends the text with "."; otherwise the message is appended after a
			// colon.
			LogService.LogError("Bundles", ZString.Format("There was a problem contacting the Bundle service{0}", string.IsNullOrEmpty(message) ? "." : ZString.Format(": {0}.", message)));
		}
	}
}
