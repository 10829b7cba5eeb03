/*
 * Button row whose optional arrow shows when its ButtonData asks for it and hides while the row is
 * selected.
 */
using UnityEngine;

public class LiveDrawerScrollerButtonCell : LiveDrawerScrollerBaseCell
{
	[SerializeField] private GameObject m_Arrow;
	private bool m_ShowArrow;

	public override void Initialise(LiveDrawerScrollerBaseData data)
	{
		base.Initialise(data);
		
		var lData = data as LiveDrawerScrollerButtonData;
		// For data that is not ButtonData, m_ShowArrow keeps its earlier value, false on a new
		// cell.
		if (lData != null)
		{
			m_ShowArrow = lData.ShowArrow;
		}

		m_Arrow.SetActive(m_ShowArrow);
	}

	public override void ToggleSelected(bool state)
	{
		base.ToggleSelected(state);
		if (m_ShowArrow)
		{
			m_Arrow.SetActive(!state);
		}
	}
}
