using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// Scroller cell that shows one Data_IAPReward: its text and, when it has one, its sub text.
/// </summary>
public class OnDemand_IAPReward : EnhancedScrollerCellView
{
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtReward;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtSubText;

	private Data_IAPReward m_Data;

	public Data_IAPReward Data => m_Data;

	public void Initialise(Data_IAPReward data)
	{
		m_Data = data;
		m_TxtReward.text = data.Text;
		m_TxtSubText.text = data.SubText;
		m_TxtSubText.gameObject.SetActive(!string.IsNullOrEmpty(data.SubText));
	}
}
