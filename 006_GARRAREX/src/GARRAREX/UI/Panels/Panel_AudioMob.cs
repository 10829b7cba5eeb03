/*
 * Hosts the banner and prompt containers for AudioMob ads, sliding them off-screen when hidden and
 * back to their rest positions when shown. Start records the rest positions and snaps the panel
 * hidden. It subscribes to plugin playback and failure events, both of which fade out the loading
 * spinner, and to HUD offset changes that push the banner right past a sidebar. Open recolours the
 * gradients and frames for skippable or rewarded ads, snaps the panel visible and starts the
 * spinner; Close snaps it hidden again. TweenShow and TweenHide animate the same moves after a
 * two-frame delay.
 */
using System.Collections;
using Audiomob;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_AudioMob : Panel
    {
        private const  string AUDIOMOB_LOG_TAG = "AudioMobManager";
    
        private const  float TweenTimeShort = 0.25f;
        private const  float TweenTimeMid   = 0.4f;
    
        [Header("AudioMob Component Holders")]
        [SerializeField] private RectTransform _BannerHolder;
        [SerializeField] private RectTransform _PromptHolder;
    
        [Header("Loading Spinner")]
        [SerializeField] private GARRAREXImage     _SpinnerImage;
        [SerializeField] private RectTransform _SpinnerRect;
    
        [Header("Gradient Colours")]
        [SerializeField] private LinearGradientMeshEffect[] _LinearGradients;
        [SerializeField] private Color[]                    _SkippableGradient;
        [SerializeField] private Color[]                    _RewardedGradient;
    
        [SerializeField] private GameObject[] _SkippableFrames;
        [SerializeField] private GameObject[] _RewardedFrames;

        /// <summary>
        /// Rest positions captured in Start; every show path returns to these, with the banner also
        /// shifted by _BannerDeltaSidebarX.
        /// </summary>
        private float _BannerHolderStartX;
        private float _BannerDeltaSidebarX;
        private float _PromptHolderStartY;

        private bool _IsOpen;
        /// <summary>
        /// Set at once by instant moves, but for animated moves only when the banner tween
        /// finishes, so it keeps the old state during an animation.
        /// </summary>
        private bool _IsHidden;
    
        public  bool IsOpen   => _IsOpen;
        public  bool IsHidden => _IsHidden;

        #region Overrides

        public override ePanelLocation PanelLocation => ePanelLocation.All;

        public override bool IsProtected => true;

        public override bool IsFullScreen => false;

        #endregion
    
        #region Monobehaviour Callbacks
    
        private void Start()
        {
            // Positions are read before the first hide; otherwise the off-screen values would be
            // stored as rest positions.
            _BannerHolderStartX = _BannerHolder.anchoredPosition.x;
            _PromptHolderStartY = _PromptHolder.anchoredPosition.y;
            _BannerDeltaSidebarX = 0.0f;
            _SpinnerRect.gameObject.SetActive(false);
            TweenPanel(true, false);
            _IsOpen   = false;
            Audiomob.AudiomobPlugin.Instance.OnAdPlaybackStatusChanged += OnAdPlaybackStatusChanged;
            Audiomob.AudiomobPlugin.Instance.OnAdFailed += OnAdFailed;

            Services.UILiveHUD.OnCenterAreaOffsetChanged += OnCenterAreaOffsetChanged;
            // Subscribing first means that any offset change raised by this update reaches the
            // handler.
            Services.UILiveHUD.UpdateCentreAreaOffset();
        }

        protected override void OnBeforeDestroy()
        {
            Services.UILiveHUD.OnCenterAreaOffsetChanged -= OnCenterAreaOffsetChanged;
        }
    
        #endregion
        
        #region Private

        private void OnAdPlaybackStatusChanged(AdSequence adSequence, AdPlaybackStatus status)
        {
            ToggleSpinner(false);
        }
        
        private void OnAdFailed(string adUnitId, AdFailureReason reason)
        {
            ToggleSpinner(false);
        }
        
        private void OnCenterAreaOffsetChanged(Vector2 min, Vector2 max)
        {
            // Negative offsets clamp to zero. For example, a min.x of 120 places the banner 120
            // units right of its start, while -30 leaves it at its start.
            _BannerDeltaSidebarX = Mathf.Max(0, min.x);
            // While the panel is hidden, the offset is only stored; the next show applies it.
            if (!_IsHidden)
            {
                _BannerHolder.SetAnchorPosX(_BannerHolderStartX + _BannerDeltaSidebarX);
            }
        }

        private IEnumerator TweenPanelRoutine(bool hide, bool playAnimation)
        {
            // Defers the move by two frames before tweening.
            yield return null;
            yield return null;
            TweenPanel(hide, playAnimation);
        }
        
        private void TweenPanel(bool hide, bool playAnimation)
        {
            if (playAnimation)
            {
                if (hide)
                {
			        // The prompt target sits its own height plus half the UI root height below the
			        // origin; for example, a 200-high prompt under a 1920-high root goes to -200 -
			        // 960 = -1160. The banner moves left by its full width.
			        float dist = (0.0f - _PromptHolder.rect.height) - (Services.UIManager.CachedTrans.rect.height * 0.5f);
			        // Hiding uses the 0.4 s duration, and showing uses the shorter 0.25 s.
			        _BannerHolder.DOAnchorPosX(0.0f - _BannerHolder.rect.width, TweenTimeMid).OnComplete(() => _IsHidden = true);
			        _PromptHolder.DOAnchorPosY(dist, TweenTimeMid);
                }
                else
                {
			        _BannerHolder.DOAnchorPosX(_BannerHolderStartX + _BannerDeltaSidebarX, TweenTimeShort).OnComplete(() => _IsHidden = false);
			        _PromptHolder.DOAnchorPosY(_PromptHolderStartY, TweenTimeShort);
                }
            }
            else
            {
                if (hide)
                {
			        float dist = (0.0f - _PromptHolder.rect.height) - (Services.UIManager.CachedTrans.rect.height * 0.5f);
			        _BannerHolder.SetAnchorPosX(0.0f - _BannerHolder.rect.width);
			        _PromptHolder.SetAnchorPosY(dist);
                }
                else
                {
			        _BannerHolder.SetAnchorPosX(_BannerHolderStartX + _BannerDeltaSidebarX);
			        _PromptHolder.SetAnchorPosY(_PromptHolderStartY);
                }

                _IsHidden = hide;
            }
        }

        private void SetColours(bool skippable)
        {
            // Both palettes need at least two colours; otherwise the method logs and returns
            // before touching any gradient or frame.
            if (_RewardedGradient == null || _RewardedGradient.Length < 2 || _SkippableGradient == null || _SkippableGradient.Length < 2)
            {
                LogService.LogError("Gradient colours are not set or contain less than 2 colours.");
                return;
            }

            foreach (LinearGradientMeshEffect linearGradient in _LinearGradients)
            {
                // A gradient with fewer than two stops is logged and skipped, while the remaining
                // gradients are still updated.
                if (linearGradient.ColourStops == null || linearGradient.ColourStops.Length < 2)
                {
                    LogService.LogError("LinearGradients ColourStops are `null` or contain less than 2 colours.");
                    continue;
                }

                linearGradient.ColourStops[0].Value = skippable ? _SkippableGradient[0] : _RewardedGradient[0];
                linearGradient.ColourStops[1].Value = skippable ? _SkippableGradient[1] : _RewardedGradient[1];

                linearGradient.Refresh();
            }

            // The two frame sets are toggled opposite each other: skippable frames are on for
            // skippable ads, and rewarded frames are on otherwise.
            for (int i = 0; i < _SkippableFrames.Length; i++)
            {
                _SkippableFrames[i].SetActive(skippable);
            }

            for (int i = 0; i < _RewardedFrames.Length; i++)
            {
                _RewardedFrames[i].SetActive(!skippable);
            }
        }

        private void ToggleSpinner(bool active)
        {
            if (active)
            {
                _SpinnerRect.gameObject.SetActive(true);
                // Rotation is reset so every spin starts from zero; the loop then turns a full 360
                // degrees every half second, indefinitely.
                _SpinnerRect.localRotation = Quaternion.Euler(Vector3.zero);
                _SpinnerRect.DOLocalRotate(new Vector3(0, 0, -360f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
                // Alpha is forced to zero before fading in over 0.4 s, so a spinner that was mid
                // fade-out restarts from invisible.
                _SpinnerImage.color = new Color(1, 1, 1, 0);
                _SpinnerImage.DOFade(1, TweenTimeMid);
            }
            else
            {
                _SpinnerImage.DOFade(0, TweenTimeShort).OnComplete(() =>
                {
                    _SpinnerRect.gameObject.SetActive(false);
                    // Killing the tweens on the rect stops the endless rotation loop once the
                    // spinner is hidden.
                    _SpinnerRect.DOKill();
                });
            }
        }

        #endregion

        #region Public

        public void Open(bool skippable)
        {
            LogService.Log(AUDIOMOB_LOG_TAG, "Opening AudioMob panel.");

            _IsOpen = true;
            
            SetColours(skippable);
            
            // Open and Close jump straight to position without animation.
            TweenPanel(false, false);
            ToggleSpinner(true);
        }

        public void Close()
        {
            LogService.Log(AUDIOMOB_LOG_TAG, "Closing AudioMob panel.");

            _IsOpen = false;

            TweenPanel(true, false);
        }

        public void TweenShow()
        {
            StartCoroutine(TweenPanelRoutine(false, true));
        }

        public void TweenHide()
        {
            StartCoroutine(TweenPanelRoutine(true, true));
        }
        #endregion
    }
}
