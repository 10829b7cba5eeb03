using System.Collections.Generic;
using GARRAREX;

/// <summary>
/// One action of an object's context menu (talk, add friend, travel, ...). It belongs to the
/// object's ItemInteraction. Active says whether the menu lists it, Enabled whether it can be
/// pressed, ShowAsInteractable whether it looks pressable; visibility tags hide it unless each
/// holds ("sv.name": the local user's server variable is true; "!tag": the tag does not hold).
/// </summary>
public abstract class BaseInteractionEvent
{
	private readonly List<string> m_VisibilityTags = new List<string>();

	protected bool m_Active = true;
	protected bool m_Enabled = true;

	protected BaseInteractionEvent(string text, string icon, ItemInteraction parent)
		: this(text, icon, parent, ItemInteraction.eInteraction.Default)
	{
	}

	protected BaseInteractionEvent(string text, string icon, ItemInteraction parent, ItemInteraction.eInteraction type)
	{
		LocalisedText = text;
		Icon = icon;
		Interaction = parent;
		Type = type;
	}

	/// <summary>The entry's label, already localised.</summary>
	public string LocalisedText { get; set; }
	/// <summary>The entry's icon: a sprite name, or an address GARRAREXImage loads.</summary>
	public string Icon { get; set; }
	public ItemInteraction Interaction { get; }
	public ItemInteraction.eInteraction Type { get; }
	/// <summary>Higher comes first in the menu.</summary>
	public int Priority { get; set; }
	/// <summary>Why the entry cannot run now (set by IsExecutable); null when it can.</summary>
	public LocalisationKey? ToolTip { get; set; }
	public bool ShowAsInteractable { get; set; } = true;

	public bool Active => m_Active;
	public bool Enabled => m_Enabled;

	/// <summary>Listed, and its visibility tags all hold.</summary>
	public bool Visible => m_Active && TagsHold();

	public void SetActive(bool active)
	{
		m_Active = active;
	}

	public void SetEnabled(bool enabled)
	{
		m_Enabled = enabled;
	}

	public void AddVisiblityTags(string tag)
	{
		if (!string.IsNullOrEmpty(tag) && !m_VisibilityTags.Contains(tag))
		{
			m_VisibilityTags.Add(tag);
		}
	}

	/// <summary>Whether pressing it now runs it; an entry that cannot may set ToolTip to say why.</summary>
	public virtual bool IsExecutable()
	{
		return m_Enabled;
	}

	public abstract void Execute();

	/// <summary>Brings Active up to date; true when it changed.</summary>
	public virtual bool CheckForActiveChange()
	{
		return false;
	}

	private bool TagsHold()
	{
		foreach (string tag in m_VisibilityTags)
		{
			bool negate = tag.StartsWith("!");
			string name = negate ? tag.Substring(1) : tag;
			bool holds = name.StartsWith("sv.") && Services.LifeClient.GetUserVar(Services.User.SouqaID, name.Substring(3), false);
			if (holds == negate)
			{
				return false;
			}
		}
		return true;
	}
}
