using System.Collections;
using System.Collections.Generic;

using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;

using GARRAREX;
using GARRAREX.Utils.Extensions;

namespace Smartfox.Networking.Components
{
	/// <summary>
	/// Holds the shop items an actor registers (its "items" parameter, a list of item ids), for the
	/// panels the actor opens to show them (the level-up panel's rewards). Ids the shop does not
	/// know are skipped.
	/// </summary>
	[NetActorComponent("register_item", 1)]
	public class RegisterItemComponent : NetActorComponent
	{
		private readonly List<string> m_ItemIds = new List<string>();

		public IReadOnlyList<string> ItemIds => m_ItemIds;

		/// <summary>The registered items the shop knows, in the order given.</summary>
		public List<ShopItem> Items
		{
			get
			{
				List<ShopItem> items = new List<ShopItem>(m_ItemIds.Count);
				foreach (string id in m_ItemIds)
				{
					ShopItem item = GARRAREX.Services.Shop.GetItemSync(id);
					if (item != null)
					{
						items.Add(item);
					}
				}
				return items;
			}
		}

		protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
		{
			m_ItemIds.Clear();
			if (lJsonData.GetValidEntry("items", out string[] ids, null) && ids != null)
			{
				m_ItemIds.AddRange(ids);
			}
			yield return null;
		}
	}
}
