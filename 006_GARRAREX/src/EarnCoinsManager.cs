using System.Collections.Generic;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// The earn-coins offers: after login it reads the EarnCoinsConfig entry and keeps the cells of
	/// the offers this player and platform can take.
	/// </summary>
	public class EarnCoinsManager : MonoBehaviour
	{
		/// <summary>
		/// The offer types, as the configuration's Type strings name them.
		/// </summary>
		public enum EarnCoinsType
		{
			None,
			MysteryBox,
			FyberOfferWall,
			TapJoyOfferWall,
			AyetOfferWall,
			RewardSpinner,
			MoPubVideoOffer,
			AudioMobOffer,
			VerifyEmail,
			LinkIOS,
			LinkApple,
			LinkGP,
			ReferralInvite,
			Deeplink
		}

		readonly List<EarnCoinsCellData> m_DataList = new List<EarnCoinsCellData>();

		/// <summary>
		/// The cells of the offers included by the last SetupDataList, in configuration order.
		/// </summary>
		public List<EarnCoinsCellData> DataList => m_DataList;

		/// <summary>
		/// True when the configuration offers an AudioMob reward on this platform.
		/// </summary>
		public bool AudioMobShowReward { get; private set; }

		void Awake()
		{
			ServiceLocator.Instance.RegisterInstance(this);
		}

		void OnDestroy()
		{
			ServiceLocator.Instance.UnregisterInstance(this);
		}

		/// <summary>
		/// Rebuilds the cells from the configuration; an entry is kept when IncludeCell says so.
		/// </summary>
		public void SetupDataList()
		{
			m_DataList.Clear();
			AudioMobShowReward = false;
			EarnCoinsConfig lConfig = EarnCoinsConfig.GetRestrictEntry();
			if (lConfig?.EarnCoinData == null)
			{
				return;
			}
			foreach (EarnCoinsConfig.EntryConfig lEntry in lConfig.EarnCoinData)
			{
				if (lEntry == null || !lEntry.IncludeCell())
				{
					continue;
				}
				if (lEntry.EnumType == EarnCoinsType.AudioMobOffer)
				{
					AudioMobShowReward = true;
				}
				m_DataList.Add(new EarnCoinsCellData(lEntry));
			}
		}

		/// <summary>
		/// Drops the cells of one offer type, such as an account link the player has just made.
		/// </summary>
		public void RemoveEntry(EarnCoinsType type)
		{
			m_DataList.RemoveAll(lData => lData.Type == type);
		}
	}
}
