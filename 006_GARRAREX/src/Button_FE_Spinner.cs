/*
 * Drives the login reward-wheel button between a ready state and a waiting state. The ready state
 * shows a spinning, pulsing icon with shine and notification, and the waiting state uses a taller
 * layout with a per-frame countdown. OnEnable and Reset both read the login-scope wheel config and
 * hide the button when there is none or it has neither a setup nor an expiration. OnEnable always
 * builds the state and plays the pop-in. Reset, called when the reward-wheel state closes,
 * rebuilds only if availability changed.
 */
using System;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX;
using GARRAREX.Reward.Wheel;
using GARRAREX.UI.Components;
using Brivator;
using UnityEngine;

public class Button_FE_Spinner : MonoBehaviour
{
    [SerializeField] private Transform m_ScaleTransform;
    [SerializeField] private GARRAREXImage m_ImageIcon;
    [SerializeField] private GARRAREXShine m_ShineSFX;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TextCountDown;

    [SerializeField] private Transform m_CountDown;
    [SerializeField] private Transform m_NotificationIcon;
    
    private Sequence m_IntroSequence;
    private Sequence m_ReadySequence;

    private bool m_BonusAvailable;

    private Setup m_Setup;

    // ------------------------------------------------------------------------
    public void Reset()
    {
        Setup config = Services.RewardWheelManager.GetConfig(eScope.Login);
        if (config == null || (config.HasSetup == false && config.Expiration == null))
        {
            gameObject.SetActive(false);
            return;
        }

        bool previousAvailability = m_BonusAvailable;
        
        m_Setup = config;
        m_BonusAvailable = config.HasSetup;

        // Rebuilding only on a change keeps a running ready loop from being restarted each time
        // the wheel closes.
        if (previousAvailability != m_BonusAvailable)
        {
            SetupButtonState();
        }
    }

    // ------------------------------------------------------------------------
    private void OnEnable()
    {
        Setup config = Services.RewardWheelManager.GetConfig(eScope.Login);
        if (config == null || (config.HasSetup == false && config.Expiration == null))
        {
            gameObject.SetActive(false);
            return;
        }
        
        m_Setup = config;
        m_BonusAvailable = config.HasSetup;
        SetupButtonState();
        PlayIntroAnimations();
        State_RewardWheel.OnStateClosed += OnRefresh;
    }

    // ------------------------------------------------------------------------
    private void OnDisable()
    {
        DisableAnimations();
        State_RewardWheel.OnStateClosed -= OnRefresh;
    }
    
    // ------------------------------------------------------------------------
    private void OnDestroy()
    {
        DOTween.Kill(m_ImageIcon);
        DOTween.Kill(m_IntroSequence);
        DOTween.Kill(m_ReadySequence);
        DOTween.Kill(m_ScaleTransform);
    }

    // ------------------------------------------------------------------------
    void Update()
    {
        // Only the waiting state shows a countdown, so the text is refreshed every frame just
        // then.
        if (m_BonusAvailable == false && m_Setup != null && m_TextCountDown != null)
        {
            m_TextCountDown.text = GetTimeRemainingText(m_Setup.TimeLeft);
        }
    }

    // ------------------------------------------------------------------------
    private void PlayIntroAnimations()
    {
        m_ScaleTransform.localScale = Vector2.zero;

        m_IntroSequence = DOTween.Sequence();
        m_IntroSequence.AppendInterval(0.5f);
        // Targeting the scale transform lets DOTween.Kill(m_ScaleTransform) stop this sequence as
        // well.
        m_IntroSequence.SetTarget(m_ScaleTransform);
        m_IntroSequence.Append(m_ScaleTransform.DOScale(1, 0.5f).SetEase(Ease.OutBack));
    }

    // ------------------------------------------------------------------------
    private void DisableAnimations()
    {
        DOTween.Kill(m_ImageIcon);
        DOTween.Kill(m_IntroSequence);
        DOTween.Kill(m_ReadySequence);
        DOTween.Kill(m_ScaleTransform);

        m_ShineSFX.gameObject.SetActive(false);
        // Killing the loop mid-spin or mid-pulse leaves the icon rotated or scaled, so both are
        // reset here.
        m_ImageIcon.transform.localScale = Vector3.one;
        m_ImageIcon.transform.localRotation = Quaternion.identity;
    }

    // ------------------------------------------------------------------------
    private void OnRefresh()
    {
        Reset();
    }
    
    // ------------------------------------------------------------------------
    private void SetupButtonState()
    {
        if (m_BonusAvailable)
        {
            SetupReadyState();
        }
        else
        {
            SetupWaitingState();
        }
    }

