using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Travel
{
	/// <summary>
	/// Cell for a friend row in the travel list. It shows the friend's "name (count)" label once
	/// loaded and forwards taps to its data, which opens or closes the friend's apartments.
	/// </summary>
	public class FriendSpotCell : EnhancedScrollerCellView
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_Txt;

		private TravelFriendData Data { get; set; }

		/// <summary>
		/// The label can arrive more than once as the nickname and apartment count load; a text
		/// that arrives after the cell was recycled for another friend is dropped.
		/// </summary>
		public void Initialise(TravelFriendData data)
		{
			Data = data;
			if (data == null)
			{
				return;
			}

			data.LoadButtonText(text =>
			{
				if (Data == data)
				{
					SetText(text);
				}
			});
		}

		public void SetText(string text)
		{
			m_Txt.text = text;
		}

		public void OnBtnPressed()
		{
			Data?.TriggerPress();
		}

		public void OnBtnDoublePressed()
		{
			Data?.TriggerDoublePress();
		}
	}
}
