/*
 * Holds the display values and press callback for one advert option. Every text, URL, sprite ID
 * and colour is fixed by the constructor; only ButtonText can change afterwards, through
 * SetButtonText. Locked and Loading stay publicly settable so the owner can toggle them.
 */
using GARRAREX.UI.Framework;
using System;
using UnityEngine;
namespace GARRAREX.UI.CustomAdvert
{
    public class CustomAdvertOptionData
    {
        public string ID { get; private set; }
        public string SpriteID { get; private set; }
        public string PriceTagText { get; private set; }
        public string ButtonText { get; private set; }
        public string RewardText { get; private set; }
        public string MainImageUrl { get; private set; }
        public string CornerImageUrl { get; private set; }
        public string CornerText { get; private set; }

        public bool IsFree { get; private set; }
        public Color ButtonColor { get; private set; }
        /// <summary>
        /// OnPressed is a public field rather than a property, so callers can reassign it after
        /// construction; it is null when no callback is passed.
        /// </summary>
        public Action OnPressed;

        public bool Locked { get; set; }
        public bool Loading { get; set; }

        public CustomAdvertOptionData(string id, string spriteID, string pricetag, string buttonText, string rewardText,
            string imageUrl, string cornerImageUrl, string cornerText, Color buttonColor,
            Action onPressed = null, bool isFree = false, bool locked = false, bool loading = false)
        {
            ID = id;
            SpriteID = spriteID;
            PriceTagText = pricetag;
            ButtonText = buttonText;
            RewardText = rewardText;
            MainImageUrl = imageUrl;
            CornerImageUrl = cornerImageUrl;
            CornerText = cornerText;
            ButtonColor = buttonColor;
            OnPressed = onPressed;
            IsFree = isFree;

            Locked = locked;
            Loading = loading;
        }

        /// <summary>
        /// The only public way to change ButtonText after construction.
        /// </summary>
        public void SetButtonText(string text)
        {
            ButtonText = text;
        }
    }
}
