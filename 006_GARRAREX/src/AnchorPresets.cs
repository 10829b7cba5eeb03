using UnityEngine;

/// <summary>
/// Where a RectTransform is anchored in its parent (RectTransform.SetAnchor): one of the nine points,
/// or stretched along an edge or over the whole parent.
/// </summary>
public enum AnchorPresets
{
	UpperLeft,
	UpperCenter,
	UpperRight,
	MiddleLeft,
	MiddleCenter,
	MiddleRight,
	LowerLeft,
	LowerCenter,
	LowerRight,
	/// <summary>Along the left edge, full height.</summary>
	StretchLeft,
	/// <summary>Along the top edge, full width.</summary>
	StretchTop,
	/// <summary>Along the top edge, full width (as StretchTop).</summary>
	TopStretch,
	StretchAll,
}

/// <summary>
/// Which point of a RectTransform is its pivot (RectTransform.SetPivot).
/// </summary>
public enum PivotPresets
{
	UpperLeft,
	UpperCenter,
	UpperRight,
	MiddleLeft,
	MiddleCenter,
	MiddleRight,
	LowerLeft,
	LowerCenter,
	LowerRight,
}

public static class RectTransformPresetExtension
{
	/// <summary>
	/// Anchors the rect at the preset and places it xOffset, yOffset from there. With stretch, the
	/// rect also fills its parent along the stretched axes.
	/// </summary>
	public static void SetAnchor(this RectTransform rect, AnchorPresets preset, bool stretch = false, float xOffset = 0f, float yOffset = 0f)
	{
		Vector2 min;
		Vector2 max;
		switch (preset)
		{
			case AnchorPresets.UpperLeft: min = max = new Vector2(0f, 1f); break;
			case AnchorPresets.UpperCenter: min = max = new Vector2(0.5f, 1f); break;
			case AnchorPresets.UpperRight: min = max = new Vector2(1f, 1f); break;
			case AnchorPresets.MiddleLeft: min = max = new Vector2(0f, 0.5f); break;
			case AnchorPresets.MiddleCenter: min = max = new Vector2(0.5f, 0.5f); break;
			case AnchorPresets.MiddleRight: min = max = new Vector2(1f, 0.5f); break;
			case AnchorPresets.LowerLeft: min = max = new Vector2(0f, 0f); break;
			case AnchorPresets.LowerCenter: min = max = new Vector2(0.5f, 0f); break;
			case AnchorPresets.LowerRight: min = max = new Vector2(1f, 0f); break;
			case AnchorPresets.StretchLeft: min = new Vector2(0f, 0f); max = new Vector2(0f, 1f); break;
			case AnchorPresets.StretchTop:
			case AnchorPresets.TopStretch: min = new Vector2(0f, 1f); max = new Vector2(1f, 1f); break;
			default: min = Vector2.zero; max = Vector2.one; break;
		}

		rect.anchorMin = min;
		rect.anchorMax = max;
		rect.anchoredPosition = new Vector2(xOffset, yOffset);
		if (stretch)
		{
			Vector2 size = rect.sizeDelta;
			if (min.x != max.x)
			{
				size.x = 0f;
			}

			if (min.y != max.y)
			{
				size.y = 0f;
			}

			rect.sizeDelta = size;
		}
	}

	public static void SetPivot(this RectTransform rect, PivotPresets preset)
	{
		int index = (int)preset;
		// The presets run left to right, then top to bottom.
		rect.pivot = new Vector2((index % 3) * 0.5f, 1f - (index / 3) * 0.5f);
	}
}
