/*
 * Data for a button row of height 112 with identifier "Button". The arrow shows unless showArrow
 * is passed as false, and Exectute passes this object to the callback through AttemptInvoke.
 */
using System;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using UnityEngine;


public class LiveDrawerScrollerButtonData : LiveDrawerScrollerBaseData
{
	public bool ShowArrow { get { return m_ShowArrow; } }
	
	private bool m_ShowArrow;
	private System.Action<LiveDrawerScrollerButtonData> m_Callback;
	
	public LiveDrawerScrollerButtonData(string id, string title, System.Action<LiveDrawerScrollerButtonData> callback, bool showArrow = true)
		: base(id, title)
	{
		m_CellSize = 112;
		m_CellIdentifier = "Button";
		m_ShowArrow = showArrow;
		m_Callback = callback;
	}

	public override void Exectute()
	{
		m_Callback.AttemptInvoke(this);
	}
}
