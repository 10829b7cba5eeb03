/*
 * Shows the equip prompt's body text from PopupBodyData_EquipPrompt and tints it with the style's
 * main text colour when the popup data has one. If the body data is some other type, only the base
 * setup runs.
 */
using GARRAREX.UI.Components;
using GARRAREX.UI.Popup;
using TMPro;
using UnityEngine;

/// <summary>
/// A popup body component for an 'equip after purchase' prompt
/// </summary>
public class PopupBodyView_EquipPrompt : PopupComponentView
{
	#region Fields
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtBody;
	private PopupBodyData_EquipPrompt m_ComponentData;
	#endregion


	#region Api


	#endregion


	public override void Setup(PopupData data)
	{
		base.Setup(data);

		m_ComponentData = data.BodyData as PopupBodyData_EquipPrompt;

		if(null != m_ComponentData)
		{
			m_TxtBody.text = m_ComponentData.BodyText;

			if(data.StyleData?.Color != null)
			{
				m_TxtBody.color = data.StyleData.Color.MainText;
			}
		}
	}
}
