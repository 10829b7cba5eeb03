/*
 * Holds what one mystery box option shows and does, for MysteryBoxOptionView.Setup to copy onto
 * its widgets. After construction, only the button text, Locked, Loading and the OnPressed
 * callback can change.
 */
using System;
using UnityEngine;

namespace GARRAREX.UI.MysteryBox
{
	public class MysteryBoxOptionData
	{
		public string ID { get; }
		public string SpriteID { get; }
		public string PriceTagText { get; }
		public string ButtonText { get; private set; }
		public bool IsFree { get; }
		public Color ButtonColor { get; }
		public Color ButtonTextColor { get; }
		public bool Locked { get; set; }
        public bool Loading { get; set; }
        /// <summary>
        /// A public field, so it can be reassigned after construction; it is null when the
        /// constructor got no callback.
        /// </summary>
        public Action OnPressed;

		public MysteryBoxOptionData(string id, string spriteID, string pricetag, string buttonText, Color buttonColor, Color buttonTextColor, Action onPressed = null, bool isFree = false, bool locked = false, bool loading = false)
		{
			ID = id;
			SpriteID = spriteID;
			PriceTagText = pricetag;
			ButtonText = buttonText;
			ButtonColor = buttonColor;
			ButtonTextColor = buttonTextColor;
			OnPressed = onPressed;
			IsFree = isFree;
			Locked = locked;
			Loading = loading;
		}

		public void SetButtonText(string text)
		{
			ButtonText = text;
		}
	}
}
