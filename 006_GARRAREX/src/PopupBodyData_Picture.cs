using System;
using GARRAREX.UI.Popup;
using UnityEngine;

/// <summary>
/// Body section of a popup that shows a picture between an upper and a lower label. The picture
/// comes from ImageSourceType: a URL or sprite key, a texture, a local WebP image or a shop item's
/// thumbnail; a loading popup shows a throbber in its place.
/// </summary>
public class PopupBodyData_Picture : PopupComponentData
{
	public enum eImageSourceType
	{
		Url,
		Texture,
		LocalWebPImage,
		ShopItem,
	}

	public override Type GetPrefabType => typeof(PopupBodyView_Picture);

	public eImageSourceType ImageSourceType;
	public string Url;
	public Texture2D Texture;
	public WebPImageSO WebPImage;
	public ShopItem ShopItem;
	public float ImageScale = 1f;
	public float ImageAreaPreferredHeight;
	public bool IsLoadingPanel;
	public bool ShowAura;

	public string TopLabel;
	public float TopAreaPreferredHeight;
	public float TopLabelMaxFontSize;

	public string BottomLabel;
	public float BottomAreaPreferredHeight;
	public float BottomLabelMaxFontSize;
}
