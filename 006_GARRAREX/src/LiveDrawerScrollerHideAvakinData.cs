/*
 * Data for a row of height 100 with identifier "HideAvakin". Exectute passes this object to the
 * callback, and ToggleSelected is a public delegate not assigned here.
 */
using System;
using GARRAREX.Utils.Extensions;

public class LiveDrawerScrollerHideAvakinData : LiveDrawerScrollerBaseData
{
	private Action<LiveDrawerScrollerHideAvakinData> m_Callback;
	public Action<bool> ToggleSelected;
	
	public LiveDrawerScrollerHideAvakinData(string id, string name, Action<LiveDrawerScrollerHideAvakinData> callback)
		: base(id, name)
	{
		m_CellSize = 100;
		m_CellIdentifier = "HideAvakin";
		m_Callback = callback;
	}
	
	public override void Exectute()
	{
		m_Callback.AttemptInvoke(this);
	}
}
