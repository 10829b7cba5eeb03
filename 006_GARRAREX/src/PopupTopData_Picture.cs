using System;
using GARRAREX.UI.Popup;
using UnityEngine;

/// <summary>
/// Top section of a popup that shows a picture (a logo) instead of a title.
/// </summary>
public class PopupTopData_Picture : PopupComponentData
{
	public enum eImageSourceType
	{
		Url,
	}

	public override Type GetPrefabType => typeof(PopupTopView_Picture);

	public eImageSourceType ImageSourceType;
	public string Url;
	public Color ImageColor = Color.white;
	public float ImageScale = 1f;
	public Vector2 ImageSize;
}
