/*
 * Drives one HUD score panel: a single label shows a running count, a count against a maximum, a
 * timer or free text, next to a touch button, an optional cancel button with a pulsing glow, and
 * an icon taken from a preset sprite or a downloaded WebP image. InternalInstantiate must run
 * first: it stores the type, maximum and time, starts any icon download, fades the panel in,
 * builds the timer for the time-based type and subscribes to UIManager panel changes, which
 * OnDestroy removes again. Values reach the label through SetValue, either at once or through a
 * coroutine that counts toward the target. Update refreshes timer text and steps the cancel glow
 * each frame. Completion is reported through the NotifyComplete callback when a target reaches the
 * maximum or a countdown has ended, and Show and Hide share one view state that owns the canvas
 * fade tween.
 */
using System;
using Cysharp.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Framework;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using TMPro;

namespace GARRAREX.UI.Panels
{
    public class Panel_UIScore : MonoBehaviour
    {
        /// <summary>
        /// Cancel-glow modes for StartCancelGlow: None keeps the glow transparent, PulseOnce runs
        /// one 1.5 second cycle and then hides the glow object, and PulseLoop repeats the cycle
        /// until the mode changes.
        /// </summary>
        public enum GlowType
        {
            None,
            PulseOnce,
            PulseLoop
        }

        /// <summary>
        /// Selects which image the private preset UpdateIcon writes: the main icon, or the cancel
        /// button's icon, which is also resized to the sprite.
        /// </summary>
        public enum IconType
        {
            ButtonIcon,
            CancelButtonIcon
        }

        /// <summary>
        /// Completion callback; every call in this class passes true, both when a target reaches
        /// the maximum and when a countdown has ended.
        /// </summary>
        public delegate void NotifyComplete(System.Boolean TimeOut);

        /// <summary>
        /// Inspector pairing of a preset key with its sprite; UpdateIcon uses the first entry whose
        /// key matches.
        /// </summary>
        [System.Serializable]
        private struct PresetIcon
        {
            public eIconPreset m_Preset;
            public Sprite      m_Sprite;
        }

        /// <summary>
        /// None is only the starting state, so the first Show or Hide always passes ChangeState's
        /// same-state check.
        /// </summary>
        private enum ViewState { None, Show, Hide }

        public enum eIconPreset
        {
            Gem,
            Cross,
            HornGems
        }

        /// <summary>
        /// Chooses how UpdateLabel formats the label: Counter as the plain value, Limit as
        /// value/maximum, TimeBased as the timer's time, and Text is blanked by UpdateLabel and
        /// filled only through SetLabel.
        /// </summary>
        public enum eScorePanelType
        {
            Counter,
            TimeBased,
            Limit,
            Text,
        }

        /// <summary>
        /// Cancel glow timing in seconds: fade in for 0.7, fade out for 0.2, then stay transparent
        /// for 0.6, which adds up to the 1.5 second cycle that UpdateCancelGlow wraps on.
        /// </summary>
        private const System.Single GLOW_PERIOD_IN    = 0.7f;
        private const System.Single GLOW_PERIOD_OUT   = 0.2f;
        private const System.Single GLOW_PERIOD_WAIT  = 0.6f;
        private const System.Single GLOW_PERIOD_TOTAL = 1.5f;
        private const System.Single GLOW_ALPHA        = 1.0f;

        /// <summary>
        /// Current Show/Hide state and the running canvas fade; ChangeState and SetInteractable
        /// kill any live tween before starting another, so two fades never drive the alpha at once.
        /// </summary>
        private ViewState m_ViewState = ViewState.None;
        private Tweener   m_ViewTween = null;

