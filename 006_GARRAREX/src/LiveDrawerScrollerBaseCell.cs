/*
 * Base cell view for the drawer scroller rows. Initialise keeps the data, names the GameObject
 * "cell_" plus the data's Id and shows its Title, while ToggleSelected colours the select image
 * green or dark grey and the name black or white. A button press runs the data's Exectute.
 * RefreshCellView re-runs the virtual Initialise with the stored data so subclasses redo their own
 * setup.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using TMPro;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;

public class LiveDrawerScrollerBaseCell : EnhancedScrollerCellView
{
	private const string GO_NAME_PREFIX = "cell_{0}";
	protected static Color s_ColUnselectedImg = new Color(0.125f, 0.125f, 0.125f); // #202020
	protected static Color s_ColSelectedImg = new Color(0, 1f, 0.588f);         // #00FF96

	[SerializeField] protected GARRAREXTextMeshProUGUI m_TxtName;
	[SerializeField] protected GARRAREXImage m_ImgSelect;
	protected LiveDrawerScrollerBaseData m_Data;

	virtual public void Initialise(LiveDrawerScrollerBaseData data)
	{
		m_Data = data;
		name = "cell_" + data.Id;

		// Perform cell-specific initialisation after
		if (m_TxtName != null)
		{
			m_TxtName.text = data.Title;
		}
	}

	virtual public void ToggleSelected(bool state)
	{
		if (m_ImgSelect != null)
		{
			m_ImgSelect.color = state ? s_ColSelectedImg : s_ColUnselectedImg;
		}

		if (m_TxtName != null)
		{
			m_TxtName.color = state ? Color.black : Color.white;
		}
	}

	public void OnBtnPressed()
	{
		m_Data.Exectute();
	}

	public override void RefreshCellView()
	{
		base.RefreshCellView();
		Initialise(m_Data);
	}
}
