/*
 * Holds the event names and category used for bundle metrics, plus counters shared across the
 * bundle flow. RecordEvent writes each event as two log lines through LogService. GetPriceBanding
 * turns a cost into a bucket label. BundlesService sets QueryStartTime just before its web request
 * and reads it afterwards to time the request.
 */
using UnityEngine;
using Cysharp.Text;

namespace GARRAREX.BundlesService
{
	public static class BundleMetrics
	{
		public static readonly string CategoryName = "Bundles";
		
		public static readonly string Opened = "Opened";
		public static readonly string DeeplinkedTo = "DeeplinkedTo";
		public static readonly string NumberServed = "NumberServed";
		
		public static readonly string Selected = "Selected_v2";
		public static readonly string ViewedBeforeSelection = "ViewedBeforeSelection";
		public static readonly string SelectedBeforePurchase = "SelectedBeforePurchase";
		
		public static readonly string ToggleView = "ToggleView";
		public static readonly string ItemPressed = "ItemPressed_v2";
		public static readonly string PurchasedPressed = "PurchasedPressed_v2";
		
		public static readonly string SingleItemToggle = "SingleItemToggle_v2";
		public static readonly string Purchased = "Purchased_v2";
		public static readonly string ServiceQueried = "ServiceQueried";

		public static int SelectionCountBeforePurchase = 0;
		public static int SelectionPosition = 0;

		/// <summary>
		/// Set from Time.time, in seconds, right before the service request. The caller subtracts
		/// it from the later Time.time and multiplies by 1000 to get milliseconds.
		/// </summary>
		public static float QueryStartTime = 0f;
		
		/// <summary>
		/// Both lines go to the "Bundles" log tag. The first line carries the category and the
		/// event name with a "Bundles_" prefix. The second line carries the two parameters and the
		/// value.
		/// </summary>
		public static void RecordEvent(string eventName, string param1, string param2 = null, long value = 0L)
		{
			LogService.Log("Bundles", ZString.Format("Bundle Metric - {0}, Bundles_{1}", CategoryName, eventName));
			LogService.Log("Bundles", ZString.Format("Bundle Metric - {0}, {1}, {2}", param1, param2, value.ToString()));
		}

		public static string GetPriceBanding(int cost)
		{
			int[] priceBandings = new int[] {
				100,
				200,
				300,
				400,
				500,
				750,
				1000,
				1250,
				1500,
				1750,
				2000,
				2500,
				3000,
				4000,
				5000,
				7500,
				10000,
				15000,
				20000
			};

			int priceBand;
			// Linear scan over ascending bounds, returning the first bound strictly above cost.
			// For example, 600 gives "< 750", 100 gives "< 200", and a negative cost gives "<
			// 100".
			for (priceBand = 0; priceBand < priceBandings.Length; priceBand++)
			{
				if (cost < priceBandings[priceBand])
				{
					return ZString.Format("< {0}", priceBandings[priceBand]);
				}
			}

			// Reached only when cost is at least the last bound, so 20000 and anything above gives
			// ">= 20000".
			return ZString.Format(">= {0}", priceBandings[^1]);
		}
	}
}
