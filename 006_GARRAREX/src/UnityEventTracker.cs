using UnityEngine.Events;

/// <summary>
/// Wraps a UI component's UnityEvent, so that listeners are added, removed and invoked through the
/// component (which rebuilds the tracker whenever the event instance changes).
/// </summary>
public class UnityEventTracker<TEvent> where TEvent : UnityEvent
{
	public TEvent Event { get; }

	public UnityEventTracker(TEvent unityEvent)
	{
		Event = unityEvent;
	}

	public void AddListener(UnityAction call)
	{
		Event.AddListener(call);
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
	}

	public void RemoveAllListeners()
	{
		Event.RemoveAllListeners();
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

	public UnityEventTracker(TEvent unityEvent)
	{
		Event = unityEvent;
	}

	public void AddListener(UnityAction<T> call)
	{
		Event.AddListener(call);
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
	}

	public void RemoveAllListeners()
	{
		Event.RemoveAllListeners();
	}

	public void Invoke(T value)
	{
		Event.Invoke(value);
	}
}
