/*
 * Holds serialized references for a dialogue panel: title, subtitle, option scroller, action and
 * close buttons, button caption, spinner, resolution text and rect. It has no behaviour of its
 * own. It declares a black background fader and the All panel location.
 */
using DG.Tweening;
using GARRAREX.UI.Components;
using UnityEngine;
using BrunoMikoski.AnimationSequencer;

namespace GARRAREX.UI.Panels
{
	public class Panel_FriendLimitDialogue : Panel
    {
        public GARRAREXTextMeshProUGUI      TitleText;
        public GARRAREXTextMeshProUGUI      SubTitleText;
        public GARRAREXEnhancedScroller     OptionsScroller;
        public GARRAREXButton               Button;
        public GARRAREXButton               CloseButton;
        public GARRAREXTextMeshProUGUI      ButtonText;
        public GameObject               SpinnerGO;
        public GARRAREXTextMeshProUGUI      ResolutionText;
        public RectTransform            RectTransform;
        
        
        public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;
        public override ePanelLocation PanelLocation => ePanelLocation.All;
    }
}
