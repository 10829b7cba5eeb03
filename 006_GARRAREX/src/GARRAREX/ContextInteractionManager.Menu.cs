using System.Collections.Generic;
using GARRAREX.UI.Panels;

namespace GARRAREX
{
	public partial class ContextInteractionManager
	{
		private Panel_ContextMenu m_Menu;

		/// <summary>The room's menu is up (its panels are in place): it shows the objects registered so far.</summary>
		public void RefreshMenu()
		{
			UpdateMenu();
		}

		/// <summary>The room's menu shows: it is set up at once, before its first (zero-length) tween ends in the Minimised state.</summary>
		private void OnPanelShown(Panel panel)
		{
			if (panel is Panel_ContextMenu menu && m_Menu != menu)
			{
				m_Menu = menu;
				menu.Setup(OnEntrySelected, OnCurrentChanged);
			}
		}

		/// <summary>
		/// Puts the registered objects (other than the player's own avatar) in the room's context menu, the
		/// menu set up once to report its choices here; called whenever one comes or goes.
		/// </summary>
		private void UpdateMenu()
		{
			if (!Services.Ref.UIManager.Exists)
			{
				return;
			}
			Panel_ContextMenu menu = Services.UIManager.Get<Panel_ContextMenu>();
			if (menu == null)
			{
				return;
			}
			if (m_Menu != menu)
			{
				m_Menu = menu;
				menu.Setup(OnEntrySelected, OnCurrentChanged);
			}
			List<InteractionEntry> entries = MenuEntries();
			menu.Initialise(entries);
			if (entries.Count == 0)
			{
				// Nothing left to show (the last one went): the bar closes, as it does when its entry has nothing left.
				menu.ForceMinimise();
			}
		}

		private List<InteractionEntry> MenuEntries()
		{
			var entries = new List<InteractionEntry>();
			var ownAvatar = Services.Ref.LifeClient.Exists && Services.LifeClient.LiveAvatar != null ? Services.LifeClient.LiveAvatar.gameObject : null;
			foreach (InteractionEntry entry in m_Registered.Values)
			{
				if (!entry.Removed && !ReferenceEquals(entry.UniqueObject, ownAvatar) && entry.VisibleChildren.Count > 0)
				{
					entries.Add(entry);
				}
			}
			return entries;
		}

		/// <summary>An entry's popup opened (or closed, with null): the menu has the focus while one is open.</summary>
		private void OnEntrySelected(InteractionEntry entry)
		{
			if (entry != null)
			{
				Focus();
			}
		}

		/// <summary>The menu shows another entry (null once it is minimised).</summary>
		private void OnCurrentChanged(InteractionEntry entry)
		{
			m_Minimised = entry == null;
		}
	}
}
