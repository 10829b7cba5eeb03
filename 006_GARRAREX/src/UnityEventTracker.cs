using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Wraps a UI component's UnityEvent, so that listeners are added, removed and invoked through the
/// component (which rebuilds the tracker whenever the event instance changes).
/// </summary>
public class UnityEventTracker<TEvent> where TEvent : UnityEvent
{
	public TEvent Event { get; }

	/// <summary>The listeners added through the tracker and not removed since.</summary>
	private readonly List<UnityAction> m_Calls = new List<UnityAction>();

	public UnityEventTracker(TEvent unityEvent)
	{
		Event = unityEvent;
	}

	public void AddListener(UnityAction call)
	{
		Event.AddListener(call);
		m_Calls.Add(call);
	}

	/// <summary>
	/// With unique, a call already listening is removed first, so it is never added twice.
	/// </summary>
	public void AddListener(UnityAction call, bool unique)
	{
		if (unique)
		{
			Event.RemoveListener(call);
		}

		Event.AddListener(call);
	}

	public void RemoveListener(UnityAction call)
	{
		Event.RemoveListener(call);
		m_Calls.Remove(call);
	}

	public void RemoveAllListeners()
	{
		Event.RemoveAllListeners();
		m_Calls.Clear();
	}

	/// <summary>The listeners set in the inspector and those added at run time.</summary>
	public int GetTotalEventCount() => Event.GetPersistentEventCount() + m_Calls.Count;

	/// <summary>The listener counts, for the UI test tools' description of a component.</summary>
	public Dictionary<string, object> GetStatusDictionary()
	{
		return new Dictionary<string, object>
		{
			{ "persistent", Event.GetPersistentEventCount() },
			{ "runtime", m_Calls.Count },
		};
	}

	public void Invoke()
	{
		Event.Invoke();
	}
}

/// <summary>
/// Wraps a one-argument UnityEvent of a UI component.
/// </summary>
public class UnityEventTracker<TEvent, T> where TEvent : UnityEvent<T>
{
	public TEvent Event { get; }

	/// <summary>The listeners added through the tracker and not removed since.</summary>
	private readonly List<UnityAction<T>> m_Calls = new List<UnityAction<T>>();

	public UnityEventTracker(TEvent unityEvent)
	{
		Event = unityEvent;
	}

	public void AddListener(UnityAction<T> call)
	{
		Event.AddListener(call);
		m_Calls.Add(call);
	}

	/// <summary>
	/// With unique, a call already listening is removed first, so it is never added twice.
	/// </summary>
	public void AddListener(UnityAction<T> call, bool unique)
	{
		if (unique)
		{
			Event.RemoveListener(call);
		}

		Event.AddListener(call);
	}

	public void RemoveListener(UnityAction<T> call)
	{
		Event.RemoveListener(call);
		m_Calls.Remove(call);
	}

	public void RemoveAllListeners()
	{
		Event.RemoveAllListeners();
		m_Calls.Clear();
	}

	/// <summary>The listeners set in the inspector and those added at run time.</summary>
	public int GetTotalEventCount() => Event.GetPersistentEventCount() + m_Calls.Count;

	/// <summary>The listener counts, for the UI test tools' description of a component.</summary>
	public Dictionary<string, object> GetStatusDictionary()
	{
		return new Dictionary<string, object>
		{
			{ "persistent", Event.GetPersistentEventCount() },
			{ "runtime", m_Calls.Count },
		};
	}

	public void Invoke(T value)
	{
		Event.Invoke(value);
	}
}