    private void SetupReadyState()
    {
        // The ready layout is 105 units tall on both this rect and its first child. The waiting
        // state uses 140 and shows the countdown.
        GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 105);
        transform.GetChild(0).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 105);
        m_CountDown.gameObject.SetActive(false);

        m_ShineSFX.gameObject.SetActive(true);
        m_ReadySequence = DOTween.Sequence();
        // FastBeyond360 makes the -720 target spin two full turns over 2 s instead of taking the
        // shortest path.
        m_ReadySequence.Append(m_ImageIcon.transform.DOLocalRotate(new Vector3(0, 0, -720), 2, RotateMode.FastBeyond360).SetEase(Ease.InOutCirc));
        m_ReadySequence.AppendInterval(0.25f);
        
        var shrink = new Vector3(0.95f, 0.95f, 0.95f);
        var expand = new Vector3(1.05f, 1.05f, 1.05f);
        m_ReadySequence.Append(m_ImageIcon.transform.DOScale(shrink, 0.25f).SetEase(Ease.InOutBounce));
        m_ReadySequence.Append(m_ImageIcon.transform.DOScale(expand, 0.5f).SetEase(Ease.InOutBounce));
        m_ReadySequence.Append(m_ImageIcon.transform.DOScale(shrink, 0.25f).SetEase(Ease.InOutBounce));
        m_ReadySequence.Append(m_ImageIcon.transform.DOScale(expand, 0.5f).SetEase(Ease.InOutBounce));
        m_ReadySequence.Append(m_ImageIcon.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InOutBounce));

        // Each cycle is the 2 s spin, a 0.25 s pause, pulses of 0.25 + 0.5 + 0.25 + 0.5 + 0.25 =
        // 1.75 s and a final 0.25 s pause, 4.25 s in all, looped forever. The m_ImageIcon target
        // lets Kill(m_ImageIcon) stop it.
        m_ReadySequence.SetTarget(m_ImageIcon);

        m_ReadySequence.AppendInterval(0.25f);
        m_ReadySequence.SetLoops(-1);
        
        m_NotificationIcon.gameObject.SetActive(true);
    }

    // ------------------------------------------------------------------------
    private void SetupWaitingState()
    {
        GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 140);
        transform.GetChild(0).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 140);
        m_CountDown.gameObject.SetActive(true);
        
        if (m_ReadySequence != null)
        {
            m_ReadySequence.Kill();
            m_ReadySequence = null;
        }
        
        m_ShineSFX.gameObject.SetActive(false);
        m_NotificationIcon.gameObject.SetActive(false);
    }

    // ------------------------------------------------------------------------
    public static string GetTimeRemainingText(float timeLeft)
    {
        // TimeSpan.FromSeconds throws for NaN or for values beyond TimeSpan's range.
        TimeSpan ts = TimeSpan.FromSeconds(timeLeft);

        // Shows at most the two largest non-zero units, each followed by its localised
        // abbreviation. For example, 90061 s gives 1 day 1 hour, 86400 s gives just 1 day, 3725 s
        // gives 1 hour 2 minutes, and 65 s gives 1 minute 5 seconds.
        if (ts.TotalSeconds > 0)
        {
            int days = (int)ts.TotalDays;
            int hours = ts.Hours;
            int minutes = ts.Minutes;
            int seconds = ts.Seconds;

            if (days > 0)
            {
                if (hours > 0)
                {
                    return Cysharp.Text.ZString.Format("{0}{1} {2}{3}", days.ToString(), GARRAREX.LocalisationKeys.DaysAbb.Localise(), hours.ToString(), GARRAREX.LocalisationKeys.HoursAbb.Localise());
                }
                else
                {
                    return Cysharp.Text.ZString.Format("{0}{1}", days.ToString(), GARRAREX.LocalisationKeys.DaysAbb.Localise());
                }
            }
            else if (hours > 0)
            {
                return Cysharp.Text.ZString.Format("{0}{1} {2}{3}", hours.ToString(), GARRAREX.LocalisationKeys.HoursAbb.Localise(), minutes.ToString(),  GARRAREX.LocalisationKeys.MinutesAbb.Localise());
            }
            else if (minutes > 0)
            {
                return Cysharp.Text.ZString.Format("{0}{1} {2}{3}", minutes.ToString(), GARRAREX.LocalisationKeys.MinutesAbb.Localise(), seconds.ToString(), GARRAREX.LocalisationKeys.SecondsAbb.Localise());
            }
            else
            {
                return Cysharp.Text.ZString.Format("{0}{1}", seconds.ToString(), GARRAREX.LocalisationKeys.SecondsAbb.Localise());
            }
        }

        // Zero or negative time shows 0 seconds. A positive value under one second reaches the
        // seconds branch above and also prints 0.
        return Cysharp.Text.ZString.Format("0{0}", GARRAREX.LocalisationKeys.SecondsAbb.Localise());
    }
}
