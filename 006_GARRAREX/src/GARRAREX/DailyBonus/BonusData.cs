/*
 * Builds one day's daily-bonus entry from a server dictionary. The constructor reads the day
 * index, image and placement, an optional balance reward, shop item IDs, the status and the coin
 * cost, and resolves item IDs through the shop service. After construction only the status can
 * change from outside, and SetAvailable and SetIndexName fill in availability and a display label
 * from the status and the day index. A null or empty dictionary leaves every field at its default,
 * so the status is Locked, Items is null and HasMonetary is false.
 */
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;

namespace GARRAREX.DailyBonus
{
	public class BonusData
	{
		/// <summary>
		/// Values match the integer the server sends as status, which the constructor casts
		/// directly.
		/// </summary>
		public enum eStatus
		{
			Locked = 0,
			Claimed = 1,		//this one has been claimed already
			Free = 2,			//this one is free for the user to claim
			Premium = 3,		//use has to pay for it payment on the day it was scheduled for
			Video = 4,
			LockedRaised = 5,
			Expired = 6,		//its day has passed unclaimed
		};

		private Balance						m_Balance;
		/// <summary>
		/// Stays null when the reward has no items, since only ProcessItems creates the list.
		/// </summary>
		private List<string>				m_Items;
		private int							m_Index;
		private string						m_IndexName = string.Empty;
		private bool						m_IsAvailable;
		private bool						m_IsExclusive;
		private bool						m_IsBundleItem;
		private eStatus						m_Status;
		private int							m_CostToBuy;
		private string						m_ImageURL = string.Empty;
		private string						m_placementName = string.Empty;
		
		public Balance Monetary 	{ get { return m_Balance; } }
		public bool HasMonetary		{ get { return (m_Balance != null); } }
		public List<string> Items 	{ get { return m_Items; } }
		public int Index			{ get { return m_Index; } }
		public string IndexName		{ get { return m_IndexName; } }
		public bool IsAvailable		{ get { return m_IsAvailable; } }
        public bool IsClaimed       { get { return m_Status == eStatus.Claimed; } }
		public bool IsExclusive		{ get { return m_IsExclusive; } }
		public bool IsBundleItem  	{ get { return m_IsBundleItem; } }
        public eStatus Status       { get { return m_Status; } internal set { m_Status = value; } }
		public int CostToBuy		{ get { return m_CostToBuy; } }
		public string ImageURL      { get { return m_ImageURL; } }
		
		public string PlacementName { get { return m_placementName; } }

		public BonusData(Dictionary<string, object> data)
		{
			if (data == null || data.Count <= 0)
				return;

			data.GetValidEntry("day", out m_Index);

			Dictionary<string, object> clientData;
			if (data.GetValidEntry("client_data", out clientData) && clientData.Count > 0)
			{
				clientData.GetValidEntry("image_url", out m_ImageURL, null);
				clientData.GetValidEntry("placement", out m_placementName, null);
			}

			Dictionary<string, object> dataTemp;
			if (data.GetValidEntry("game_rewards", out dataTemp))
			{
				Dictionary<string, object> balanceUpdate;
				if (dataTemp.GetValidEntry("balance_update", out balanceUpdate))
				{
					m_Balance = new Balance(balanceUpdate);
				}

				Dictionary<string, object>[] items;
				if (dataTemp.GetValidEntry("items", out items) && items.Length > 0)
				{
					ProcessItems(items);
				}
			}
			
			int iStatus = 0;
			if (data.GetValidEntry("status", out iStatus))
			{
				// The integer is converted as it stands, so a status of 2 gives Free.
				m_Status = (eStatus) System.Enum.ToObject(typeof(eStatus), iStatus);
			}
			else
			{
				m_Status = eStatus.Locked;
			}

			if (data.GetValidEntry("cost", out dataTemp))
			{
				// Only a coins entry inside cost sets the price; without it CostToBuy stays 0, and
				// a value of -50 becomes 50.
				if (dataTemp.GetValidEntry("coins", out m_CostToBuy))
				{
					//just in case it's been passed in as a negative, coins shouldn't be written with a minus symbol
					//will do our own maths on it when we check if we have enough coins to pay this bonus
					m_CostToBuy = System.Math.Abs(m_CostToBuy);
				}
			}
			
			// A Premium day with no price is only logged, and the object is still built with a
			// cost of 0.
			if (m_Status == eStatus.Premium && m_CostToBuy <= 0)
			{
				LogService.LogError(ZString.Format("Error : Index:({0}) cannot be type eClaimType.Purchase without having a claim price", m_Index));
			}
		}

		/// <summary>
		/// Bundles go to the front and their contents to the end, so A followed by bundle B holding
		/// x and y yields [B, A, x, y]. A missing or empty unique_id is skipped silently, and an ID
		/// the shop does not know is logged and skipped.
		/// </summary>
		private void ProcessItems(Dictionary<string, object>[] items)
		{
			m_Items = new List<string>(items.Length);

			ShopItem item = null;
			string itemUID = string.Empty;
			
			for (int iItem = 0; iItem < items.Length; ++iItem)
			{
				if (items[iItem].GetValidEntry("unique_id", out itemUID) &&
					!string.IsNullOrEmpty(itemUID))
				{
					item = Services.Shop.GetItemSync(itemUID);
					if (item != null)
					{
						if (item.IsBundle)
						{
							m_IsBundleItem = true;
							// With several bundles the last one decides this flag, and it also
							// ends up first because each bundle is inserted at index 0.
							m_IsExclusive = item.Hidden;
							m_Items.Insert(0, itemUID);
							if (item.BundleItems != null && item.BundleItems.Count > 0)
							{
								for (int i = 0; i < item.BundleItems.Count; ++i)
								{
									m_Items.Add(item.BundleItems[i]);
								}
							}
						}
						else
						{
							m_Items.Add(itemUID);
						}
					}
					else
					{
						LogService.LogError(ZString.Format("Error: DailyBonusData:ProcessItems - {0} - item id isn't available in the current DB", itemUID));
					}
				}
			}
		}
		
		internal void SetAvailable(bool isAvailable)
		{
			// Only a day that is neither Claimed nor Locked can be available, so a false argument
			// always clears the flag, while true still makes statuses such as Expired available.
			m_IsAvailable = (IsClaimed == false && m_Status != eStatus.Locked) && isAvailable;
		}

		internal void SetIndexName(string name)
		{
			// Labels use the one-based day, so an index of 2 shows as 3, and a localised key has
			// <IDX> replaced by that number.
			if (Brivator.Localisation.IsKeyLocalised(name))
			{
				m_IndexName = Brivator.Localisation.GetTextWithReplacements(name, new KeyValuePair<string, string>("<IDX>", (m_Index + 1).ToString()));
			}
			else
			{
				// Otherwise the label is number, space, name, so index 2 with "Day" gives "3 Day";
				// the using block releases the builder's buffer.
				using (Utf16ValueStringBuilder stringBuilder = ZString.CreateStringBuilder(false))
				{
					stringBuilder.Append(m_Index + 1);
					stringBuilder.Append(' ');
					stringBuilder.Append(name);

					m_IndexName = stringBuilder.ToString();
				}
			}
		}
		
		
	}
}
