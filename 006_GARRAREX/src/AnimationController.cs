using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays an avakin's animations: its locomotion state and the animation set it uses.
/// </summary>
public partial class AnimationController : MonoBehaviour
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

	/// <summary>One pushed animation set: the set, its priority and its place in the push order.</summary>
	private class AnimationSetEntry
	{
		public int Id;
		public string AnimSet;
		public int Priority;
	}

	private eAnimState m_AnimState = eAnimState.Idle;
	private bool m_IsSwimming;
	private readonly List<AnimationSetEntry> m_AnimationSets = new List<AnimationSetEntry>();
	private int m_NextAnimationSetId;
	private readonly HashSet<int> m_AnimLocks = new HashSet<int>();
	private int m_NextAnimLockId;

	/// <summary>Told the new locomotion state when it changes.</summary>
	public event Action<eAnimState> AnimStateChange;

	public event Action<bool> IsSwimmingChanged;

	/// <summary>The set in use: the highest priority pushed, the latest of equals; null with none.</summary>
	public string m_CurrentAnimSet;

	[SerializeField] private Transform m_HeadBone;

	public Transform HeadBone => m_HeadBone != null ? m_HeadBone : transform;

	public eAnimState AnimState
	{
		get { return m_AnimState; }
		set { SetAnimationState(value); }
	}

	public bool IsSwimming
	{
		get { return m_IsSwimming; }
		set
		{
			if (m_IsSwimming == value)
			{
				return;
			}
			m_IsSwimming = value;
			IsSwimmingChanged?.Invoke(value);
		}
	}

	/// <summary>Sets the locomotion state; listeners hear a change unless notify is false.</summary>
	public void SetAnimationState(eAnimState state, bool notify = true)
	{
		if (m_AnimState == state)
		{
			return;
		}
		m_AnimState = state;
		if (notify)
		{
			AnimStateChange?.Invoke(state);
		}
	}

	public void IdleAnimation(float blendTime, float offsetTime = 0f)
	{
		SetAnimationState(eAnimState.Idle);
	}

	public void WalkAnimation(float blendTime, float offsetTime = 0f)
	{
		SetAnimationState(eAnimState.Walk);
	}

	public void RunAnimation(float blendTime, float offsetTime = 0f)
	{
		SetAnimationState(eAnimState.Run);
	}

	/// <summary>True while anybody holds an animation lock (the player may not change the avatar's animation).</summary>
	public bool LockAnims => m_AnimLocks.Count > 0;

	/// <summary>Takes a lock on the avatar's animations; the id it returns gives it back (UnsetLockAnims).</summary>
	public int SetLockAnims()
	{
		int id = m_NextAnimLockId++;
		m_AnimLocks.Add(id);
		return id;
	}

	public void UnsetLockAnims(int lockId)
	{
		m_AnimLocks.Remove(lockId);
	}

	/// <summary>Adds an animation set with its priority; the id it returns takes it out again (PopAnimationSet).</summary>
	public int PushAnimationSet(string animSet, int priority)
	{
		int id = ++m_NextAnimationSetId;
		m_AnimationSets.Add(new AnimationSetEntry { Id = id, AnimSet = animSet, Priority = priority });
		UpdateCurrentAnimationSet();
		return id;
	}

	public void PopAnimationSet(int id)
	{
		if (m_AnimationSets.RemoveAll(entry => entry.Id == id) > 0)
		{
			UpdateCurrentAnimationSet();
		}
	}

	private void UpdateCurrentAnimationSet()
	{
		AnimationSetEntry top = null;
		foreach (AnimationSetEntry entry in m_AnimationSets)
		{
			if (top == null || entry.Priority >= top.Priority)
			{
				top = entry;
			}
		}
		string previous = m_CurrentAnimSet;
		m_CurrentAnimSet = top?.AnimSet;
		if (previous != m_CurrentAnimSet)
		{
			AnimationSetChanged?.Invoke(previous, m_CurrentAnimSet);
		}
	}
}
