using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Popup
{
	/// <summary>
	/// Top section of a popup that shows a picture in place of a title.
	/// </summary>
	public class PopupTopView_Picture : PopupComponentView
	{
		[SerializeField] private GARRAREXImage m_Image;

		public override void Setup(PopupData data)
		{
			base.Setup(data);
			PopupTopData_Picture componentData = data.TopData as PopupTopData_Picture;
			if (componentData == null)
			{
				return;
			}

			m_Image.color = componentData.ImageColor;
			m_Image.rectTransform.sizeDelta = componentData.ImageSize;
			m_Image.rectTransform.localScale = Vector3.one * componentData.ImageScale;
			m_Image.LoadImage(componentData.Url);
		}
	}
}
