using System.Collections.Generic;

namespace GARRAREX
{
	/// <summary>
	/// The objects that have a context menu, each filed under the object its menu stands for.
	/// OnInteractionUpdated is called whenever one comes, goes or changes.
	/// </summary>
	public partial class ContextInteractionManager
	{
		private readonly Dictionary<object, InteractionEntry> m_Registered = new Dictionary<object, InteractionEntry>();

		/// <summary>The live screen's side panel, which the menu keeps clear of.</summary>
		public SidePanelInfo LiveSidePanel { get; set; }

		public void Register(ItemInteraction interaction)
		{
			InteractionEntry entry = new InteractionEntry(interaction);
			if (m_Registered.TryGetValue(entry.UniqueObject, out InteractionEntry previous))
			{
				previous.Removed = true;
			}
			m_Registered[entry.UniqueObject] = entry;
			OnInteractionUpdated?.Invoke();
			UpdateMenu();
		}

		public void Unregister(ItemInteraction interaction)
		{
			foreach (KeyValuePair<object, InteractionEntry> pair in m_Registered)
			{
				if (pair.Value.Interaction == interaction)
				{
					pair.Value.Removed = true;
					m_Registered.Remove(pair.Key);
					OnInteractionUpdated?.Invoke();
					UpdateMenu();
					return;
				}
			}
		}

		/// <summary>The object's name or picture changed: its entry tells its listeners.</summary>
		public void Refresh(ItemInteraction interaction)
		{
			foreach (InteractionEntry entry in m_Registered.Values)
			{
				if (entry.Interaction == interaction)
				{
					entry.TriggerChange();
					return;
				}
			}
		}

		/// <summary>The entry filed under this object; null when it has none.</summary>
		public InteractionEntry GetRegistered(object uniqueObject)
		{
			return uniqueObject != null && m_Registered.TryGetValue(uniqueObject, out InteractionEntry entry) ? entry : null;
		}

		/// <summary>The entry of one event of a registered object; null when either is not there.</summary>
		public InteractionEntry GetInteraction(ItemInteraction interaction, BaseInteractionEvent interactionEvent)
		{
			if (interaction == null)
			{
				return null;
			}
			InteractionEntry entry = GetRegistered(interaction.RootGameObject);
			return entry?.FindChild(interactionEvent);
		}

		/// <summary>The entries of every registered object's events of type T.</summary>
		public IEnumerable<InteractionEntry> GetAllInteractions<T>() where T : BaseInteractionEvent
		{
			foreach (InteractionEntry entry in new List<InteractionEntry>(m_Registered.Values))
			{
				foreach (InteractionEntry child in entry.VisibleChildren)
				{
					if (child.Event is T)
					{
						yield return child;
					}
				}
				foreach (InteractionEntry child in entry.InvisibleEntry)
				{
					if (child.Event is T)
					{
						yield return child;
					}
				}
			}
		}
	}
}
