using System;
using System.Collections.Generic;

/// <summary>
/// What an item picker shows: which kind of item, which ownership, which tags an item must,
/// may or must not carry. BaseItemPickerDataHolder filters the item list by these.
/// </summary>
public class BaseItemPickerData
{
	public enum PickerType
	{
		None,
		Unknown,
		Avakin,
		Animation,
		AnimationGroup,
		AnimationSet,
		Area,
		Background,
		Badge,
		Bundle,
		Furniture,
		Golem,
		Petkin
	}

	public enum OwnedState
	{
		All,
		Owned,
		Unowned,
		WishList
	}

	/// <summary>
	/// A list of tag names. Callers set a filter to null rather than to an empty TagList.
	/// </summary>
	public class TagList
	{
		public List<string> Tags { get; private set; }

		public TagList(List<string> tags)
		{
			Tags = tags ?? new List<string>();
		}

		public int Count => Tags.Count;

		public bool Contains(string tag)
		{
			return Tags.Contains(tag);
		}
	}

	public OwnedState OwnershipCheck = OwnedState.Owned;

	public bool AllowLevelLockedItems = true;

	public bool AllowHiddenItems;

	public bool IgnoreHiddenForOwnershipCheck = true;

	/// <summary>An item must carry every one of these tags.</summary>
	public TagList RequiredTags;

	/// <summary>Like RequiredTags, for the tab the picker was opened on.</summary>
	public TagList TabRequiredTags;

	/// <summary>An item carrying one of these is shown whatever the other tag filters say.</summary>
	public TagList AlwaysIncludeTags;

	/// <summary>An item must carry at least one of these tags.</summary>
	public TagList RestrictedTags;

	/// <summary>An item carrying one of these tags is left out.</summary>
	public TagList ExcludeTags;
}
