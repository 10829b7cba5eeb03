/*
 * Shows a price on a UI element. When both costs are zero it hides the icon and the deselect
 * objects and shows a free label; otherwise it shows an icon and the formatted amount.
 */
using System.Collections.Generic;
using GARRAREX.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Brivator;

public class CostController : MonoBehaviour
{
	public Sprite m_Primary;
	public Sprite m_Secondary;
	public Image m_Image;
	public GARRAREXTextMeshProUGUI m_Text;

	public List<GameObject> m_DeselectGameObjects;
	
	public void Setup(int primaryCost, int secondaryCost, string freeCostText)
	{
		if (m_Image == null)
		{
			m_Image = GetComponentInChildren<Image>();
		}
		if (m_Text == null)
		{
			m_Text = GetComponentInChildren<GARRAREXTextMeshProUGUI>();
		}
		if (m_Image == null || m_Text == null)
		{
			return;
		}

		var isFree = primaryCost == 0 && secondaryCost == 0;
		foreach(var gameObj in m_DeselectGameObjects)
		{
			gameObj.SetActive(!isFree);
		}
		m_Image.gameObject.SetActive(!isFree);

		if (isFree)
		{
			if (freeCostText != null)
			{
				m_Text.text = freeCostText;
			}
			else
			{
				m_Text.text = Localisation.GetText("Free");
			}
		}
		else
		{
			// Primary cost wins when positive: primary 5 and secondary 20 shows the primary sprite
			// and "5"; primary 0 and secondary 20 shows the secondary sprite and "20".
			m_Image.sprite = primaryCost > 0 ? m_Primary : m_Secondary;
			m_Text.text = primaryCost > 0 ? primaryCost.ToString("N0") : secondaryCost.ToString("N0");		
		}
	}
}
