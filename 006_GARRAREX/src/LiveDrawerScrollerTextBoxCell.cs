/*
 * Text-only row: Initialise tints the name with TextBoxData's TextColor, and the empty
 * ToggleSelected keeps selection from recolouring it.
 */
using UnityEngine;

public class LiveDrawerScrollerTextBoxCell : LiveDrawerScrollerBaseCell
{
	public override void Initialise(LiveDrawerScrollerBaseData data)
	{
		base.Initialise(data);

		var lData = data as LiveDrawerScrollerTextBoxData;
		if (lData != null)
		{
			m_TxtName.color = lData.TextColor;
		}
	}

	public override void ToggleSelected(bool state)
	{

	}
}
