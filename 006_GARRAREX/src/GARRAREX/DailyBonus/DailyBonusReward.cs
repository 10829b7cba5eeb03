using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Async;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.DailyBonus
{
	/// <summary>
	/// What a daily bonus claim gave: currencies ("balance_update") and shop items ("items", each
	/// with its "unique_id"). Initalise fetches the items' shop data so the claim screens can show
	/// them at once.
	/// </summary>
	public class DailyBonusReward
	{
		public Balance Balance { get; }
		public List<string> ItemList { get; } = new List<string>();

		public bool HasBalance => Balance != null;
		public bool HasItemList => ItemList.Count > 0;

		public DailyBonusReward(Dictionary<string, object> data)
		{
			if (data.GetValidEntry("balance_update", out Dictionary<string, object> balance))
			{
				Balance = new Balance(balance);
			}
			if (data.GetValidEntry("items", out Dictionary<string, object>[] items))
			{
				foreach (Dictionary<string, object> item in items)
				{
					if (item.GetValidEntry("unique_id", out string id) && !string.IsNullOrEmpty(id))
					{
						ItemList.Add(id);
					}
				}
			}
		}

		public async UniTask Initalise()
		{
			foreach (string id in ItemList)
			{
				Future<ShopItem> item = Services.Shop.GetItemAsync(id);
				await item.ToUniTask();
			}
		}
	}
}
