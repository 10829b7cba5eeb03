using UnityEngine;
using DarkTonic.MasterAudio;
using GARRAREX.UI.Panels;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// Used when insert GenericPanel in order to set data
    /// </summary>
    public class GenericPanelVariantSettings
    {
        public string MainText;
        public string SubText;
        public string CurrencyIconUrl;
        public string ShopItemId;
        /// <summary>
        /// Null by default; SetupButton hides the button when it is given null settings.
        /// </summary>
        public DialogButtonSettings Button = null;
    }
}
