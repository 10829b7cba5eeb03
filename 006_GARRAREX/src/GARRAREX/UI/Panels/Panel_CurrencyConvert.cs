/*
 * Runs a full-screen offer showing a Crowns amount converting to Coins, in one of two serialized
 * layouts with a scrolling arrow pattern behind it. Initialise picks the layout and loads the
 * pattern sprite from Resources into every pattern image. For StyleA on landscape screens, it also
 * sets the pattern's UV width. It then fills both cost displays and the button label and starts
 * looping UV tweens. The close, convert and buy buttons only forward to public actions the owner
 * assigns, and OnDestroy unloads the sprite and kills the tweens.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Brivator;
using GARRAREX.UI.Components;
using Screen = UnityEngine.Screen;

namespace GARRAREX.UI.Panels
{
    
    public class Panel_CurrencyConvert : Panel
    {
        public enum ConvertStyle
        {
            StyleA,
            StyleB
        }

        /// <summary>
        /// Bundles the objects of one layout. Initialise copies the chosen struct into
        /// m_CurrentStyle, and the copy still refers to the same scene objects.
        /// </summary>
        [System.Serializable]
        struct Style
        {
            [SerializeField] public GameObject styleGo;
            [SerializeField] public GARRAREXImage[] pattern;
            [SerializeField] public GARRAREXCost convertFrom;
            [SerializeField] public GARRAREXCost convertTo;
            [SerializeField] public GARRAREXTextMeshProUGUI purchaseText;
            [SerializeField] public bool largeIcons;
        }
        
        [SerializeField] private Style m_StyleA;
        [SerializeField] private Style m_StyleB;
        
        public System.Action OnCloseAction;
        public System.Action OnConvertAction;
        public System.Action OnBuyAction;

        private Style m_CurrentStyle;

        //Pattern
        private const string ArrowResource = "IapOffers/Arrow_Background_Pattern";
        /// <summary>
        /// Scratch rect shared by ScalePattern and every tween setter; each use first reads the
        /// image's uvRect into it.
        /// </summary>
        private Rect m_UVRect;
        /// <summary>
        /// AnimatePattern creates this list once, and its being non-null blocks a second set of
        /// tweens on a later Initialise.
        /// </summary>
        private List<Tween> m_UVTweenList;
        private Sprite m_SpritePattern;
        
        //Negative offer
        private const string LocaBuy = "Convert_Button";
        private const string LocaGift = "Convert_Button_Gift";
        
        public override ePanelLocation PanelLocation => ePanelLocation.All;
        public override bool IsFullScreen => true;

        /// <summary>
        /// The tweens loop without end, so they are killed explicitly here, after the
        /// Resources-loaded sprite is unloaded.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (m_SpritePattern != null)
            {
                Resources.UnloadAsset(m_SpritePattern);
                m_SpritePattern = null;
            }

            if (m_UVTweenList != null && m_UVTweenList.Count > 0)
            {
                foreach (var tween in m_UVTweenList)
                {
                    tween.Kill();
                }
            }
        }

        /// <summary>
        /// Only StyleA scales the pattern to the screen. The gifting flag chooses the localisation
        /// key used for the purchase label.
        /// </summary>
        public void Initialise(ConvertStyle style, int valueFrom, int valueTo, bool gifting)
        {
            switch (style)
            {
                case ConvertStyle.StyleA:
                    m_StyleA.styleGo.SetActive(true);
                    m_StyleB.styleGo.SetActive(false);
                    m_CurrentStyle = m_StyleA;
                    LoadPattern();
                    ScalePattern();
                    break;
                case ConvertStyle.StyleB:
                    m_StyleA.styleGo.SetActive(false);
                    m_StyleB.styleGo.SetActive(true);
                    m_CurrentStyle = m_StyleB;
                    LoadPattern();
                    break;
            }
            
            //Basket
            m_CurrentStyle.convertFrom.Initialise(ShopItem.Types.eCostType.Crowns, valueFrom, m_CurrentStyle.largeIcons);
            m_CurrentStyle.convertTo.Initialise(ShopItem.Types.eCostType.Coins, valueTo, m_CurrentStyle.largeIcons);
            //Negative offer
            m_CurrentStyle.purchaseText.text = Brivator.Localisation.GetText((gifting)? LocaGift : LocaBuy);
            //Animation
            AnimatePattern();
        }

        private void LoadPattern()
        {
            m_SpritePattern = Resources.Load<Sprite>(ArrowResource);

            foreach (var slice in m_CurrentStyle.pattern)
            {
                slice.sprite = m_SpritePattern;
            }
        }
        
        /// <summary>
        /// Runs only in landscape, and only the first slice is changed. It sets the UV width to the
        /// slice's aspect ratio divided by the texture's, so the pattern keeps its native
        /// proportions. For example, a 400x100 slice over a 64x64 texture gives 400/64*64/100 = 4,
        /// so four texture widths span the slice.
        /// </summary>
        private void ScalePattern()
        {
            if(m_SpritePattern == null || Screen.width <= Screen.height || m_CurrentStyle.pattern == null || m_CurrentStyle.pattern.Length <= 0)
                return;
            
            var slice = m_CurrentStyle.pattern[0];
            if(slice == null)
                return;
            
            var sliceRect = m_CurrentStyle.pattern[0].GetComponent<RectTransform>().rect;
            m_UVRect = slice.uvRect;
            m_UVRect.width = sliceRect.width / slice.mainTexture.width * slice.mainTexture.height / sliceRect.height;
            slice.uvRect = m_UVRect;
        }
        
        /// <summary>
        /// Gives each pattern image its own tween from its current uvRect.x to -1 over 10 seconds.
        /// The tween is linear and restarts endlessly because of SetLoops(-1), which gives a steady
        /// scroll. Each lambda captures that iteration's image local, so every tween writes to its
        /// own image.
        /// </summary>
        private void AnimatePattern()
        {
            if(m_UVTweenList != null || m_SpritePattern == null)
                return;
            
            if(m_CurrentStyle.pattern == null || m_CurrentStyle.pattern.Length <= 0)
                return;
            
            m_UVTweenList = new List<Tween>(m_CurrentStyle.pattern.Length);

            for (var i = 0; i < m_CurrentStyle.pattern.Length; i++)
            {
                var image = m_CurrentStyle.pattern[i];
                TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> anim = DOTween.To(() => image.uvRect.x, (x) =>
                {
                    m_UVRect = image.uvRect;
                    m_UVRect.x = x;
                    image.uvRect = m_UVRect;
                },  -1.0f, 10.0f).SetEase(Ease.Linear).SetLoops(-1);
                
                m_UVTweenList.Add(anim);
            }
        }
        
        /// <summary>
        /// Each button handler only forwards to the matching action assigned by the owner.
        /// </summary>
        public void OnClosePressed()
        {
            OnCloseAction.AttemptInvoke();
        }

        public void OnConvertPressed()
        {
            OnConvertAction.AttemptInvoke();
        }

        public void OnBuyPressed()
        {
            OnBuyAction.AttemptInvoke();
        }
    }
}
