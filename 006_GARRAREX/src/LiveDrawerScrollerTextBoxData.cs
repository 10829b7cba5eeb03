/*
 * Data for a text row whose height defaults to 224 and whose text colour defaults to #00FF96
 * unless one is passed.
 */
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using UnityEngine;


public class LiveDrawerScrollerTextBoxData : LiveDrawerScrollerBaseData
{
	public Color TextColor { get { return m_TextColor; } }

	protected Color m_TextColor = new Color(0, 1f, 0.588f);    // #00FF96

	public LiveDrawerScrollerTextBoxData(string id, string title, int size = 224, Color? textColor = null)
		: base(id, title)
	{
		m_CellSize = size;
		m_CellIdentifier = "TextBox";
		if(textColor != null)
		{
			m_TextColor = textColor.Value;
		}
	}

	public void SetText(string text)
	{
		// Only the stored title changes; a cell shows it once its Initialise runs again, such as
		// through RefreshCellView.
		m_Title = text;
	}
}
