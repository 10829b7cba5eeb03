/*
 * A "get more" scroller cell that shows a text label. When tapped, it passes the press on to
 * whichever object it was last initialised with: a list of space entries or a TravelGetMoreData.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using System.Collections.Generic;


namespace GARRAREX.UI.Travel
{
	public class SocialGetMoreCell : EnhancedScrollerCellView
	{

		[UnityEngine.SerializeField]
		private GARRAREXTextMeshProUGUI m_Txt;

		private TypedCellData<List<TypedCellData<Assets.Scripts.UI.Data.SpaceInfoDataObject>>> m_ItemData;
		private TravelGetMoreData Data { get; set;}

		public void Initialise(TypedCellData<List<TypedCellData<Assets.Scripts.UI.Data.SpaceInfoDataObject>>> items)
		{
			m_ItemData = items;
			this.Data = null;
		}

		public void Initialise(TravelGetMoreData data)
		{
			this.Data = data;
			m_ItemData = null;
		}

		/// <summary>
		/// Each Initialise clears the other field, so the tap goes only to the data given
		/// last.
		/// </summary>
		public void OnBtnPressed()
		{
			m_ItemData?.TriggerPress();
			this.Data?.TriggerPress();
		}

		public void SetText(string text)
		{
			m_Txt.text = text;
		}

		public void SetText(LocalisationKey key)
		{
			m_Txt.text = key.Localise();
		}
	}
}
