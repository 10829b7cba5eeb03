using System;
using System.Collections.Generic;

namespace GARRAREX
{
	/// <summary>
	/// The menu side of an entry. An object's entry (Event null) stands for its ItemInteraction and
	/// has one child entry per event of it, kept in step with the interaction's Events list; a
	/// child entry stands for one event. Listeners of DirtyCallback hear when an entry (or, for an
	/// object's entry, one of its children) changed.
	/// </summary>
	public partial class InteractionEntry
	{
		private readonly List<InteractionEntry> m_Children = new List<InteractionEntry>();
		private readonly InteractionEntry m_Parent;
		private string m_DisplayName;
		private string m_SpriteName;

		public InteractionEntry(ItemInteraction interaction)
		{
			Interaction = interaction;
		}

		private InteractionEntry(InteractionEntry parent, BaseInteractionEvent interactionEvent)
		{
			m_Parent = parent;
			Interaction = parent.Interaction;
			Event = interactionEvent;
		}

		public event Action<InteractionEntry> DirtyCallback;

		public ItemInteraction Interaction { get; }
		public BaseInteractionEvent Event { get; }

		/// <summary>What the manager files the entry under: the object the menu stands for.</summary>
		public object UniqueObject => Interaction != null ? Interaction.RootGameObject : Event;

		public ShopItem ShopItem => Interaction != null ? Interaction.Item : null;

		/// <summary>The label: set, else the event's text, else the object's name.</summary>
		public string DisplayName
		{
			get => m_DisplayName ?? (Event != null ? Event.LocalisedText : Interaction?.DisplayName);
			set => m_DisplayName = value;
		}

		/// <summary>The label already run through the text processing (emoji, filters); null to show DisplayName as it is.</summary>
		public string ProcessedDisplayName { get; set; }

		public string SpriteName
		{
			get => m_SpriteName ?? (Event != null ? Event.Icon : Interaction?.SpriteName);
			set => m_SpriteName = value;
		}

		/// <summary>Set once the object's interaction left the manager.</summary>
		public bool Removed { get; set; }

		/// <summary>A request for this entry is under way; it shows a spinner and cannot be pressed.</summary>
		public bool HasActiveSpinner { get; set; }

		/// <summary>Can be pressed: an event's entry when its event is enabled, an object's when one of its children can.</summary>
		public bool Active => Event != null ? Event.Enabled : VisibleChildren.Exists(c => c.Active);

		public bool ShowAsInteractable => Event == null || Event.ShowAsInteractable;

		/// <summary>The children the menu shows, highest priority first.</summary>
		public List<InteractionEntry> VisibleChildren
		{
			get
			{
				SyncChildren();
				List<InteractionEntry> visible = m_Children.FindAll(c => c.Event.Visible);
				visible.Sort((a, b) => b.Event.Priority.CompareTo(a.Event.Priority));
				return visible;
			}
		}

		/// <summary>The children the menu hides now.</summary>
		public List<InteractionEntry> InvisibleEntry
		{
			get
			{
				SyncChildren();
				return m_Children.FindAll(c => !c.Event.Visible);
			}
		}

		public T GetChildEventOfType<T>() where T : BaseInteractionEvent
		{
			InteractionEntry child = GetChildOfType<T>();
			return child != null ? (T)child.Event : null;
		}

		public InteractionEntry GetChildOfType<T>() where T : BaseInteractionEvent
		{
			SyncChildren();
			return m_Children.Find(c => c.Event is T);
		}

		/// <summary>Tells the listeners of this entry, and of its object's entry, that it changed.</summary>
		public void TriggerChange()
		{
			DirtyCallback?.Invoke(this);
			m_Parent?.TriggerChange();
		}

		/// <summary>Brings the event's (or every child's) active state up to date; true when any changed.</summary>
		public bool CheckForActiveChange()
		{
			if (Event != null)
			{
				if (Event.CheckForActiveChange())
				{
					TriggerChange();
					return true;
				}
				return false;
			}
			bool changed = false;
			SyncChildren();
			foreach (InteractionEntry child in m_Children.ToArray())
			{
				changed |= child.CheckForActiveChange();
			}
			return changed;
		}

		public bool IsExecutable()
		{
			return Event != null ? Event.IsExecutable() : VisibleChildren.Count > 0;
		}

		/// <summary>Runs the event; an object's entry runs its first child.</summary>
		public void Execute()
		{
			if (Event != null)
			{
				Event.Execute();
			}
			else
			{
				ExecuteFirstChild();
			}
		}

		public void ExecuteFirstChild()
		{
			List<InteractionEntry> children = VisibleChildren;
			if (children.Count > 0 && children[0].IsExecutable())
			{
				children[0].Execute();
			}
		}

		public void SetEnabled(bool enabled)
		{
			if (Event != null && Event.Enabled != enabled)
			{
				Event.SetEnabled(enabled);
				TriggerChange();
			}
		}

		/// <summary>The child of this event, if the object has it.</summary>
		public InteractionEntry FindChild(BaseInteractionEvent interactionEvent)
		{
			SyncChildren();
			return m_Children.Find(c => c.Event == interactionEvent);
		}

		private void SyncChildren()
		{
			if (Event != null || Interaction == null)
			{
				return;
			}
			List<BaseInteractionEvent> events = Interaction.Events;
			m_Children.RemoveAll(c => !events.Contains(c.Event));
			foreach (BaseInteractionEvent interactionEvent in events)
			{
				if (interactionEvent != null && !m_Children.Exists(c => c.Event == interactionEvent))
				{
					m_Children.Add(new InteractionEntry(this, interactionEvent));
				}
			}
		}
	}
}
