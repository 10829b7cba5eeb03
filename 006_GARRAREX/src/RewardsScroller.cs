using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.IAP;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// A row of reward cards for a goody: one per currency and XP kind it gives (its amount over the
/// icon set for that key), then one per shop item (its thumbnail). Cards are reused between
/// Initialise calls; the ones left over are hidden.
/// </summary>
public class RewardsScroller : MonoBehaviour
{
	[Serializable]
	public class RewardIcon
	{
		public string Key;
		public Sprite Icon;
	}

	[SerializeField] private Transform m_Content;
	[SerializeField] private GameObject m_CellPrefab;
	[SerializeField] private List<RewardIcon> m_Icons = new List<RewardIcon>();

	private readonly List<GameObject> m_Cells = new List<GameObject>();

	public void Initialise(StoreGoody goody)
	{
		int used = 0;
		if (goody != null)
		{
			foreach (KeyValuePair<string, int> currency in goody.CurrencyData)
			{
				if (currency.Value > 0)
				{
					SetupCell(used++, currency.Key, currency.Value, null);
				}
			}
			foreach (KeyValuePair<string, int> xp in goody.XPData)
			{
				if (xp.Value > 0)
				{
					SetupCell(used++, xp.Key, xp.Value, null);
				}
			}
			if (goody.HasItems)
			{
				foreach (string itemID in goody.Items)
				{
					ShopItem item = Services.Shop.GetItemSync(itemID);
					if (item != null)
					{
						SetupCell(used++, null, 0, item);
					}
				}
			}
		}

		for (int i = used; i < m_Cells.Count; i++)
		{
			m_Cells[i].SetActive(false);
		}
	}

	private void SetupCell(int index, string key, int amount, ShopItem item)
	{
		if (index >= m_Cells.Count)
		{
			m_Cells.Add(Instantiate(m_CellPrefab, m_Content));
		}
		GameObject cell = m_Cells[index];
		cell.SetActive(true);

		GARRAREXImage icon = cell.GetComponentInChildren<GARRAREXImage>(true);
		GARRAREXTextMeshProUGUI text = cell.GetComponentInChildren<GARRAREXTextMeshProUGUI>(true);
		text.gameObject.SetActive(item == null);
		if (item != null)
		{
			icon.LoadImage(item);
			return;
		}

		text.text = Brivator.Localisation.ConvertNumber(amount);
		RewardIcon rewardIcon = m_Icons.Find(i => i.Key == key);
		icon.overrideSprite = rewardIcon != null ? rewardIcon.Icon : null;
	}
}
