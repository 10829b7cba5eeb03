using System;

/// <summary>
/// Points in the game's run that automated tests wait for (the SmartFox handlers hooked, the
/// player in a room). Emit tells the listeners; with none it does nothing.
/// </summary>
public static class TestEvents
{
	public enum Event
	{
		SFSEventsHooked,
		SFSEventsUnhooked,
		PlayerEntersRoom
	}

	public static event Action<Event> OnEvent;

	public static void Emit(Event lEvent)
	{
		OnEvent?.Invoke(lEvent);
	}
}
