using System.Collections.Generic;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// How a pushed panel relates to panels already shown. Heads are hidden while the new panel is
	/// up and come back when it is popped; owners carry it as an attachment (it hides with them);
	/// the reference panel places it in render order, OffsetIDX slots above (zero or more) or below
	/// (negative) the reference.
	/// </summary>
	public class PanelRelationships
	{
		/// <summary>
		/// Offsets named by relation; each is the render-order offset from the reference panel.
		/// </summary>
		public enum eRelation
		{
			Other = 1,
		}

		private readonly List<Panel> m_HeadPanels = new List<Panel>();
		private readonly List<Panel> m_OwnerPanels = new List<Panel>();

		public List<Panel> HeadPanels { get { return m_HeadPanels; } }
		public List<Panel> OwnerPanels { get { return m_OwnerPanels; } }
		public Panel ReferencePanel { get; private set; }
		public int ReferenceOffsetIDX { get; private set; }
		public bool ReferenceInsert { get; private set; }

		public PanelRelationships() { }

		/// <summary>
		/// The given panels become the heads: hidden while the pushed panel shows.
		/// </summary>
		public PanelRelationships(params Panel[] heads)
		{
			AddHeads(heads);
		}

		public PanelRelationships AddHeads(params Panel[] heads)
		{
			AddUnique(m_HeadPanels, heads);
			return this;
		}

		public PanelRelationships AddOwners(params Panel[] owners)
		{
			AddUnique(m_OwnerPanels, owners);
			return this;
		}

		public PanelRelationships AddReference(Panel panel, int offsetIDX = 1, bool insert = false)
		{
			ReferencePanel = panel;
			ReferenceOffsetIDX = offsetIDX;
			ReferenceInsert = insert;
			return this;
		}

		public PanelRelationships AddReference(Panel panel, eRelation relation)
		{
			return AddReference(panel, (int)relation);
		}

		private static void AddUnique(List<Panel> list, Panel[] panels)
		{
			if (panels == null)
			{
				return;
			}

			for (int i = 0; i < panels.Length; i++)
			{
				// A missing (null or destroyed) panel is skipped, so the UIManager never relates to it.
				if (panels[i] != null && !list.Contains(panels[i]))
				{
					list.Add(panels[i]);
				}
			}
		}
	}

	/// <summary>
	/// Render-order offsets from a reference panel (PanelRelationships.AddReference): ALL places the
	/// panel above the reference.
	/// </summary>
	public enum ePanelRelationshipType
	{
		ALL = 1,
	}
}
