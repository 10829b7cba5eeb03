using EnhancedUI.EnhancedScroller;
using GARRAREX;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// Base of the interaction drawer's cells: binds one cell data, paints its selection and passes
/// a press on to the data.
/// </summary>
public class LiveDrawerBaseCell : EnhancedScrollerCellView
{
	protected static readonly Color s_ColUnselected = Color.white;
	protected static readonly Color s_ColSelected = new Color(0f, 1f, 0.588f);

	[SerializeField] protected GARRAREXImage m_ImgSelect;

	protected BaseCellData m_Data;

	public BaseCellData Data => m_Data;

	public virtual void Initialise(BaseCellData data)
	{
		m_Data = data;
	}

	public virtual void ToggleSelected(bool state)
	{
		if (m_ImgSelect != null)
		{
			m_ImgSelect.color = state ? s_ColSelected : s_ColUnselected;
		}
	}

	public void OnBtnPressed()
	{
		m_Data?.TriggerPress();
	}
}
