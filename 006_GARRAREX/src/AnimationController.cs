using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays an avakin's animations: its locomotion state and the animation set it uses.
/// </summary>
public class AnimationController : MonoBehaviour
{
	public enum eAnimState
	{
		Idle,
		Walk,
		Run,
		Action,
		Dive
	}

	/// <summary>Called with the name of the set before the change and the name after it.</summary>
	public delegate void OnAnimationSetChanged(string previousAnimSetName, string currentAnimSetName);

	public event OnAnimationSetChanged AnimationSetChanged;

	private eAnimState m_AnimState = eAnimState.Idle;

	public eAnimState AnimState
	{
		get { return m_AnimState; }
		set { m_AnimState = value; }
	}
}
