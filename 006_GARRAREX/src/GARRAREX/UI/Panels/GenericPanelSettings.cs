/*
 * Carries the settings a generic panel is set up from: variant, texts, colours, close behaviour,
 * timers, buttons and variant data. The three time fields default to -1 rather than 0, the close
 * button is shown by default, and both time-is-up behaviours are off unless set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using GARRAREX.UI.Panels;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// Used when insert GenericPanel in order to set data
    /// </summary>
    [KInsert]
    public class GenericPanelSettings
    {
        public GenericPanelVariant.eVariantType VariantType = GenericPanelVariant.eVariantType.DEFAULT;
        public string TitleText;
        public string BodyText;
        public string BelowPanelText;
        public string UiColours;
        public bool ShowCloseButton = true;
        public bool ClosePanelOnTimeIsUp = false;
        public bool DisableButtonOnTimeIsUp = false;
        public string TutorImagePath = null;
        public long ServerTimeNow = -1L;
        public long TimeRemaining = -1L;
        public long BottomTextTimeRemaining = -1L;
        public List<DialogButtonSettings> Buttons = null;
        public Action CloseButtonCallback = null;
        public GenericPanelVariantSettings VariantsData = null;
    }
}
