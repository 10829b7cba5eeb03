using System;
using System.Collections.Generic;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;

/// <summary>
/// One row of a filter screen's list: which cell view shows it (CellIdentifier), its height and
/// the id the screen knows it by.
/// </summary>
public class FilterCellBaseData : iSingleCellInformation
{
	public string CellIdentifier { get; }

	public float CellSize { get; set; }

	public string Id { get; }

	public FilterCellBaseData(string cellIdentifier, float cellSize, string id)
	{
		CellIdentifier = cellIdentifier;
		CellSize = cellSize;
		Id = id;
	}
}

/// <summary>
/// A row that opens to show content rows: its title, icon, and the names of the options chosen in
/// it, which its cell shows while it is closed.
/// </summary>
public class FilterCellBaseParentData : FilterCellBaseData
{
	public string TitleKey { get; }

	public string IconPath { get; }

	public bool LocaliseTitle = true;

	/// <summary>The names of the chosen options, comma separated.</summary>
	public string ActiveText { get; private set; } = string.Empty;

	/// <summary>The shown cell's hook: it hears each new ActiveText.</summary>
	public Action<string> OnActiveTextChanged;

	/// <summary>Forgets the chosen options' names.</summary>
	public Action ClearActiveText { get; }

	/// <summary>Called with the row's id when the row is pressed.</summary>
	public Action<string> OnPressed { get; private set; }

	public FilterCellBaseParentData(string cellIdentifier, float cellSize, string id, string titleKey, string iconPath) : base(cellIdentifier, cellSize, id)
	{
		TitleKey = titleKey;
		IconPath = iconPath;
		ClearActiveText = () => RecieveTextUpdate(string.Empty);
	}

	public void SetupCallback(Action<string> onPressed)
	{
		OnPressed = onPressed;
	}

	public void RecieveTextUpdate(string activeText)
	{
		ActiveText = activeText ?? string.Empty;
		OnActiveTextChanged.AttemptInvoke(ActiveText);
	}

	/// <summary>Adds the rows shown while this one is open, after it.</summary>
	public virtual void ShowContentCells(ref List<FilterCellBaseData> cells)
	{
	}
}

/// <summary>A row that opens onto the options of a list filter.</summary>
public class FilterCellListParentData : FilterCellBaseParentData
{
	public FilterCellListData ContentCell;

	public FilterCellListParentData(string cellIdentifier, float cellSize, string id, string titleKey, string iconPath) : base(cellIdentifier, cellSize, id, titleKey, iconPath)
	{
	}

	/// <summary>Shows the chosen options' names (their localisation keys where given, by position).</summary>
	public void SetupActiveFilters(Dictionary<string, bool> elements, List<string> elementsLoca)
	{
		RecieveTextUpdate(FilterCellListData.GetActiveNames(elements, elementsLoca));
	}

	public override void ShowContentCells(ref List<FilterCellBaseData> cells)
	{
		if (ContentCell != null)
		{
			cells.Add(ContentCell);
		}
	}
}

/// <summary>A row that opens onto a two-option (A/B) filter.</summary>
public class FilterCellABParentData : FilterCellBaseParentData
{
	public FilterCellABData ContentCell;

	public FilterCellABParentData(string cellIdentifier, float cellSize, string id, string titleKey, string iconPath) : base(cellIdentifier, cellSize, id, titleKey, iconPath)
	{
		ContentCell = null;
	}

	public override void ShowContentCells(ref List<FilterCellBaseData> cells)
	{
		if (ContentCell != null)
		{
			cells.Add(ContentCell);
		}
	}
}

/// <summary>
/// The options of a list filter, shown under their parent row; choosing one updates the parent's
/// text and tells the screen.
/// </summary>
public class FilterCellListData : FilterCellBaseData
{
	public ListFilterData FilterData;

	/// <summary>Called with the option's new state and its key when an option is pressed.</summary>
	public Action<bool, string> UpdateFilterTag;

	/// <summary>Hands the parent row the chosen options' names.</summary>
	public Action<string> UpdateActiveText { get; }

	public FilterCellListData(string cellIdentifier, float cellSize, string id, Action<string> updateActiveText) : base(cellIdentifier, cellSize, id)
	{
		UpdateActiveText = updateActiveText;
	}

	/// <summary>Turns the option on or off and tells the parent and the screen.</summary>
	public void Toggle(string key)
	{
		if (FilterData == null || !FilterData.Elements.TryGetValue(key, out bool on))
		{
			return;
		}

		FilterData.Elements[key] = !on;
		UpdateActiveText.AttemptInvoke(GetActiveNames(FilterData.Elements, FilterData.ElementsLoca));
		UpdateFilterTag.AttemptInvoke(!on, key);
	}

	/// <summary>The names of the options that are on, comma separated, localised where a key is given.</summary>
	public static string GetActiveNames(Dictionary<string, bool> elements, List<string> elementsLoca)
	{
		if (elements == null)
		{
			return string.Empty;
		}

		bool useLoca = elementsLoca != null && elementsLoca.Count == elements.Count;
		var names = new List<string>();
		int index = 0;
		foreach (KeyValuePair<string, bool> element in elements)
		{
			if (element.Value)
			{
				names.Add(useLoca ? Brivator.Localisation.GetText(elementsLoca[index]) : element.Key);
			}
			index++;
		}

		return string.Join(", ", names);
	}
}

/// <summary>A filter that is on or off, in one row.</summary>
public class FilterCellToggleData : FilterCellBaseData
{
	public ToggleFilterData FilterData { get; }

	/// <summary>Called with the new state and the title key when the row is pressed.</summary>
	public Action<bool, string> OnToggled { get; private set; }

	public FilterCellToggleData(string cellIdentifier, float cellSize, string id, ToggleFilterData filterData) : base(cellIdentifier, cellSize, id)
	{
		FilterData = filterData;
	}

	public void SetupCallback(Action<bool, string> onToggled)
	{
		OnToggled = onToggled;
	}

	public void Toggle()
	{
		FilterData.Active = !FilterData.Active;
		OnToggled.AttemptInvoke(FilterData.Active, FilterData.TitleKey);
	}
}

/// <summary>A filter of two options, A and B, either, both or neither chosen (ABFilterCell).</summary>
public class FilterCellABData : FilterCellBaseData
{
	/// <summary>Whether the row's bottom line shows.</summary>
	public bool Last;

	public string ABtnTextKey;

	public string BBtnTextKey;

	public ABFilterState state = ABFilterState.DEFAULT;

	/// <summary>Hands the parent row the chosen options' names.</summary>
	public Action<string> UpdateActiveNames;

	/// <summary>Called with this data and the change in the count of chosen options.</summary>
	public Action<FilterCellABData, int> Execute;

	public FilterCellABData(string cellIdentifier, float cellSize, string id) : base(cellIdentifier, cellSize, id)
	{
	}
}
