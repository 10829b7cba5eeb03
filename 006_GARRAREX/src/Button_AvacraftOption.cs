using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using Inventory.Interfaces;
using UnityEngine;

/// <summary>
/// A row of the report flow's Avacraft step: one item the reported player wears, picked or not.
/// </summary>
public class Button_AvacraftOption : EnhancedScrollerCellView
{
	/// <summary>
	/// The scroller's entry for one item.
	/// </summary>
	public class ScrollData : iSingleCellInformation
	{
		public const float Size = 160f;

		public IEquipmentItem UgcItem { get; }

		public string CellIdentifier => nameof(Button_AvacraftOption);

		public float CellSize => Size;

		public ScrollData(IEquipmentItem ugcItem)
		{
			UgcItem = ugcItem;
		}
	}

	[SerializeField]
	private GARRAREXImage m_ImgThumbnail;
	[SerializeField]
	private GARRAREXTextMeshProUGUI m_TxtName;
	[SerializeField]
	private GameObject m_Highlight;

	private Action<Button_AvacraftOption> m_OnPressed;

	public IEquipmentItem UgcItem { get; private set; }

	public void Initialise(IEquipmentItem item, bool selected, Action<Button_AvacraftOption> onPressed)
	{
		UgcItem = item;
		m_OnPressed = onPressed;
		if (m_TxtName != null)
		{
			m_TxtName.text = item.Name;
		}
		if (m_ImgThumbnail != null)
		{
			m_ImgThumbnail.LoadImage(item);
		}
		Highlight(selected);
	}

	public void Highlight(bool state)
	{
		if (m_Highlight != null)
		{
			m_Highlight.SetActive(state);
		}
	}

	public void OnBtnPressed()
	{
		m_OnPressed?.Invoke(this);
	}
}
