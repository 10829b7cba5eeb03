using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Everything Panel_Popup shows: the top, body and bottom sections (each names its view), the size,
/// the visual style, the show and hide tweens and the callbacks for back, dismiss and close.
/// </summary>
public partial class PopupData
{
	/// <summary>
	/// A visual theme of the popup: its colours, rounded corners and whether a background shows
	/// behind it. Panel_Popup holds one Style per theme.
	/// </summary>
	[Serializable]
	public class Style
	{
		public enum eTheme
		{
			Default,
			White,
			Dark,
			Warning,
			NativeECom,
			AuraForge,
		}

		[Serializable]
		public class Colors
		{
			public UnityEngine.Color TopBackground = UnityEngine.Color.white;
			public UnityEngine.Color Body = UnityEngine.Color.white;
			public UnityEngine.Color BottomBackground = UnityEngine.Color.white;
			public UnityEngine.Color MainText = UnityEngine.Color.black;
			public UnityEngine.Color PriceText = UnityEngine.Color.black;
		}

		public eTheme Theme;
		public bool RoundedCorners;
		public bool BackgroundEnabled;
		public Colors Color = new Colors();
	}

	public enum eShowTween
	{
		None,
		Scale,
		Bounce,
		Slide,
	}

	public enum eHideTween
	{
		None,
		Scale,
		Slide,
	}

	public enum eFadeIn
	{
		None,
		Fast,
		Medium,
		Slow,
	}

	public enum eFadeOut
	{
		None,
		Fast,
		Medium,
		Slow,
	}

	public static readonly Vector2 ExtraSmallSize = new Vector2(600f, 350f);
	public static readonly Vector2 SmallSize = new Vector2(800f, 450f);
	public static readonly Vector2 LargeSize = new Vector2(1100f, 750f);

	public PopupComponentData TopData;
	public PopupComponentData BodyData;
	public PopupComponentData BottomData;

	public float PreferedWidth = SmallSize.x;
	/// <summary>
	/// Zero or less: the popup is as tall as its sections.
	/// </summary>
	public float PreferedHeight = SmallSize.y;

	public Style.eTheme VisualStyle = Style.eTheme.Default;
	/// <summary>
	/// The Style of VisualStyle, filled by Panel_Popup.Setup before the views are set up.
	/// </summary>
	public Style StyleData;

	public eShowTween ShowTween = eShowTween.Scale;
	public eHideTween HideTween = eHideTween.Scale;
	public eFadeIn FadeIn = eFadeIn.None;
	public eFadeOut FadeOut = eFadeOut.None;

	/// <summary>
	/// Pressing a button (or back) also closes the popup.
	/// </summary>
	public bool AutoDismiss = true;
	public bool UseBackground = true;
	public Color? BackgroundColor;
	/// <summary>
	/// Protected popups survive UIManager.DestroyAll.
	/// </summary>
	public bool IsProtected;

	public Action OnDeviceBackPressedEvent;
	/// <summary>
	/// Raised when the popup's panel is destroyed.
	/// </summary>
	public Action OnDismissEvent;
	/// <summary>
	/// Set by Panel_Popup.Setup: closes the popup at once.
	/// </summary>
	public Action DismissPanelEvent;

	public void SetSizeToExtraSmall()
	{
		PreferedWidth = ExtraSmallSize.x;
		PreferedHeight = ExtraSmallSize.y;
	}

	public void SetSizeToSmall()
	{
		PreferedWidth = SmallSize.x;
		PreferedHeight = SmallSize.y;
	}

	/// <summary>Sizes the popup large; gives back this data so a caller may chain it.</summary>
	public PopupData SetSizeToLarge()
	{
		PreferedWidth = LargeSize.x;
		PreferedHeight = LargeSize.y;
		return this;
	}

	/// <summary>
	/// Closes the popup this data is shown in, if it is shown.
	/// </summary>
	public void Dismiss()
	{
		DismissPanelEvent?.Invoke();
	}
}
