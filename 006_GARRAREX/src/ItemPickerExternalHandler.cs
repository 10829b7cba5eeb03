using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

/// <summary>
/// Lets states outside the item picker drive the open picker: its next ("enter") button, the
/// button's text, the info panel, the items to select, and whether the camera was zoomed out by
/// hand. The picker subscribes its panel while it shows and clears this on exit.
/// </summary>
public static class ItemPickerExternalHandler
{
	/// <summary>The open picker's data holder; set by State_ItemPicker.</summary>
	public static ItemPickerDataHolder DataHolder;

	/// <summary>The state the next button was last set to, for a panel made after it was set.</summary>
	public static bool LastEnterState;

	public static Action<bool> OnEnterChanged;
	public static Action<string> OnUpdateEnterText;
	public static Action<bool> OnToggleInfo;
	public static Action<bool, string, List<bool>> OnUpdateInfo;

	/// <summary>The ids of the items to select, or null.</summary>
	public static List<string> Selected { get; private set; }

	public static bool ManuallyZoomedOut { get; private set; }

	public static void EnterChanged(bool state)
	{
		LastEnterState = state;
		OnEnterChanged.AttemptInvoke(state);
	}

	public static void UpdateEnterText(string text)
	{
		OnUpdateEnterText.AttemptInvoke(text);
	}

	public static void ToggleInfo(bool state)
	{
		OnToggleInfo.AttemptInvoke(state);
	}

	/// <summary>The info panel's icon, text and one check mark per requirement.</summary>
	public static void UpdateInfo(bool showIcon, string text, List<bool> checkMarks)
	{
		OnUpdateInfo.AttemptInvoke(showIcon, text, checkMarks);
	}

	public static void SetSelected(List<string> selected)
	{
		Selected = selected;
	}

	public static void SetManuallyZoomedOut(bool state)
	{
		ManuallyZoomedOut = state;
	}

	/// <summary>Forgets the selection, the zoom and the data holder; the subscribers stay.</summary>
	public static void Clear()
	{
		Selected = null;
		ManuallyZoomedOut = false;
		DataHolder = null;
	}
}
