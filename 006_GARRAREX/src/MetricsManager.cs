using System;
using System.Collections.Generic;
using System.Globalization;
using Brivator.Metrics;
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.WebService;

/// <summary>
/// The game's event metrics. Lockwood events go to the game's own metrics service (queued by
/// WebServices until there is a session); Brivator events go to the outside analytics SDKs that
/// GARRAREXMetrics keeps. It also remembers the market feed entries a player opened by deep link,
/// so that a purchase that follows is credited to the entry.
/// </summary>
[ServiceImplementation]
public class MetricsManager
{
	private static readonly Dictionary<string, string> s_MarketFeedDeepLinks = new Dictionary<string, string>();

	public static void Lockwood(string eventName, Dictionary<string, object> parameters)
	{
		if (string.IsNullOrEmpty(eventName))
		{
			return;
		}
		WebServices.SubmitMetric(eventName, parameters ?? new Dictionary<string, object>());
	}

	/// <summary>
	/// Sends the event to every enabled outside tracker, its values as invariant text.
	/// </summary>
	public static void Brivator(string eventName, Dictionary<string, object> parameters)
	{
		if (string.IsNullOrEmpty(eventName) || !Services.Ref.GARRAREXMetrics.Exists)
		{
			return;
		}
		Dictionary<string, string> lMetaData = null;
		if (parameters != null)
		{
			lMetaData = new Dictionary<string, string>(parameters.Count);
			foreach (KeyValuePair<string, object> lPair in parameters)
			{
				lMetaData[lPair.Key] = Convert.ToString(lPair.Value, CultureInfo.InvariantCulture);
			}
		}
		Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent(eventName, lMetaData);
	}

	public static T Create<T>() where T : MetricEventContainer, new()
	{
		return new T();
	}

	/// <summary>
	/// Remembers that the market feed entry lContentfulId was opened through lDeepLinkUrl.
	/// </summary>
	public static void AddMarketFeedDeepLink(string lDeepLinkUrl, string lContentfulId)
	{
		if (string.IsNullOrEmpty(lDeepLinkUrl) || string.IsNullOrEmpty(lContentfulId))
		{
			return;
		}
		lock (s_MarketFeedDeepLinks)
		{
			s_MarketFeedDeepLinks[lDeepLinkUrl] = lContentfulId;
		}
	}

	/// <summary>
	/// A purchase of lItem (an item id or a deep link): when a remembered deep link names it, the
	/// entry's purchase metric is sent once and the link forgotten.
	/// </summary>
	public static void SendMarketFeedDeepLink(string lItem)
	{
		if (string.IsNullOrEmpty(lItem))
		{
			return;
		}
		string lContentfulId = null;
		lock (s_MarketFeedDeepLinks)
		{
			foreach (KeyValuePair<string, string> lPair in s_MarketFeedDeepLinks)
			{
				if (lPair.Key == lItem || lPair.Key.IndexOf(lItem, StringComparison.Ordinal) >= 0)
				{
					lContentfulId = lPair.Value;
					s_MarketFeedDeepLinks.Remove(lPair.Key);
					break;
				}
			}
		}
		if (lContentfulId != null)
		{
			new FeedMarketFeedPurchase(lContentfulId).Send();
		}
	}
}
