/*
 * Sets up a purchase confirmation body: text, an optional item image, and a cost widget, all from
 * PopupBodyData_Purchase. The image comes from a URL first, then from the item, and is hidden when
 * neither is given. Style colours are applied only when the popup data has them.
 */
using GARRAREX.UI.Components;
using GARRAREX.UI.Popup;
using TMPro;
using UnityEngine;

/// <summary>
/// PopupBodyView_Purchase.
/// A popup body component used for Purchase confirmations
/// </summary>
public class PopupBodyView_Purchase : PopupComponentView
{
	#region Fields
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtBody;
	[SerializeField] private GARRAREXImage m_ImgItem;
	[SerializeField] private RectTransform m_RTImage;
	[SerializeField] private RectTransform m_RTBodyText;
	[SerializeField] private GARRAREXCost m_CostWidget;

	private PopupBodyData_Purchase m_ComponentData;
	#endregion


	#region Api
	#endregion


	public override void Setup(PopupData data)
	{
		base.Setup(data);

		m_ComponentData = data.BodyData as PopupBodyData_Purchase;

		if(null != m_ComponentData)
		{
			m_TxtBody.text = m_ComponentData.BodyText;

			if(!string.IsNullOrEmpty(m_ComponentData.ImgUrl))
			{
				m_ImgItem.LoadImage(m_ComponentData.ImgUrl);
				m_ImgItem.gameObject.SetActive(true);
			}
			else if(m_ComponentData.Item != null)
			{
				m_ImgItem.LoadImage(m_ComponentData.Item);
				m_ImgItem.gameObject.SetActive(true);
			}
			else
			{
				m_ImgItem.gameObject.SetActive(false);
			}

			// When the image is shown, the body text's top edge moves down by the image's height
			// so the text sits below it. With no image the offset is 0. The x offset is always
			// reset to 0.
			m_RTBodyText.offsetMax = new Vector2(0, m_ImgItem.gameObject.activeSelf ? -m_RTImage.rect.height : 0);

			if(!string.IsNullOrEmpty(m_ComponentData.CurrencyIconUrl))
			{
				m_CostWidget.Initialise(m_ComponentData.CurrencyIconUrl, m_ComponentData.Price);
			}
			else
			{
				m_CostWidget.Initialise(m_ComponentData.CostType, m_ComponentData.Price, false);
			}

			if(data.StyleData?.Color != null)
			{
				m_TxtBody.color = data.StyleData.Color.MainText;
				m_CostWidget.Text.color = data.StyleData.Color.PriceText;
			}
		}
	}

	/// <summary>
	/// Changes only the shown price, through the cost widget prepared in Setup, so Setup must have
	/// run first. m_ComponentData.Price is left as it was.
	/// </summary>
	public void SetPrice(int price)
	{
		m_CostWidget.SetValue(price);
	}
}
