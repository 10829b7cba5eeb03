/*
 * Row whose selection look is inverted: the base ToggleSelected receives the negated state. The
 * select image and name text are then recoloured green when state is false and grey when it is
 * true, replacing the base colours.
 */
using UnityEngine;
using GARRAREX.UI.Components;

public class LiveDrawerScrollerHideAvakinCell : LiveDrawerScrollerBaseCell
{
    private static Color Selected = new Color(0f, 1f, 0.588f);         // #00FF96
    private static Color Unselected = new Color(0.3f, 0.3f, 0.3f);      // #4D4D4D

    public override void Initialise(LiveDrawerScrollerBaseData data)
    {
	    base.Initialise(data);
    }

    public override void ToggleSelected(bool state)
    {
        base.ToggleSelected(!state);

        if (m_ImgSelect != null)
        {
	        m_ImgSelect.color = !state ? Selected : Unselected;
	        m_TxtName.color = !state ? Selected : Unselected;
        }
    }
}
