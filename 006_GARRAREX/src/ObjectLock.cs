using System;
using System.Collections.Generic;
using GARRAREX;

/// <summary>
/// A lock held by any number of objects: the first object in calls lOnLock, removing the last
/// calls lOnUnlock. An object added twice holds it twice. With lLogChanges each change is logged.
/// </summary>
public class ObjectLock
{
	private readonly Action m_OnLock;
	private readonly Action m_OnUnlock;
	private readonly bool m_LogChanges;

	public ObjectLock(Action lOnLock = null, Action lOnUnlock = null, bool lLogChanges = false)
	{
		m_OnLock = lOnLock;
		m_OnUnlock = lOnUnlock;
		m_LogChanges = lLogChanges;
	}

	/// <summary>
	/// The objects holding the lock, in the order they came.
	/// </summary>
	public List<object> Objects { get; } = new List<object>();

	public int Count => Objects.Count;

	public bool IsLocked => Objects.Count > 0;

	public void AddObject(object lObject)
	{
		Objects.Add(lObject);
		if (m_LogChanges)
		{
			LogService.Log("ObjectLock: locked by " + lObject + " (" + Objects.Count + ")");
		}
		if (Objects.Count == 1)
		{
			m_OnLock?.Invoke();
		}
	}

	/// <summary>
	/// Takes one hold of the object away; an object that holds none changes nothing.
	/// </summary>
	public void RemoveObject(object lObject)
	{
		if (!Objects.Remove(lObject))
		{
			return;
		}
		if (m_LogChanges)
		{
			LogService.Log("ObjectLock: released by " + lObject + " (" + Objects.Count + ")");
		}
		if (Objects.Count == 0)
		{
			m_OnUnlock?.Invoke();
		}
	}
}