        /// <summary>
        /// m_CurrentValue is what the label shows and m_TargetValue is where SetValue asked it to
        /// go; the two differ only while UpdateValue_Routine is counting.
        /// </summary>
        private System.Int32 m_CurrentValue = 0;
        private System.Int32 m_TargetValue  = 0;
        private System.Double m_LerpValue       = 0d;
        /// <summary>
        /// A rate per second, not a duration: progress rises by 0.5 × deltaTime each frame, so
        /// every count animation takes about two seconds, whatever its size.
        /// </summary>
        private const System.Double m_CountTime = 0.5d;
        /// <summary>
        /// Last label text, built by UpdateLabel or set by SetLabel.
        /// </summary>
        private       String                m_current      = System.String.Empty;
        private       String                m_ActorName    = System.String.Empty;
        private       ITimer                m_timer;
        private       NotifyComplete        m_lCallback    = null;
        /// <summary>
        /// Handle of the running count coroutine, or null when no count is animating; OnDisable
        /// treats a non-null handle as a count that must be finished.
        /// </summary>
        private       Coroutine             m_rHandle      = null;
        private       System.Action         m_TouchAction  = null;
        private       System.Action         m_CancelAction = null;
        /// <summary>
        /// Set by OnTouchClick; the next Show re-arms the button through SetTouchClickAction, which
        /// clears it.
        /// </summary>
        private       System.Boolean        m_TouchActionClicked = false;
        /// <summary>
        /// PulseIcon changes only x and y, so z stays 1.
        /// </summary>
        private Vector3                     m_IconScale    = Vector3.one;
        /// <summary>
        /// m_PendingImage is a download still in flight and m_CustomImage is the one whose texture
        /// is on the icon; each is disposed when replaced, when a preset sprite is chosen, or in
        /// OnDestroy.
        /// </summary>
        private WebPImage                   m_PendingImage = null;
        private WebPImage                   m_CustomImage  = null;
        private Color                       m_GlowColour   = Color.white;
        /// <summary>
        /// Seconds into the current glow cycle, reset to zero by StartCancelGlow.
        /// </summary>
        private System.Single               m_GlowTime = 0.0f;
        private GlowType                    m_CancelGlowType = GlowType.None;

        [SerializeField]
        private GARRAREXButton m_Button;

        [SerializeField]
        private GARRAREXButton m_CancelButton;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_label;

        [SerializeField]
        private Image m_glowImage;

        [SerializeField]
        private eScorePanelType m_Type;

        [SerializeField]
        private System.Single m_Time;

        [SerializeField]
        private System.Int32 m_MaxValue;

        [SerializeField]
        private GARRAREXImage m_IconImage;

        [SerializeField]
        private GARRAREXImage m_CancelIconImage;

        [SerializeField]
        private RectTransform m_CancelIconRect;

        [SerializeField]
        private Image m_CancelButtonGlowImage;

        [SerializeField]
        private CanvasGroup m_CanvasGroup;

        [SerializeField]
        private PresetIcon[] m_PresetIcons;

        public System.String ActorName => m_ActorName;

        public eScorePanelType Type
        {
            get { return m_Type; }
            internal set { m_Type = value; }
        }

