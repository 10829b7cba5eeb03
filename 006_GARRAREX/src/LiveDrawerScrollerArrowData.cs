/*
 * Describes an arrow row with only an id, an empty title, height 24 and identifier "Arrow".
 */
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using UnityEngine;


public class LiveDrawerScrollerArrowData : LiveDrawerScrollerBaseData
{
	public LiveDrawerScrollerArrowData(string id)
		: base(id, string.Empty)
	{
		m_CellSize = 24;
		m_CellIdentifier = "Arrow";
	}
}
