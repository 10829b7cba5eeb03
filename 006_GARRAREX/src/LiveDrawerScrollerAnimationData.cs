/*
 * Holds what an animation row needs: the AnimationItem, a loop flag and an optional left icon
 * name, with the row id and title taken from the item's ItemBundle. ToggleSelected and
 * UpdateProgressCircle are filled in by the cell's Initialise, and Exectute hands this object to
 * the constructor's callback.
 */
using System;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using UnityEngine;


public class LiveDrawerScrollerAnimationData : LiveDrawerScrollerBaseData
{
	public AnimationItem Item { get { return m_Item; } }
	public bool Loop { get { return m_Loop; } }
	public string LeftIconName { get { return m_LeftIconName; } }
	public System.Action<bool> ToggleSelected;
	public System.Action<AnimationState> UpdateProgressCircle;

	private AnimationItem m_Item;
	private Action<LiveDrawerScrollerAnimationData> m_Callback;
	private bool m_Loop;
	private string m_LeftIconName;
	
	public LiveDrawerScrollerAnimationData(AnimationItem item, System.Action<LiveDrawerScrollerAnimationData> callback, bool loop, string leftIcon = null)
		: base(item.ItemBundle.ID, item.ItemBundle.Name)
	{
		m_CellSize = 112;
		m_CellIdentifier = "Animation";

		m_Item = item;
		m_Callback = callback;
		m_Loop = loop;
		m_LeftIconName = leftIcon;
	}

	public override void Exectute()
	{
		m_Callback.AttemptInvoke(this);
	}
}
