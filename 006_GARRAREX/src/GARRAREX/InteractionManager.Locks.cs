using System.Collections.Generic;

namespace GARRAREX
{
	public partial class InteractionManager
	{
		/// <summary>The locks (by name) holding each kind of avatar interaction off.</summary>
		private readonly Dictionary<AvakinInteractionEvent.State, HashSet<string>> m_InteractionLocks = new Dictionary<AvakinInteractionEvent.State, HashSet<string>>();

		/// <summary>Holds (or releases) one kind of avatar interaction for the lock lockName (ControlLockManager).</summary>
		public void SetInteractionLocked(AvakinInteractionEvent.State state, bool locked, string lockName)
		{
			if (!m_InteractionLocks.TryGetValue(state, out HashSet<string> holders))
			{
				holders = new HashSet<string>();
				m_InteractionLocks[state] = holders;
			}
			if (locked)
			{
				holders.Add(lockName);
			}
			else
			{
				holders.Remove(lockName);
			}
		}

		/// <summary>Whether some lock holds this kind of avatar interaction off.</summary>
		public bool IsInteractionLocked(AvakinInteractionEvent.State state)
		{
			return m_InteractionLocks.TryGetValue(state, out HashSet<string> holders) && holders.Count > 0;
		}
	}
}
