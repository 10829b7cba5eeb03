/*
 * Fills a picture body from PopupBodyData_Picture: two labels that hide when empty, a throbber in
 * place of the image while loading, an aura, a scale, and an image taken from one of four sources.
 * Body data of another kind leaves the view as it was.
 */
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Popup
{
	/// <summary>
	/// Body section of a popup that shows a picture (or a loading throbber) between two labels.
	/// </summary>
	public class PopupBodyView_Picture : PopupComponentView
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTop;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtBottom;
		[SerializeField] private GARRAREXImage m_Image;
		[SerializeField] private GameObject m_Throbber;
		[SerializeField] private GameObject m_Aura;

		public override void Setup(PopupData data)
		{
			base.Setup(data);
			PopupBodyData_Picture componentData = data.BodyData as PopupBodyData_Picture;
			if (componentData == null)
			{
				return;
			}

			SetLabel(m_TxtTop, componentData.TopLabel, componentData.TopLabelMaxFontSize);
			SetLabel(m_TxtBottom, componentData.BottomLabel, componentData.BottomLabelMaxFontSize);

			m_Throbber.SetActive(componentData.IsLoadingPanel);
			m_Aura.SetActive(componentData.ShowAura);
			// The throbber and the image are always shown the opposite way round, so a loading
			// panel shows only the throbber and never starts an image load.
			m_Image.gameObject.SetActive(!componentData.IsLoadingPanel);
			m_Image.rectTransform.localScale = Vector3.one * componentData.ImageScale;
			if (componentData.IsLoadingPanel)
			{
				return;
			}

			// A source type outside these four cases loads nothing and leaves the image as it was.
			switch (componentData.ImageSourceType)
			{
				case PopupBodyData_Picture.eImageSourceType.Url:
					m_Image.LoadImage(componentData.Url);
					break;
				case PopupBodyData_Picture.eImageSourceType.Texture:
					m_Image.SetTexture(componentData.Texture);
					break;
				case PopupBodyData_Picture.eImageSourceType.LocalWebPImage:
					m_Image.SetTexture(componentData.WebPImage?.Texture);
					break;
				case PopupBodyData_Picture.eImageSourceType.ShopItem:
					m_Image.LoadImage(componentData.ShopItem);
					break;
			}
		}

		private void SetLabel(GARRAREXTextMeshProUGUI label, string text, float maxFontSize)
		{
			bool show = !string.IsNullOrEmpty(text);
			label.gameObject.SetActive(show);
			if (!show)
			{
				return;
			}

			label.text = text;
			// A max font size of zero or less keeps whatever fontSizeMax the label already has.
			if (maxFontSize > 0f)
			{
				label.fontSizeMax = maxFontSize;
			}
		}
	}
}
