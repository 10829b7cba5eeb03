/*
 * Fills an item replacement confirmation with the old and new item images, a description and a
 * price, all read from PopupBodyData_ReplaceConfirmation. The description and price text take
 * their colours from the popup's style data. Each image prefers its URL when one is set and
 * otherwise loads from the item itself. If the body data is some other type, only the base setup
 * runs.
 */
using GARRAREX.UI.Components;
using GARRAREX.UI.Popup;
using TMPro;
using UnityEngine;

/// <summary>
/// PopupBodyView_ItemReplacement.
/// A popup body component used for item replacement confirmations
/// </summary>
public class PopupBodyView_ItemReplacement : PopupComponentView
{
	#region Fields

	[SerializeField] private GARRAREXImage m_ImgOld;
	[SerializeField] private GARRAREXImage m_ImgNew;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription;
	[SerializeField] private GARRAREXCost m_ItemPrice;

	private PopupBodyData_ReplaceConfirmation m_ComponentData;
	#endregion


	#region Api


	#endregion


	public override void Setup(PopupData data)
	{
		base.Setup(data);
		m_ComponentData = data.BodyData as PopupBodyData_ReplaceConfirmation;
		
		if(null != m_ComponentData)
		{
			m_TxtDescription.color = data.StyleData.Color.MainText;
			m_ItemPrice.Text.color = data.StyleData.Color.PriceText;
			
			if(!string.IsNullOrEmpty(m_ComponentData.OldItemImgUrl))
			{
				m_ImgOld.LoadImage(m_ComponentData.OldItemImgUrl);
			}
			else
			{
				m_ImgOld.LoadImage(m_ComponentData.OldItem);
			}
			
			if(!string.IsNullOrEmpty(m_ComponentData.NewItemImgUrl))
			{
				m_ImgNew.LoadImage(m_ComponentData.NewItemImgUrl);
			}
			else
			{
				m_ImgNew.LoadImage(m_ComponentData.NewItem);
			}

			m_TxtDescription.text = m_ComponentData.DescriptionText;
			
			// A custom currency icon URL takes priority. Without one, the cost widget is set up
			// from CostType and the price instead.
			if(!string.IsNullOrEmpty(m_ComponentData.CustomCurrencyImgUrl))
			{
				m_ItemPrice.Initialise(m_ComponentData.CustomCurrencyImgUrl, m_ComponentData.Price);
			}
			else
			{
				m_ItemPrice.Initialise(m_ComponentData.CostType, m_ComponentData.Price, false);
			}
		}
	}
}
