/*
 * Runs an on-screen countdown. SetupPanel needs a CountdownTimerSettings as its first parameter,
 * copies it into fields and can apply control locks. Start then tweens _currentTime from the
 * duration down to zero. On each tween update the panel decides whether the number is visible, and
 * it redraws only when the rounded-up second changes, replaying a fade and scale animation. On
 * completion any end text stays up for one second, then the locks are released and the panel pops
 * itself through UIManager.
 */
using System;
using System.Collections.Generic;
using Norravik.Smartfox.Networking.Components;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Overhaul.Panel.CountdownTimer
{
    public class Panel_CountdownTimer : Panel_BaseMiniGame
    {
        /// <summary>
        /// Options read once by Initialise. A TimerDuration of zero or less falls back to
        /// DefaultTimerDuration, and a ShowFromTimeRemaining of zero or less keeps the number
        /// visible for the whole countdown.
        /// </summary>
        public class CountdownTimerSettings
        {
            public string TimerEndText;
            public float TimerDuration;
            public float ShowFromTimeRemaining;
            public string InfoText;
            public bool ShowInfoText;
            public bool ApplyControlLocks;
            public float CountdownTextSize;
            public float CountdownScaleSize;
            public string CountdownEaseType;
            public bool AnimationFadeOut;
            public float AnimationFadeDuration;
            public float AnimationScaleDuration;
        }
        
        private const string PanelID = "countdown_timer";
        private const float DefaultTimerDuration = 5f;

        private float _timerDuration;
        private float _currentTime;
        private float _showFromTimeRemaining;
        private bool _timerFinished;
        private Vector3 _originalTextTransformScale;

        private bool _showInfoText;
        private string _timerEndText;

        // Countdown Animation
        private float _countdownAnimationScale;
        private string _countdownAnimationEaseType;
        private bool _animationFadeOut;
        private float _animationFadeDuration;
        private float _animationScaleDuration;
        /// <summary>
        /// Holds the current fade and scale sequence, which is killed before a new one starts so
        /// only one plays at a time.
        /// </summary>
        private Sequence _animationSequence;

        [SerializeField] private GARRAREXTextMeshProUGUI timerText;
        [SerializeField] private GARRAREXTextMeshProUGUI infoText;
        [SerializeField] private GameObject infoTextBox;

        public override bool SetupPanel(string panelID, int openedActionID, params object[] parameters)
        {
            base.SetupPanel(panelID, openedActionID, parameters);
            Reset();
            
            // Fails unless the first parameter is a CountdownTimerSettings; the pattern also
            // rejects a null or empty parameter array.
            if (parameters is not { Length: > 0 } || parameters[0] is not CountdownTimerSettings settings)
            {
                Reset();
                return false;
            }
            
            return Initialise(settings);
        }

        private bool Initialise(CountdownTimerSettings settings)
        {
            if (settings == null)
            {
                return false;
            }

            // An empty end text leaves _timerEndText as it was, and Reset does not clear it.
            if (!string.IsNullOrEmpty(settings.TimerEndText))
            {
                _timerEndText = settings.TimerEndText;
            }

            _showInfoText = settings.ShowInfoText;
            
            // The info box appears only when it is enabled and has text; otherwise it is hidden.
            if (_showInfoText && !string.IsNullOrEmpty(settings.InfoText))
            {
                infoTextBox.SetActive(true);
                infoText.text = settings.InfoText;
            }
            else
            {
                infoTextBox.SetActive(false);
            }
            
            _applyControlLocks = settings.ApplyControlLocks;
            
            // Locks are set under PanelID so that StopTimer and OnDestroy release the same set.
            if(_applyControlLocks)
            {
                UIManager.ControlLockManager.SetLocks(_controlLocks, PanelID);
            }

            _showFromTimeRemaining = settings.ShowFromTimeRemaining;
            // For example, a TimerDuration of 0 or -2 gives a 5 second countdown.
            _timerDuration = settings.TimerDuration > 0f ? settings.TimerDuration : DefaultTimerDuration;
            
            _countdownAnimationScale = settings.CountdownScaleSize;
            _countdownAnimationEaseType = settings.CountdownEaseType;
            _animationFadeOut = settings.AnimationFadeOut;
            _animationFadeDuration = settings.AnimationFadeDuration;
            _animationScaleDuration = settings.AnimationScaleDuration;
            
            timerText.fontSizeMax = settings.CountdownTextSize;
            // Each animation restarts from this captured scale, so repeated scale-ups do not
            // compound.
            _originalTextTransformScale = timerText.transform.localScale;
            return true;
        }
        
        /// <summary>
        /// Unity calls Start once, so StartTimer reads whatever settings are stored by then;
        /// nothing else in this class restarts the timer.
        /// </summary>
        private void Start()
        {
            StartTimer();
        }
        
        public  void Reset()
        {
            // Kills tweens targeted at timerText without completing them, so no OnComplete fires.
            DOTween.Kill(timerText, false);
            _currentTime = 0f;
            timerText.text = "";
        }
        
        private void AnimateCountdown()
        {
            _animationSequence?.Kill(false);

            // With AnimationFadeOut set, each number starts opaque and fades out; otherwise it
            // fades in from clear.
            float fromAlpha  = _animationFadeOut ? 1f : 0f;
            float toAlpha = _animationFadeOut ? 0f : 1f;
            
            timerText.transform.localScale = _originalTextTransformScale;
            timerText.alpha = fromAlpha;

            _animationSequence = DOTween.Sequence();
            _animationSequence.Append(timerText.DOFade(toAlpha, _animationFadeDuration));
            // The scale runs in parallel with the fade and grows from the original scale to the
            // original times CountdownScaleSize, e.g. 1 to 1.5. The ease name is converted by
            // TweenComponent.GetEaseType.
            _animationSequence.Join(timerText.transform.DOScale(_originalTextTransformScale * _countdownAnimationScale, _animationScaleDuration).SetEase(TweenComponent.GetEaseType(_countdownAnimationEaseType)));
            // Linked to the text object, so DOTween kills the sequence if that object is
            // destroyed.
            _animationSequence.SetLink(timerText.gameObject);
        }

        private void UpdateTimerText(bool show)
        {
            timerText.gameObject.SetActive(show);

            if (!show)
            {
                return;
            }

            // Rounding up keeps each value on screen for its full second: with 5 seconds, 4.99
            // shows 5, 4.0 shows 4 and 0.01 shows 1, and only exactly 0 reaches the end-text
            // branch.
            int displayValue = Mathf.CeilToInt(_currentTime);
            
            // Only update text and animate when value changes
            if (displayValue != _lastDisplayedSecond)
            {
                // The -1 starting value can never equal a rounded non-negative time, so the first
                // call after StartTimer always draws.
                _lastDisplayedSecond = displayValue;

                // At zero the end text replaces the digit when it is set; otherwise "0" is shown.
                if (displayValue <= 0 && !string.IsNullOrEmpty(_timerEndText))
                {
                    timerText.text = _timerEndText;
                }
                else
                {
                    timerText.text = displayValue.ToString();
                }

                AnimateCountdown();
            }
        }

        private void StartTimer()
        {
            DOTween.Kill(timerText);
            _currentTime = _timerDuration;
            _lastDisplayedSecond = -1;
            // Draws the full duration at once, whatever the show threshold; the first OnUpdate
            // then applies the threshold.
            UpdateTimerText(true);
            
            // Tweens _currentTime linearly to 0 over the same number of seconds, so it drops one
            // unit per second. SetTarget lets DOTween.Kill(timerText) find this tween.
            DOTween.To(() => _currentTime, x => _currentTime = x, 0f, _timerDuration)
                .SetEase(Ease.Linear)
                .SetTarget(timerText)
                .SetLink(timerText.gameObject)
                .OnUpdate(() =>
                {
                    // Example: with a threshold of 3 and a 10 second timer, the number stays
                    // hidden until 3 seconds remain.
                    var show = _showFromTimeRemaining <= 0f || _currentTime <= _showFromTimeRemaining;
                    UpdateTimerText(show);
                })
                .OnComplete(() => TimerComplete().Forget());
        }

        /// <summary>
        /// Run fire-and-forget from OnComplete. _timerFinished is never reset in this class, so
        /// this body runs at most once per panel instance.
        /// </summary>
        private async UniTask TimerComplete()
        {
            if (!_timerFinished)
            {
                _timerFinished = true;
                
                // With end text, it is drawn and held for one second before closing; without it
                // the panel closes at once.
                if (!string.IsNullOrEmpty(_timerEndText))
                {
                    UpdateTimerText(true);
                    await UniTask.Delay(TimeSpan.FromSeconds(1));
                }
                
                StopTimer();
            }
        }
        
        /// <summary>
        /// Stops the countdown tween, releases the locks taken in Initialise and removes this panel
        /// through UIManager.
        /// </summary>
        private void StopTimer()
        {
            DOTween.Kill(timerText);

            if (_applyControlLocks)
            {
                UIManager.ControlLockManager.UnsetLocks(_controlLocks, PanelID);
            }
            
            UIManager.Pop(this);
        }

        /// <summary>
        /// Applied and released as one set under PanelID.
        /// </summary>
        private readonly IEnumerable<string> _controlLocks = new List<string>()
        {
            "movement", 
            "hud_side_buttons", 
            "hud_top_buttons", 
            "hud_minigame", 
            "context_menu",
        };

        private int _lastDisplayedSecond = -1;
        /// <summary>
        /// Stays true until Initialise copies the setting.
        /// </summary>
        private bool _applyControlLocks = true;

        /// <summary>
        /// Also releases the locks and kills the tweens when the panel is destroyed before the
        /// countdown completes.
        /// </summary>
        public void OnDestroy()
        {
            if (_applyControlLocks)
            {
                UIManager.ControlLockManager.UnsetLocks(_controlLocks, PanelID);
            }
            
            DOTween.Kill(timerText);
            _animationSequence?.Kill();
        }
    }
}
