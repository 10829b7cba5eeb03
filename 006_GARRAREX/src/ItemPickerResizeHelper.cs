using System;
using GARRAREX;
using UnityEngine;

/// <summary>
/// Sizes the item picker's side panel to the screen (in UI units, the height fixed at the reference
/// height) and works out how far the camera must move so the avatar stands in the middle of the
/// space the panel leaves. Listeners hear of it whenever the screen size changes.
/// </summary>
public static class ItemPickerResizeHelper
{
	/// <summary>The panel's width on the reference 1920-wide screen, and its least width.</summary>
	private const float BreakPointSize = 600f;

	private const float ReferenceWidth = 1920f;

	/// <summary>The panel never takes more than this share of the screen's width.</summary>
	private const float MaxPanelShare = 0.4f;

	public static event Action OnScreenSizeChanged;

	/// <summary>The width left beside the panel, where the avatar stands.</summary>
	public static float AvatarScreenSize => ScreenWidth - GetBreakPointSize();

	private static float ScreenWidth => Services.UIManager.ScreenSize.x;

	/// <summary>
	/// The side panel's width: 600 up to a 1920-wide screen, growing with the screen beyond it, and
	/// at most 40% of the width.
	/// </summary>
	public static float GetBreakPointSize()
	{
		float width = ScreenWidth;
		float size = Mathf.Max(BreakPointSize, width * (BreakPointSize / ReferenceWidth));
		return Mathf.Min(size, Mathf.Max(BreakPointSize, width * MaxPanelShare));
	}

	/// <summary>Tells the listeners the screen size changed.</summary>
	public static void ScreenSizeChanged()
	{
		OnScreenSizeChanged?.Invoke();
	}

	/// <summary>
	/// The camera's sideways offset, as a share of the screen's width, that puts the avatar in the
	/// middle of the space beside the panel: half the panel's width.
	/// </summary>
	public static float ResizeHelperCalculateAvatarSizeOffset()
	{
		float width = ScreenWidth;
		return width > 0f ? GetBreakPointSize() / (2f * width) : 0f;
	}

	/// <summary>The same offset for the item viewer's camera.</summary>
	public static float ResizeHelperCalculateCameraOffset()
	{
		return ResizeHelperCalculateAvatarSizeOffset();
	}
}
