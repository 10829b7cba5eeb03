using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace Brivator
{
	/// <summary>
	/// The player's lifetime counters as the server keeps them (sessions, purchases, mail), read once
	/// per main-scene load by GetPlayerStats and kept up to date by the purchase paths.
	/// </summary>
	[ServiceImplementation]
	public class UserStats
	{
		public int SessionCount { get; private set; }
		public long PurchasesSpentCoins { get; private set; }
		public long PurchasesSpentGems { get; private set; }
		public long PurchasesSpentCrowns { get; private set; }
		public long TapjoyCoinsGiven { get; private set; }
		public int CoinPacksBought { get; private set; }
		public long CoinPacksCoinsEarned { get; private set; }
		public int MailReceived { get; private set; }
		public int MailSent { get; private set; }
		public long MostRecentPurchaseTimestamp { get; private set; }
		public long MostRecentSubscriptionTimestamp { get; private set; }

		/// <summary>Whether the player has ever bought a coin pack.</summary>
		public bool IAPBought => CoinPacksBought > 0;

		/// <summary>Reads the counters from the server; false when the request failed.</summary>
		public async UniTask<bool> GetPlayerStats()
		{
			IWebRequest request = WebServices.UserStatsGet();
			await request.ToUniTask();
			if (!request.IsSuccess)
			{
				return false;
			}
			Read(request.ResponseData);
			return true;
		}

		void Read(Dictionary<string, object> data)
		{
			if (data == null || !data.GetValidEntry("stats", out Dictionary<string, object> stats))
			{
				return;
			}
			stats.GetValidEntry("session_count", out int sessions);
			SessionCount = sessions;
			stats.GetValidEntry("coins_spent", out long coins);
			PurchasesSpentCoins = coins;
			stats.GetValidEntry("gems_spent", out long gems);
			PurchasesSpentGems = gems;
			stats.GetValidEntry("crowns_spent", out long crowns);
			PurchasesSpentCrowns = crowns;
			stats.GetValidEntry("coins_tapjoy", out long tapjoy);
			TapjoyCoinsGiven = tapjoy;
			stats.GetValidEntry("coin_packs", out int packs);
			CoinPacksBought = packs;
			stats.GetValidEntry("coin_packs_coins", out long packCoins);
			CoinPacksCoinsEarned = packCoins;
			stats.GetValidEntry("mail_received", out int received);
			MailReceived = received;
			stats.GetValidEntry("mail_sent", out int sent);
			MailSent = sent;
			stats.GetValidEntry("last_purchase", out long lastPurchase);
			MostRecentPurchaseTimestamp = lastPurchase;
		}

		/// <summary>Counts what a shop purchase cost, by currency.</summary>
		public void UpdateItemPurchased(long coins, long gems, long crowns)
		{
			PurchasesSpentCoins += coins;
			PurchasesSpentGems += gems;
			PurchasesSpentCrowns += crowns;
		}

		/// <summary>Counts a validated coin pack (an IAP answer) and the coins it gave.</summary>
		public void UpdateIAP(Dictionary<string, object> responseData)
		{
			CoinPacksBought++;
			if (responseData != null && responseData.GetValidEntry("coins_awarded", out long coins))
			{
				CoinPacksCoinsEarned += coins;
			}
			UpdateMostRecentIAPTimestamp();
		}

		public void UpdateMostRecentIAPTimestamp()
		{
			MostRecentPurchaseTimestamp = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		public void UpdateMostRecentSubscriptionTimestamp()
		{
			MostRecentSubscriptionTimestamp = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			MostRecentPurchaseTimestamp = MostRecentSubscriptionTimestamp;
		}
	}
}
