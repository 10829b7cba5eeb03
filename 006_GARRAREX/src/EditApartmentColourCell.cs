/*
 * Scroller cell for one colour swatch. Setup names the object after the colour's hex string, tints
 * the image, shows or hides the selection marker and stores the callback. OnPressed passes the
 * stored colour back to that callback.
 */
using System;

using UnityEngine;

using Cysharp.Text;

using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;

public class EditApartmentColourCell : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	#region Serialized fields
	[SerializeField]
	private GARRAREXImage m_Image = null;
	
	[SerializeField]
	private GARRAREXImage m_Selected = null;
    #endregion

	#region Methods
	public Action<Color> m_OnPressedEvent = null;

	private Color m_Color = Color.clear;

	public void Setup(Color color, bool selected, Action<Color> onPressed)
	{
		gameObject.name = ZString.Format("{0}_{1}", cellIdentifier, color.ToHexString());

		m_Color = color;

		m_Image.color = color;
		m_Selected.gameObject.SetActive(selected);

		m_OnPressedEvent = onPressed;
    }

    public void OnPressed()
    {
        m_OnPressedEvent.AttemptInvoke(m_Color);
    }
    #endregion
}