        public Int32 MaxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; }
        }

        public Int32 CurrentValue => m_CurrentValue;

        public System.Single TimeValue
        {
            set { m_Time = value; }
        }

        public Transform IconImageTransform => m_IconImage.transform;

        public Panel_MiniGameHolder m_panelHolder { get; set; }

        public void SetCallback(NotifyComplete lCallback)
        {
            m_lCallback = lCallback;
        }

        public void SetValue(System.Int32 value, System.Boolean instant = true)
        {
            // Time-based panels ignore values, and a Limit panel stops accepting them once its
            // shown value is at or above the maximum.
            if (m_Type == eScorePanelType.TimeBased || (m_Type == eScorePanelType.Limit && m_CurrentValue >= m_MaxValue)) return;

            // An inactive object cannot run coroutines, so it takes the value at once, just as an
            // explicit instant call does.
            if (instant || !gameObject.activeInHierarchy)
            {
                m_CurrentValue = value;
                m_TargetValue  = value;
                UpdateLabel();
            }
            else
            {
                //Remove previous animation.
                if (m_rHandle != null)
                {
                    StopCoroutine(m_rHandle);
                }

                // The new routine starts from the value shown now, so an interrupted count carries
                // on from where it stopped: a count from 0 to 100 cut off at 40, followed by
                // SetValue(60), animates from 40 to 60.
                m_TargetValue = value;
                m_rHandle     = StartCoroutine(UpdateValue_Routine());
            }
            
            // The target is compared, so the animated path reports as its count starts.
            // Any type with a maximum, Counter included, reports true here.
            if (m_TargetValue >= m_MaxValue)
            {
                m_lCallback?.Invoke(true);
            }
        }

        /// <summary>
        /// Fades the glow image from transparent black to white over 0.5 seconds; GlowFadeHandler
        /// then fades it back over 0.5 seconds and GlowCompleteHandler switches it off, one second
        /// in all.
        /// </summary>
        public void StartGlowAnimation()
        {
            m_glowImage.gameObject.SetActive(true);
            m_glowImage.color = new Color(0f, 0f, 0f, 0f);
            m_glowImage.DOColor(Color.white, 0.5f).OnComplete(GlowFadeHandler);
        }

        private void GlowFadeHandler() 
        {
            m_glowImage.DOColor(new Color(0f, 0f, 0f, 0f), 0.5f).OnComplete(GlowCompleteHandler);
        }

        private void GlowCompleteHandler() 
        {
            m_glowImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets the icon scale once to 1 plus the given size on x and y, with no animation: 0.2
        /// gives 1.2 and 0 restores the normal size.
        /// </summary>
        public void PulseIcon(Single pulseSize)
        {
            m_IconScale.x   = m_IconScale.y = pulseSize + 1.0f;
            m_IconImage.transform.localScale = m_IconScale;
        }

        /// <summary>
        /// Re-arms the touch button and clears the clicked flag that OnTouchClick set.
        /// </summary>
        public void EnableTouchClick()
        {
            m_Button.interactable = true;
            m_TouchActionClicked  = false;
        }

        public void SetTouchClickAction(System.Action lTouchAction)
        {
            EnableTouchClick();
            m_TouchAction = lTouchAction;
        }
        
        public void SetCancelClickAction(System.Action cancelAction)
        {
            m_CancelButton.interactable = true;
            m_CancelAction = cancelAction;
        }

        public void ClearTouchClickAction()
        {
            m_Button.interactable = false;
            m_TouchAction         = null;
        }

        /// <summary>
        /// Turns off the button component itself, unlike the methods around it, which change only
        /// interactable.
        /// </summary>
        public void DisableButton()
        {
            m_Button.enabled = false;
        }

        public void ClearCancelClickAction()
        {
            m_CancelButton.interactable = false;
            m_CancelAction = null;
        }
        
        public void SetTouchInteractive(Boolean interactive)
        {
            m_Button.interactable = interactive;
        }

        /// <summary>
        /// Also dims the cancel icon to alpha 0.42 when it is not interactive and restores full
        /// alpha otherwise, keeping the icon's colour.
        /// </summary>
        public void SetCancelInteractive(Boolean interactive)
        {
            m_CancelButton.interactable = interactive;
            Color iconColour = m_CancelIconImage.Color;
            iconColour.a = interactive ? 1.0f : 0.42f;
            m_CancelIconImage.Color = iconColour;
        }

        public void SetCancelActive(Boolean active)
        {
            m_CancelButton.gameObject.SetActive(active);
        }

        /// <summary>
        /// Only shows or hides the glow object; its alpha comes from UpdateCancelGlow, and a
        /// finished PulseOnce hides it again.
        /// </summary>
        public void SetCancelGlow(Boolean active)
        {
            m_CancelButtonGlowImage.gameObject.SetActive(active);
        }

        /// <summary>
        /// Shows or hides the cancel icon image itself.
        /// </summary>
        public void SetCancelIconGlow(Boolean active)
        {
            m_CancelIconImage.gameObject.SetActive(active);
        }

        /// <summary>
        /// Restarts the glow cycle from zero in the given mode; it does not activate the glow
        /// object, which SetCancelGlow does.
        /// </summary>
        public void StartCancelGlow(GlowType glowType = GlowType.PulseOnce)
        {
            m_CancelGlowType = glowType;
            m_GlowTime = 0.0f; 
        }
        
        public void Show()
        {
            ChangeState(ViewState.Show);
        }

        public void Hide()
        {
            ChangeState(ViewState.Hide);
        }

        /// <summary>
        /// Null or empty URLs are ignored. A newer request replaces the pending one and disposes
        /// its texture, and the result arrives in OnIconRequestComplete.
        /// </summary>
        public void UpdateIcon(String iconUrl)
        {
            if(!String.IsNullOrEmpty(iconUrl))
            {
                if(m_PendingImage != null) m_PendingImage.DisposeTexture();

                m_PendingImage = new WebPImage(iconUrl, false, 2);
                m_PendingImage.Options.SetColorRangeHint(GARRAREX.Data.Resources.ImageOptions.ColorRange.REDUCED);
                m_PendingImage.LoadImage(OnIconRequestComplete);
            }
        }

        /// <summary>
        /// Only Text panels accept a label, and empty text is ignored, so the previous text stays.
        /// </summary>
        public void SetLabel(String text)
        {
            if(!String.IsNullOrEmpty(text) && m_Type == eScorePanelType.Text)
            {
                m_current = text;
                m_label.text = m_current;
            }
        }

        public void UpdateIcon(eIconPreset eIconPreset)
        {
            this.UpdateIcon(eIconPreset, IconType.ButtonIcon);
        }

        public void UpdateCancelIcon(eIconPreset eIconPreset)
        {
            this.UpdateIcon(eIconPreset, IconType.CancelButtonIcon);
        }

        public void UpdateCancelGlowColour(Color iconColour)
        {
            m_GlowColour = iconColour;
        }

        /// <summary>
        /// Finds the first preset entry with the key and puts its sprite on the chosen image; for
        /// the cancel icon, the rect also takes the sprite's pixel width and height. Any downloaded
        /// or pending WebP image is then disposed and dropped. With no array or no match, it only
        /// logs an error and leaves the icons unchanged.
        /// </summary>
        private void UpdateIcon(eIconPreset eIconPreset, IconType iconType)
        {
            if(m_PresetIcons != null)
            {
                for(Int32 i = 0; i < m_PresetIcons.Length; i++)
                {
                    if(m_PresetIcons[i].m_Preset == eIconPreset)
                    {
                        switch(iconType)
                        {
                            case IconType.ButtonIcon:
                                m_IconImage.SetSprite(m_PresetIcons[i].m_Sprite);
                                m_IconImage.gameObject.SetActive(true);
                                break;
                            case IconType.CancelButtonIcon:
                                m_CancelIconImage.SetSprite(m_PresetIcons[i].m_Sprite);
                                m_CancelIconRect.SetWidth(m_PresetIcons[i].m_Sprite.rect.width);
                                m_CancelIconRect.SetHeight(m_PresetIcons[i].m_Sprite.rect.height);
                                m_CancelIconImage.gameObject.SetActive(true);
                                break;
                        }

                        if(m_PendingImage != null)
                        {
                            m_PendingImage.DisposeTexture();
                            m_PendingImage = null;
                        }
                        if(m_CustomImage != null)
                        {
                            m_CustomImage.DisposeTexture();
                            m_CustomImage = null;
                        }

                        return;
                    }
                }
            }

            LogService.LogError("Panel_UIScore::UpdateIcon - Cannot find the preset icon");
        }
        
        /// <summary>
        /// Sets both buttons. While the panel is shown, it also fades the panel to full or half
        /// opacity over 0.5 seconds; while hidden, only the buttons change, and the next Show takes
        /// its alpha from the touch button.
        /// </summary>
        public void SetInteractable(Boolean interactable)
        {
            m_Button.interactable = interactable;
            m_CancelButton.interactable = interactable;

            if(m_ViewState == ViewState.Show)
            {
                if(m_ViewTween != null)
                {
                    m_ViewTween.Kill(false);
                    m_ViewTween = null;
                }
                m_ViewTween = m_CanvasGroup.DOFade(interactable ? 1.0f : 0.5f, 0.5f);
            }
        }

        private void ChangeState(ViewState state)
        {
            // A call for the current state does nothing, so calling Show during a fade-in does not
            // restart the fade.
            if(state == m_ViewState) return;
            m_ViewState = state;

            if(m_ViewTween != null)
            {
                m_ViewTween.Kill(false);
                m_ViewTween = null;
            }

            switch(m_ViewState)
            {
                case ViewState.Show:
                    gameObject.SetActive(true);
                    // A panel whose button was clicked before it was hidden comes back with the
                    // button usable again.
                    if (m_TouchActionClicked)
                    {
                        SetTouchClickAction(m_TouchAction);
                    }
                    // The target alpha follows the touch button: 1 when it is interactable, 0.5
                    // otherwise.
                    m_ViewTween = m_CanvasGroup.DOFade(m_Button.interactable ? 1.0f : 0.5f, 0.5f);
                    // Clears the reference on completion so later calls do not try to kill a
                    // finished tween.
                    m_ViewTween.OnComplete(() => m_ViewTween = null);
                    break;
                case ViewState.Hide:
                    // Hide only makes the panel transparent; the object stays active and the
                    // buttons keep their state.
                    m_CanvasGroup.alpha = 0.0f;
                    break;
                default:
                    LogService.LogError("Panel_UIScore Going to a none / unknown state");
                    break;
            }
        }

        /// <summary>
        /// Starts with the icon and cancel button hidden, and shows the cancel button only when an
        /// action is given. A null URL leaves the icon hidden until UpdateIcon or a preset sets
        /// one. Type, maximum and time are stored before the timer is built and before UpdateLabel
        /// runs, since both read them. On a time-based panel, a maxValue of -1 selects an endless
        /// timer; any other value selects a countdown from the given time.
        /// </summary>
        internal void InternalInstantiate(eScorePanelType type, String iconUrl, System.Int32 maxValue, float time, string name, System.Action cancelAction)
        {           
            m_IconImage.gameObject.SetActive(false);
            m_CancelButton.gameObject.SetActive(false);

            if (cancelAction != null)
            {
                SetCancelClickAction(cancelAction);
                m_CancelButton.gameObject.SetActive(true);
            }

            if (iconUrl != null)
            {
                m_PendingImage = new WebPImage(iconUrl, false, 2);
                m_PendingImage.Options.SetColorRangeHint(GARRAREX.Data.Resources.ImageOptions.ColorRange.REDUCED);
                m_PendingImage.LoadImage(OnIconRequestComplete);
            }

            Type      = type;
            MaxValue  = maxValue;
            TimeValue = time;
            m_ActorName = name;

            m_CanvasGroup.alpha = 0.0f;// Set alpha to 0 as it seems some panels show awhile before revealing
            Show();

            switch(m_Type)
            {
                case eScorePanelType.TimeBased:
                    if(maxValue != -1) m_timer = new CountDownTimer(m_Time);
                    else m_timer               = new EndlessTimer(m_Time);
                    break;
                case eScorePanelType.Text:
                    m_label.alignment = TMPro.TextAlignmentOptions.Center;
                    break;
            }

            if(m_Type == eScorePanelType.TimeBased)
            {
                m_label.alignment = TMPro.TextAlignmentOptions.Left;
            }

            UpdateLabel();
            // Keeps the panel's active state following UIManager panel changes; OnDestroy removes
            // this handler.
            UIManager.OnActivePanelsChanged += OnActiveChange;
        }

        /// <summary>
        /// Counts the shown value from its starting value to the target and writes the label every
        /// frame. The value is computed before the step is added, so the first frame shows the
        /// starting value. Convert.ToInt32 rounds half to even: counting from 10 to 20, progress
        /// 0.25 gives 10 + round(2.5) = 12. Once progress reaches 1, the exact target is written,
        /// the label updated and the handle cleared.
        /// </summary>
        private System.Collections.IEnumerator UpdateValue_Routine()
        {
            Int32 diffValue = m_TargetValue - m_CurrentValue;
            Int32 updateValue = m_CurrentValue;
            m_LerpValue = 0d;

            // One instance is reused for every yield; the loop resumes after each frame is
            // rendered.
            WaitForEndOfFrame eof = new WaitForEndOfFrame();

            while(true)
            {
                m_CurrentValue = updateValue + Convert.ToInt32(diffValue * m_LerpValue);
                m_LerpValue      += m_CountTime * (System.Double)Time.deltaTime;

                if(m_LerpValue >= 1d)
                {
                    m_CurrentValue = m_TargetValue;
                }

                UpdateLabel();
                
                if(m_LerpValue >= 1d)
                {
                    break;
                }

                yield return eof;
            }

            m_rHandle = null;
        }

        /// <summary>
        /// Rebuilds the label from the current value according to the panel type: Limit shows
        /// value/maximum, such as 3/10; Counter shows the plain value; Text is blanked, so a Text
        /// panel shows only what SetLabel writes afterwards; every other type formats the timer.
        /// </summary>
        private void UpdateLabel()
        {
            switch(m_Type)
            {
                case eScorePanelType.Limit:
                {
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    builder.Append(m_CurrentValue.ToString());
                    builder.Append("/");
                    builder.Append(m_MaxValue.ToString());
                    m_current = builder.ToString();
                }
                break;
                case eScorePanelType.Counter:
                {
                    m_current = m_CurrentValue.ToString();
                }
                break;
                case eScorePanelType.Text:
                {
                    m_current = "";
                }
                break;
                default:
                {
                    // Only time-based panels reach this branch, and InternalInstantiate creates
                    // their timer. Negative times show as zero.
                    Single timeSecond = m_timer.GetTime();

                    if (timeSecond < 0)
                    {
                        timeSecond = 0;
                    }

                    // Higher units appear only when they are non-zero, and fractions are dropped:
                    // 3725 seconds give 01:02:05, 59.9 seconds give 00:59, and a day or more adds
                    // a day field in front.
                    TimeSpan t = TimeSpan.FromSeconds(timeSecond);
                    
                    if (t.Days > 0)
                    {
                        m_current = ZString.Format("{0:00}:{1:00}:{2:00}:{3:00}", t.Days, t.Hours, t.Minutes, t.Seconds);
                    }
                    else if (t.Hours > 0)
                    {
                        m_current = ZString.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
                    }
                    else
                    {
                        m_current = ZString.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
                    }
                }
                break;
            }

            if(m_Type != eScorePanelType.Counter)
            {
                m_label.text = m_current;
            }
            else
                m_label.text = m_CurrentValue.ToString();
        }

        /// <summary>
        /// Adopts a finished download only if it succeeded with a texture: the image shown before
        /// is disposed, the new one is kept and the pending reference is cleared. A failed request
        /// changes nothing. Clamp wrapping stops pixels from the opposite edge bleeding into the
        /// icon's borders.
        /// </summary>
        private void OnIconRequestComplete(Boolean lRequestResult, WebPImage img)
        {
            if(lRequestResult && img.Texture != null)
            {
                if(m_CustomImage != null) m_CustomImage.DisposeTexture();
                m_CustomImage = img;
                m_PendingImage = null;

                img.Texture.wrapMode = TextureWrapMode.Clamp;
                if (m_IconImage != null)
                {
                    m_IconImage.SetTexture(img.Texture);
                    m_IconImage.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Releases both WebP textures and drops the UIManager subscription; removing a handler
        /// that was never added has no effect.
        /// </summary>
        private void OnDestroy()
        {
			if(m_CustomImage != null) m_CustomImage.DisposeTexture();
			if(m_PendingImage != null) m_PendingImage.DisposeTexture();

			UIManager.OnActivePanelsChanged -= OnActiveChange;
        }

        /// <summary>
        /// Acts only while a count is animating: it kills the view tween, hides the panel and stops
        /// the coroutine, then SetValue with instant set writes the target at once, so the next
        /// enable shows the final value. That SetValue call can report completion again when the
        /// target is at or above the maximum.
        /// </summary>
        private void OnDisable()
        {
            if ( m_rHandle != null )
            {
                if (m_ViewTween != null) m_ViewTween.Kill(false);
                m_ViewTween = null;
                gameObject.SetActive(false);
                ChangeState( ViewState.Hide );
                StopCoroutine( m_rHandle );
                m_rHandle = null;
                SetValue( m_TargetValue, true );
            }
        }

        protected void OnActiveChange(System.Boolean active)
        {
            // IMPORTANT INFORMATION!!!
            // When changing scenes, OnActivePannelsChanged is called
            // It appears to do so AFTER the original scene game objects has been destroyed
            // This will cause a NullRef, guard the .SetActive call with a null guard
            // and do our best to verify this object still works if active is true
            if (this == null || this.gameObject == null)
                return;

            // Panel visibility follows the flag; deactivating runs OnDisable, which finishes any
            // running count.
            gameObject.SetActive(active);
        }

        protected void Update()
        {
            // Timer text refreshes only while a timer exists and the panel is active in the
            // hierarchy. Once a countdown has ended, the callback fires on every such frame, not
            // just once.
            if(m_timer != null && gameObject.activeInHierarchy)
            {
                if(m_timer is CountDownTimer && ((CountDownTimer)m_timer).HasEnded())
                {
                    m_lCallback?.Invoke(true);
                }

                UpdateLabel();
            }

            // The cancel glow steps every frame, whatever the panel type.
            UpdateCancelGlow();
        }

        private void UpdateCancelGlow()
        {
            // With no glow mode, the image is held at the glow colour with zero alpha each frame.
            if(m_CancelGlowType == GlowType.None)
            {
                Color c   = m_GlowColour;
                c.a       = 0.0f;
                m_CancelButtonGlowImage.color = c;
                return;
            }

            m_GlowTime += Time.deltaTime;

            // At the end of a cycle, PulseOnce hides the glow and stops. PulseLoop subtracts the
            // period so any overshoot carries into the next cycle: 1.52 seconds becomes 0.02.
            if(m_GlowTime >= GLOW_PERIOD_TOTAL)
            {
                if(m_CancelGlowType == GlowType.PulseOnce)
                {
                    m_CancelButtonGlowImage.gameObject.SetActive(false);
                    m_CancelGlowType = GlowType.None;
                    return;
                }
                else
                    m_GlowTime -= GLOW_PERIOD_TOTAL;
            }

            Color newColor = m_GlowColour;

            // Phases: from 0 to 0.7 seconds the alpha rises on a sine-out curve, from 0.7 to 0.9
            // it falls back, and for the last 0.6 seconds it stays transparent. At 0.8 seconds,
            // the fade-out input is (0.8 − 0.7) / 0.2 = 0.5.
            if(m_GlowTime < GLOW_PERIOD_IN)
            {
                newColor.a       = uTween.SineOut(m_GlowTime / GLOW_PERIOD_IN) * GLOW_ALPHA;
                
            }
            else if(m_GlowTime < GLOW_PERIOD_IN + GLOW_PERIOD_OUT)
            {
                newColor.a       = GLOW_ALPHA - (uTween.SineOut((m_GlowTime - GLOW_PERIOD_IN) / GLOW_PERIOD_OUT) * GLOW_ALPHA);
            
            }
            else
            {
                newColor.a       = 0.0f;
            }

            m_CancelButtonGlowImage.color = newColor;
        }

        #region Button Callbacks
        public void OnTouchClick()
        {
            // The button is disabled and the flag set before the action runs, so the action can
            // re-enable it through EnableTouchClick or SetTouchClickAction; otherwise it stays off
            // until the next Show.
            if (m_TouchAction != null)
            {
                m_TouchActionClicked = true;
                m_Button.interactable = false;
                m_TouchAction.Invoke();
            }
        }

        public void OnCancelClick()
        {
            // Unlike the touch button, the cancel button is disabled after the action returns, so
            // it ends up off even if the action re-enabled it.
            if (m_CancelAction != null)
            {
                m_CancelAction.Invoke();
                m_CancelButton.interactable = false;
            }
        }
        #endregion
    }
}
