using EnhancedUI.EnhancedScroller;
using GARRAREX;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// A profile grid cell for a shop item (an apartment, an outfit…): the item's thumbnail, a
/// frame while it is the selected one and a star while it is among the favourites. The cell is
/// named by the item's id, which is how the panel finds it again (GetTypedCell).
/// </summary>
public class ProfileFaveShopItemCell : EnhancedScrollerCellView
{
	[SerializeField] private GARRAREXImage m_ImgThumbnail = null;
	[SerializeField] private GameObject m_Selected = null;
	[SerializeField] private GameObject m_Favourite = null;

	public void Initialise(ProfileBaseSelectableData data)
	{
		name = data.Id;
		ShopItem item = Services.Ref.Shop.Exists ? Services.Shop.GetItemSync(data.Id) : null;
		if (item != null)
		{
			m_ImgThumbnail.LoadImage(item);
		}
	}

	public void ToggleSelected(bool selected)
	{
		m_Selected.SetActive(selected);
	}

	public void ToggleFavourite(bool favourite)
	{
		m_Favourite.SetActive(favourite);
	}
}
