using GARRAREX;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// An interaction (animation item) cell of the interaction drawer: its name, and a lock shown
/// until the player owns the item (RefreshOwnership once a purchase completes).
/// </summary>
public class LiveDrawerInteractionCell : LiveDrawerBaseCell
{
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
	[SerializeField] private GameObject m_Lock;

	public bool IsOwned { get; private set; }

	public override void Initialise(BaseCellData data)
	{
		base.Initialise(data);
		if (m_TxtName != null && data != null)
		{
			// An animation item's cell shows the item's name; its id names the cell.
			m_TxtName.text = (data as TypedCellData<ShopItem>)?.Data?.Name ?? data.Id;
		}
	}

	public void RefreshOwnership(bool owned)
	{
		IsOwned = owned;
		if (m_Lock != null)
		{
			m_Lock.SetActive(!owned);
		}
	}
}
