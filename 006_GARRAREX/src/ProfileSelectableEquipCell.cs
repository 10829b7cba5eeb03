using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// A profile grid cell for a shop item that can be equipped (background, petkin, pose): it shows a
/// lock while the item is not owned and a marker while it is equipped.
/// </summary>
public class ProfileSelectableEquipCell : ProfileSelectableBaseCell
{
	[SerializeField]
	private GARRAREXImage m_ImgThumbnail;
	[SerializeField]
	private GameObject m_Lock;
	[SerializeField]
	private GameObject m_PriceTag;
	[SerializeField]
	private GARRAREXImage m_ImgEquipped;

	public override void Initialise(ProfileBaseSelectableData data)
	{
		base.Initialise(data);
		ProfileSelectableData<ItemOwnedStatus> itemData = data as ProfileSelectableData<ItemOwnedStatus>;
		if (itemData != null && itemData.Data != null)
		{
			ShopItem item = itemData.Data.GetItem();
			if (m_ImgThumbnail != null && item != null)
			{
				m_ImgThumbnail.LoadImage(item);
			}
			ToggleLock(!itemData.Data.Owned, !itemData.Data.Owned);
		}
	}

	/// <summary>
	/// The equipped marker shows the given icon; an empty path or false hides it.
	/// </summary>
	public void ToggleEquipped(bool equipped, string iconPath)
	{
		if (m_ImgEquipped == null)
		{
			return;
		}
		bool show = equipped && !string.IsNullOrEmpty(iconPath);
		if (show)
		{
			m_ImgEquipped.LoadImage(iconPath);
		}
		m_ImgEquipped.gameObject.SetActive(show);
	}

	public void ToggleLock(bool locked, bool showPrice)
	{
		if (m_Lock != null)
		{
			m_Lock.SetActive(locked);
		}
		if (m_PriceTag != null)
		{
			m_PriceTag.SetActive(showPrice);
		}
	}
}
