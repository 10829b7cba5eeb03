using System;
using System.Collections;
using System.Collections.Generic;
using Adverts;
using Cysharp.Text;
using DG.Tweening;
using Brivator;
using GARRAREX;
using GARRAREX.Reward.Wheel;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;
using Object = UnityEngine.Object;
using static Adverts.Advert;

/// <summary>
/// A UI panel that shows a reward wheel. Initialise or Reset builds one segment per Setup entry and
/// plays the intro, and then an attract light loop runs. OnBtnSpin raises onStartAction.
/// InitialiseSpin starts an endless pre-spin, and SpinWheel(winIndex) replaces it with an eased
/// spin that lands on that segment. OnWheelSpinComplete flashes the winner and passes the win clip
/// to onCompleteAction.
/// </summary>
public class Panel_RewardSpinner : Panel
{
    /// <summary>
    /// Format string for Resources paths. GetAudioClip inserts a clip name, so
    /// "AV_SFX_UI_FreeCoins_Land_On_Number" loads from
    /// "Audio/Spinner/AV_SFX_UI_FreeCoins_Land_On_Number".
    /// </summary>
    private const string AudioResourcePath = "Audio/Spinner/{0}";
    private const string AudioClipIntroName = "AV_SFX_UI_FreeCoins_Transition2Wheel";
    private const string AudioClipIdleName = "AV_SFX_UI_FreeCoins_Wheel_Idle01";
    private const string AudioClipClick2Spin = "AV_SFX_UI_FreeCoins_Click2Spin";
    private const string AudioClipLandName = "AV_SFX_UI_FreeCoins_Land_On_Number";
    private const string AudioClipWinnerName = "AV_SFX_UI_FreeCoins_Congratulations";

    /// <summary>
    /// Sprite names looked up in collection. GetBalanceSpriteAndValue and SetButtonAdvert choose
    /// among them.
    /// </summary>
    private const string SpriteIconCrowns = "crown_icon";
    private const string SpriteIconCoin = "coin_icon";
    private const string SpriteIconGem = "gem_icon";
    private const string SpriteIconBoost = "boost_token";
    private const string SpriteIconSuperBoost = "super_boost_token";
    private const string SpriteIconAdvert = "spinner_advert";
    private const string SpriteIconSpinner = "Loading";

    /// <summary>
    /// Trigger hashes for the animator. Reset and OnWheelSpinComplete each clear one trigger before
    /// setting the other, so a stale trigger cannot fire after the state changes.
    /// </summary>
    private static readonly int AnimatorSpin = Animator.StringToHash("Spinner_Reward");
    private static readonly int AnimatorReset = Animator.StringToHash("Reset");

    /// <summary>
    /// Callbacks assigned by the owner of the panel and raised through AttemptInvoke from the
    /// button handlers and the spin completion.
    /// </summary>
    [HideInInspector]
    public Action onStartAction;
    /// <summary>
    /// Receives the winner clip loaded in OnWheelSpinComplete. _currentClip is cleared before the
    /// call, so this panel does not unload that clip later.
    /// </summary>
    [HideInInspector]
    public Action<AudioClip> onCompleteAction;
    [HideInInspector]
    public Action onExitAction;
    [HideInInspector]
    public Action onInfoAction;

    [Header("Wheel Setup")]
    [SerializeField]
    private GameObject segmentPrefab = default;
    [SerializeField]
    private Transform wheelTransform = default;
    /// <summary>
    /// Length in seconds of the final spin. SpinWheel also rounds it up to get the number of full
    /// turns: 2.8 becomes 3 turns, which is -1080 degrees before the winner angle is added.
    /// </summary>
    [SerializeField]
    private float spinTime = 2.8f;
    /// <summary>
    /// Seconds for one full 360-degree turn of the looping pre-spin in InitialiseSpin.
    /// </summary>
    [SerializeField]
    private float initialSpinTime = 0.25f;
    /// <summary>
    /// Added both to the wheel's starting angle in GenerateWheel and to the landing angle in
    /// SpinWheel, so the segment positions and the pointer stay aligned.
    /// </summary>
    [SerializeField]
    private float angleOffset = default;
    /// <summary>
    /// InitialiseSpin picks one of these at random for each spin, so the array must hold at least
    /// one entry.
    /// </summary>
    [SerializeField]
    private Ease[] easeCurve = default;

    [Header("Background Images")]
    [SerializeField]
    private GARRAREXImage imgBackground = default;
    [SerializeField]
    private GARRAREXImage imgGlow = default;

    [Header("Animations")]
    [SerializeField]
    private Animator animator = default;
    [SerializeField]
    private Transform animArrow = default;
    [SerializeField]
    private Transform animTitle = default;
    [SerializeField]
    private Transform animAction = default;

    [Header("Currency")]
    [SerializeField]
    private GARRAREXCurrency currencyUI = default;

    [Header("Title")]
    [SerializeField]
    private GARRAREXTextMeshProUGUI rewardTitle = default;

    [Header("Buttons")]
    [SerializeField]
    private GARRAREXButton closeButton = default;
    [SerializeField]
    private GARRAREXButton infoButton = default;
    [SerializeField]
    private GARRAREXButton actionButton = default;
    [SerializeField]
    private CanvasGroup actionButtonCanvas = default;
    [SerializeField]
    private GARRAREXImage actionButtonBackground = default;
    [SerializeField]
    private GARRAREXTextMeshProUGUI actionButtonText = default;
    [SerializeField]
    private GARRAREXImage actionButtonIcon = default;
    [SerializeField]
    private SpriteCollection collection = default;

    [Header("Audio")]
    [SerializeField]
    private AudioSource audioSource = default;
    /// <summary>
    /// Starts as LOADING, so an Advert wheel shows the rotating loading icon until SetAdvertState
    /// reports another state.
    /// </summary>
    private eAdState _adState = eAdState.LOADING;

    [Header("Video Unavailable")]
    [SerializeField]
    private GameObject popupVideoUnavailable = default;

    private Setup _setupData = default;
    /// <summary>
    /// Rebuilt by GenerateWheel in the same order as _setupData.SegmentList, so index i addresses
    /// segment i in every colour loop.
    /// </summary>
    private List<GARRAREXImage> _imageList = default;
    /// <summary>
    /// The last clip loaded by GetAudioClip. Keeping it lets a repeated name reuse the clip; a
    /// different name unloads it first.
    /// </summary>
    private AudioClip _currentClip = default;
    /// <summary>
    /// Handles kept so that ResetWheel, AnimateReset and OnAnimateIntroComplete can stop the
    /// endless timer and attract coroutines before starting new ones.
    /// </summary>
    private Coroutine _timerCoroutine = default;
    private Coroutine _attractCoroutine = default;
    /// <summary>
    /// Endless pre-spin loop. SpinWheel kills it before starting the landing tween.
    /// </summary>
    private Sequence _seqPreSpin = default;
    private Sequence _seqRotate = default;
    private Sequence _seqVideoUnavailable = default;
    /// <summary>
    /// Endless rotation of the loading icon on the action button. Null means it is not running,
    /// which stops SetButtonAdvert from starting a second one.
    /// </summary>
    private Tweener _tweenerLoading = default;

    /// <summary>
    /// Set by SpinWheel and read after the spin by OnWheelSpinComplete and AnimateWin.
    /// </summary>
    private int _winnerIndex = default;
    private Ease _easeType = default;

    /// <summary>
    /// True from InitialiseSpin until OnWheelSpinComplete ends. While it is true, OnBtnSpin does
    /// nothing.
    /// </summary>
    public bool IsSpinning
    {
        get;
        private set;
    }

    /// <summary>
    /// A null Setup is ignored. ResetWheel must run before GenerateWheel so that old segments are
    /// removed before new ones are added under wheelTransform.
    /// </summary>
    public void Initialise(Setup data)
    {
        if (data != null)
        {
            _setupData = data;
            Services.AudioManager.SetAudioMixerOnAudioSource(audioSource, AudioManager.AudioType.SFX);
            ResetWheel();
            GenerateWheel();
            AnimateIntro();
        }
    }

    /// <summary>
    /// Shows the buttons again, because InitialiseSpin hid them. The wheel is rebuilt for the new
    /// data, and AnimateIntro(false) skips the panel fade and delays the action button by 1 s.
    /// </summary>
    public void Reset(Setup data)
    {
        _setupData = data;
        IsSpinning = false;
        SetButtonVisible(true);
        ResetWheel();
        GenerateWheel();
        animator.ResetTrigger(AnimatorSpin);
        animator.SetTrigger(AnimatorReset);
        AnimateIntro(false);
    }

    #region Button Controller

    /// <summary>
    /// Starts a spin whose landing point is not known yet. Buttons are hidden, the attract loop
    /// stops and every segment is lit until SpinWheel is called.
    /// </summary>
    public void InitialiseSpin()
    {
        IsSpinning = true;

        SetButtonVisible(false);
        AnimateReset();

        // The target is the current angle minus 360. With FastBeyond360 each loop turns the wheel
        // one full negative turn: from z = 30 the tween goes to -330.
        var angle = wheelTransform.localRotation.eulerAngles.z - 360f;
        // The ease is chosen here and stored, and SpinWheel applies it to the landing tween.
        _easeType = easeCurve[UnityEngine.Random.Range(0, easeCurve.Length)];
        LogService.Log(ZString.Format("[SPIN] Curve Type:{0}", _easeType));
        _seqPreSpin = DOTween.Sequence();
        _seqPreSpin.Append(wheelTransform.DOLocalRotate(new Vector3(0, 0, angle), initialSpinTime, RotateMode.FastBeyond360).SetEase(Ease.Linear));
        // -1 loops forever. Only SpinWheel, ResetWheel or OnDestroy end the pre-spin.
        _seqPreSpin.SetLoops(-1);
    }

    /// <summary>
    /// Needs InitialiseSpin to have run first, so that _seqPreSpin and _easeType are set.
    /// </summary>
    public void SpinWheel(int winIndex)
    {
        _winnerIndex = winIndex;

        _seqPreSpin.Kill();

        // The segment's RangePosition fraction is turned into degrees; a value of 0.25 gives 90.
        var winAngle = _setupData.SegmentList[_winnerIndex].RangePosition() * 360;
        // Example with spinTime 2.8, winAngle 90 and angleOffset 0: -(360 * 3) + 90 = -990. That
        // is three full negative turns, then the winner's angle.
        var targetAngle = -(360 * Mathf.CeilToInt(spinTime)) + winAngle + angleOffset;

        wheelTransform.DOLocalRotate(new Vector3(0, 0, targetAngle), spinTime, RotateMode.FastBeyond360).SetEase(_easeType).OnComplete(() =>
            StartCoroutine(OnWheelSpinComplete()));
    }

    /// <summary>
    /// Fades the popup in over 0.5 s, holds it for 4.5 s and fades it out over 0.5 s, 5.5 s in
    /// total. OnBtnVideoUnavailable then hides the popup and clears the sequence. While a sequence
    /// exists, further calls return at once.
    /// </summary>
    public void ShowVideoUnavailable()
    {
        if (_seqVideoUnavailable != null)
        {
            return;
        }

        var canvasGroup = popupVideoUnavailable.GetComponent<CanvasGroup>();

        // The fade tweens the popup's CanvasGroup alpha, so a popup without one is never shown.
        if (canvasGroup == null)
        {
            return;
        }

        canvasGroup.alpha = 0.0f;
        popupVideoUnavailable.SetActive(true);

        _seqVideoUnavailable = DOTween.Sequence();
        // Targeting the CanvasGroup lets a DOTween.Kill on that component also stop this sequence.
        _seqVideoUnavailable.SetTarget(canvasGroup);
        _seqVideoUnavailable.Append(DOTween.To(() => canvasGroup.alpha, (x) => canvasGroup.alpha = x, 1, 0.5f).SetEase(Ease.Linear));
        _seqVideoUnavailable.AppendInterval(4.5f);
        _seqVideoUnavailable.Append(DOTween.To(() => canvasGroup.alpha, (x) => canvasGroup.alpha = x, 0, 0.5f).SetEase(Ease.Linear));
        _seqVideoUnavailable.OnComplete(OnBtnVideoUnavailable);
    }

    /// <summary>
    /// Stores the advert state and redraws the action button for it through SetButtonAdvert.
    /// </summary>
    public void SetAdvertState(eAdState state)
    {
        _adState = state;
        SetButtonAdvert();
    }

    public void UpdateBalance()
    {
        currencyUI.UpdateBalance(true);
    }

    #endregion

    #region Unity Functions

    protected override void Awake()
    {
        base.Awake();
        // Runs once on creation, so particle systems sort above this panel's canvas before
        // anything is shown.
        FixParticleLayer();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Passes false because Unity destroys the child segments together with the panel. Only the
        // coroutines and tweens need stopping.
        ResetWheel(false);

        if (_currentClip != null)
        {
            // Unloads the last clip still cached here. Clips handed to onCompleteAction or
            // scheduled for unload by AnimateIntro were cleared from _currentClip first, so they
            // are not unloaded here.
            Resources.UnloadAsset(_currentClip);
        }

        // Tweens are killed both by reference and by target (animTitle, animAction,
        // wheelTransform), which also catches the unnamed intro scale tweens and spin tween.
        DOTween.Kill(_seqRotate);
        DOTween.Kill(_tweenerLoading);
        DOTween.Kill(animTitle);
        DOTween.Kill(animAction);
        DOTween.Kill(wheelTransform);
        DOTween.Kill(_tweenerLoading);
        DOTween.Kill(this);
        DOTween.Kill(_seqPreSpin);
        DOTween.Kill(_seqVideoUnavailable);
    }

    #endregion

    /// <summary>
    /// Stops every coroutine and tween tied to the current wheel and, by default, destroys the
    /// segments. When the wheel has no children there is nothing to reset, so a first Initialise
    /// returns at once.
    /// </summary>
    private void ResetWheel(bool destroyChildren = true)
    {
        if (wheelTransform == null || wheelTransform.childCount == 0)
        {
            return;
        }

        if (_attractCoroutine != null)
        {
            StopCoroutine(_attractCoroutine);
            _attractCoroutine = null;
        }

        if (_timerCoroutine != null)
        {
            StopCoroutine(_timerCoroutine);
            _timerCoroutine = null;
        }

        DOTween.Kill(_seqPreSpin);
        DOTween.Kill(_seqRotate);
        _seqRotate = null;
        DOTween.Kill(_seqVideoUnavailable);

        if (destroyChildren)
        {
            // Destroy takes effect only at the end of the frame. Without the SetParent(null)
            // before it, childCount would not fall and this loop would never end.
            while (wheelTransform.childCount > 0)
            {
                var child = wheelTransform.GetChild(0);
                child.SetParent(null); //must be called before destroying
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Creates one segment per SegmentList entry. Each segment is turned by the running total of
    /// the previous segments' Degrees, so segments of 90, 90 and 180 degrees sit at 0, -90 and
    /// -180.
    /// </summary>
    private void GenerateWheel()
    {
        if (wheelTransform == null || segmentPrefab == null)
        {
            return;
        }

        // Title, colours and action button come from the same Setup, so a Reset with new data
        // redraws all of them.
        rewardTitle.text = _setupData.LocaSpinTitle;
        imgBackground.color = _setupData.ColorBackground;
        imgGlow.color = _setupData.ColourGlow;

        SetButtonType(_setupData.Type, _setupData.Cost);

        var rotation = 0f;
        _imageList = new List<GARRAREXImage>();
        // Only the first segment's "Separator" child is looked up. It is moved under the last
        // segment, keeping its world pose, once the loop reaches that segment.
        Transform separator = null;
        // Collects every label so that ResizeFontCR can give all of them one shared font size.
        var textArray = new TMP_Text[_setupData.SegmentList.Count];

        for (var i = 0; i < _setupData.SegmentList.Count; i++)
        {
            var segment = Instantiate(segmentPrefab, wheelTransform);
            segment.name = ZString.Format("WS_{0}", i);
            segment.transform.localPosition = Vector3.zero;
            segment.transform.localScale = Vector3.one;
            segment.SetActive(true);

            var data = _setupData.SegmentList[i];
            if (separator == null)
            {
                separator = segment.transform.Find("Separator");
            }

            var image = segment.GetComponent<GARRAREXImage>();
            image.color = data.ColorOff;
            _imageList.Add(image);
            // The segment image's fill amount comes from the entry's Scale, which sets how much of
            // the circle the segment covers.
            image.fillAmount = data.Scale;

            GetBalanceSpriteAndValue(data.Balance, out var sprite, out var value);

            var rotationObj = segment.transform.Find("Rotation");
            rotationObj.gameObject.SetActive(true);
            var text = segment.GetComponentOfChild<TMP_Text>("Rotation/Text");
            var icon = segment.GetComponentOfChild<GARRAREXImage>("Rotation/Icon");
            textArray[i] = text;
            text.enableAutoSizing = true;
            icon.overrideSprite = sprite;

            // A Dummy wheel hides its prizes behind "???" but keeps the prize icons.
            if (_setupData.Type == Setup.eWheelType.Dummy)
            {
                text.SetText("???");
                text.color = Color.white;
            }
            else
            {
                text.SetText(Localisation.ConvertNumber(value));
                text.color = Color.white;
            }

            // Turns the label back by half the segment's Degrees to centre it: a 90-degree segment
            // gets a label at -45 degrees.
            rotationObj.localRotation = Quaternion.Euler(0, 0, _setupData.SegmentList[i].Degrees * -0.5f);
            segment.transform.localRotation = Quaternion.Euler(0, 0, rotation);

            //Add the last separator to the last segment
            if (i == _setupData.SegmentList.Count - 1)
            {
                separator.SetParent(segment.transform, true);
            }

            rotation -= _setupData.SegmentList[i].Degrees;
        }

        StartCoroutine(ResizeFontCR(textArray));
        // Starts the wheel with the first segment's ScaleCenter fraction in degrees plus
        // angleOffset; 0.125 gives 45 + angleOffset.
        wheelTransform.eulerAngles = new Vector3(0, 0, _setupData.SegmentList[0].ScaleCenter * 360 + angleOffset);
    }

    /// <summary>
    /// Waits for the end of the frame so that TextMeshPro auto-sizing has set each label's
    /// fontSize. It then fixes every label at the smallest size: sizes 24, 18 and 30 all become 18.
    /// An empty array leaves nothing changed.
    /// </summary>
    private static IEnumerator ResizeFontCR(TMP_Text[] textList)
    {
        yield return new WaitForEndOfFrame();

        //Find Smallest font size to apply to all
        var size = float.MaxValue;
        for (int i = 0; i < textList.Length; i++)
        {
            if (size > textList[i].fontSize)
            {
                size = textList[i].fontSize;
            }
        }

        for (int i = 0; i < textList.Length; i++)
        {
            textList[i].enableAutoSizing = false;
            textList[i].fontSize = size;
        }
    }

    /// <summary>
    /// Plays the landing sound and the win animator trigger, then waits for AnimateWin to finish
    /// its flashing. The winner then stays lit and IsSpinning is cleared before the owner is told.
    /// </summary>
    private IEnumerator OnWheelSpinComplete()
    {
        PlayAudio(AudioClipLandName);
        animator.ResetTrigger(AnimatorReset);
        animator.SetTrigger(AnimatorSpin);
        yield return StartCoroutine(AnimateWin());

        _imageList[_winnerIndex].color = _setupData.SegmentList[_winnerIndex].ColorOn;
        var clip = GetAudioClip(AudioClipWinnerName);
        // Clearing the cache hands the win clip to onCompleteAction. Neither the next GetAudioClip
        // with another name nor OnDestroy will unload it.
        _currentClip = null;
        IsSpinning = false;
        onCompleteAction.AttemptInvoke(clip);
    }

    /// <summary>
    /// Returns the cached clip when the name matches. Otherwise it unloads the cached clip and
    /// loads the new one from "Audio/Spinner/{name}".
    /// </summary>
    private AudioClip GetAudioClip(string clipName)
    {
        var load = true;
        if (_currentClip != null)
        {
            if (!_currentClip.name.Equals(clipName))
            {
                Resources.UnloadAsset(_currentClip);
            }
            else
            {
                load = false;
            }
        }

        if (load)
        {
            _currentClip = Resources.Load<AudioClip>(ZString.Format(AudioResourcePath, clipName));
            // Sets the clip's name to the requested name so that the next call's name comparison
            // matches it.
            _currentClip.name = clipName;
        }

        return _currentClip;
    }

    private void PlayAudio(string clipName)
    {
        // The clip stays cached in _currentClip, so repeated idle sounds from AnimationArrow reuse
        // it instead of reloading.
        audioSource.PlayOneShot(GetAudioClip(clipName));
    }

    private void SetButtonVisible(bool visible)
    {
        actionButton.gameObject.SetActive(visible);
        closeButton.gameObject.SetActive(visible);
        infoButton.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Sets the action button from the wheel type. Coins shows the cost icon and amount, Free shows
    /// the free-spin text, Dummy disables the button and shows the time left, and Advert uses
    /// SetButtonAdvert. Any other value is logged and throws.
    /// </summary>
    private void SetButtonType(Setup.eWheelType type, Balance cost)
    {
        switch (type)
        {
            case Setup.eWheelType.Advert:
                SetButtonAdvert();
                break;
            case Setup.eWheelType.Coins:
                SetActionInteractable(true);
                GetBalanceSpriteAndValue(cost, out var sprite, out var value);
                actionButtonIcon.gameObject.SetActive(true);
                actionButtonIcon.sprite = sprite;
                actionButtonIcon.color = Color.white;
                actionButtonText.text = Localisation.ConvertNumber(value);
                actionButtonIcon.transform.localRotation = Quaternion.identity;
                actionButtonBackground.color = new Color(0f, 1f, 0.588f);
                break;
            case Setup.eWheelType.Free:
                SetActionInteractable(true);
                actionButtonText.text = Localisation.GetText("RewardSpin_SpinFree");
                actionButtonIcon.gameObject.SetActive(false);
                actionButtonBackground.color = new Color(0f, 1f, 0.588f);
                break;
            case Setup.eWheelType.Dummy:
                SetActionInteractable(false);
                // Fills the wait text once here. AnimationTimer refreshes it every second after
                // the intro.
                actionButtonText.text = Localisation.GetTextWithReplacements("RewardSpin_Wait", new Dictionary<string, string>
                {
                    { "<VALUE>", Button_FE_Spinner.GetTimeRemainingText(_setupData.TimeLeft) }
                });
                actionButtonIcon.gameObject.SetActive(false);
                actionButtonBackground.color = Color.gray;
                break;
            default:
                LogService.LogError(ZString.Format("Button Type {0} is unknown", type));
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Loading states show the spinner sprite rotating one turn every 0.5 s. Ready states stop the
    /// rotation and show the advert sprite in black. Failure states show "not available" with no
    /// icon.
    /// </summary>
    private void SetButtonAdvert()
    {
        switch (_adState)
        {
            case eAdState.UNLOADED:
            case eAdState.LOADING:
                actionButtonText.text = Localisation.GetText("RewardSpin_SpinAdvert");
                actionButtonIcon.gameObject.SetActive(true);
                actionButtonIcon.sprite = collection.GetSprite(SpriteIconSpinner);
                actionButtonIcon.color = Color.white;
                if (_tweenerLoading == null)
                {
                    // The rotation is reset only when a new loading tween starts, so repeated
                    // LOADING updates do not restart the spin.
                    actionButtonIcon.transform.localRotation = Quaternion.identity;
                    _tweenerLoading = actionButtonIcon.transform.DOLocalRotate(new Vector3(0f, 0f, -360f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
                }
                break;
            case eAdState.LOADED:
            case eAdState.PLAYING:
            case eAdState.FINISHED:
                actionButtonText.text = Localisation.GetText("RewardSpin_SpinAdvert");
                if (_tweenerLoading != null)
                {
                    _tweenerLoading.Kill();
                    _tweenerLoading = null;
                }
                actionButtonIcon.gameObject.SetActive(true);
                actionButtonIcon.sprite = collection.GetSprite(SpriteIconAdvert);
                actionButtonIcon.color = Color.black;
                actionButtonIcon.transform.localRotation = Quaternion.identity;
                break;
            case eAdState.FAILED:
            case eAdState.EXPIRED:
            case eAdState.PLACEMENT_NOT_AVAILABLE:
                actionButtonText.text = Localisation.GetText("AdsNotAvailable");
                if (_tweenerLoading != null)
                {
                    _tweenerLoading.Kill();
                    _tweenerLoading = null;
                }
                actionButtonIcon.gameObject.SetActive(false);
                break;
        }
        // Passes alpha true, so an advert button that cannot be used is drawn at half opacity.
        SetActionInteractable(IsAdvertButtonInteractable(), true);
        actionButtonBackground.color = new Color(0f, 1f, 0.588f);
    }

    private bool IsAdvertButtonInteractable()
    {
        // Only LOADED, PLAYING or FINISHED allow a press. UNLOADED, LOADING and the failure states
        // return false.
        return _adState switch
        {
            eAdState.PLAYING or eAdState.LOADED or eAdState.FINISHED => true,
            _ => false
        };
    }

    /// <summary>
    /// The Button and its CanvasGroup are switched together. Alpha changes only when asked: (false,
    /// true) gives 0.5 and (true, true) gives 1, while (x, false) leaves alpha as it was.
    /// </summary>
    private void SetActionInteractable(bool active, bool alpha = false)
    {
        actionButton.interactable = active;
        actionButtonCanvas.interactable = active;
        if (alpha)
        {
            actionButtonCanvas.alpha = active ? 1f : 0.5f;
        }
    }

    /// <summary>
    /// The first positive amount in the order Crowns, Coins, Gems, normal boost, super boost
    /// decides the result. Coins 0 with Gems 5 gives the gem icon and 5. When every amount is zero
    /// or below, the result is the coin icon and 0.
    /// </summary>
    private void GetBalanceSpriteAndValue(Balance balance, out Sprite sprite, out int value)
    {
        if (balance.Crowns > 0)
        {
            sprite = collection.GetSprite(SpriteIconCrowns);
            value = balance.Crowns;
        }
        else if (balance.Coins > 0)
        {
            sprite = collection.GetSprite(SpriteIconCoin);
            value = balance.Coins;
        }
        else if (balance.Gems > 0)
        {
            sprite = collection.GetSprite(SpriteIconGem);
            value = balance.Gems;
        }
        else if (balance.BuildMachineNormal > 0)
        {
            sprite = collection.GetSprite(SpriteIconBoost);
            value = balance.BuildMachineNormal;
        }
        else if (balance.BuildMachineSuper > 0)
        {
            sprite = collection.GetSprite(SpriteIconSuperBoost);
            value = balance.BuildMachineSuper;
        }
        else
        {
            sprite = collection.GetSprite(SpriteIconCoin);
            value = 0;
        }
    }

    /// <summary>
    /// Gives every ParticleSystemRenderer below the panel, inactive ones too, a sorting order of
    /// the canvas order plus one, so particles draw over the panel's UI. A panel without a Canvas
    /// is left unchanged.
    /// </summary>
    private void FixParticleLayer()
    {
        var canvas = transform.GetComponent<Canvas>();
        if (canvas == null)
        {
            return;
        }
        var systemRenderers = new List<ParticleSystemRenderer>(4);
        transform.GetComponentsInChildren(true, systemRenderers);
        if (systemRenderers.Count > 0)
        {
            for (var i = 0; i < systemRenderers.Count; i++)
            {
                systemRenderers[i].sortingOrder = canvas.sortingOrder + 1;
            }
        }
    }

    public void OnBtnSpin()
    {
        // Presses during a spin are ignored. Otherwise the click sound plays and onStartAction
        // lets the owner start the spin.
        if (!IsSpinning)
        {
            PlayAudio(AudioClipClick2Spin);
            onStartAction.AttemptInvoke();
        }
    }

    public void OnBtnClose()
    {
        onExitAction.AttemptInvoke();
    }

    public void OnBtnInfo()
    {
        onInfoAction.AttemptInvoke();
    }

    /// <summary>
    /// Also runs as the completion callback of the popup sequence. Clearing the field lets
    /// ShowVideoUnavailable show the popup again.
    /// </summary>
    public void OnBtnVideoUnavailable()
    {
        popupVideoUnavailable.SetActive(false);
        _seqVideoUnavailable.Kill();
        _seqVideoUnavailable = null;
    }

    #region Animations

    /// <summary>
    /// The action button stays disabled until OnAnimateIntroComplete, one second later. The title
    /// and button scale up from zero, and a full intro also fades the panel in over 0.2 s.
    /// </summary>
    private void AnimateIntro(bool fullIntro = true)
    {
        SetActionInteractable(false);

        var clip = GetAudioClip(AudioClipIntroName);
        if (clip != null)
        {
            // The intro clip is removed from the cache and unloaded 2.5 s later by its own
            // coroutine, so later GetAudioClip calls do not unload it mid-playback.
            _currentClip = null;
            audioSource.PlayOneShot(clip);
            StartCoroutine(UnloadAssetAfterDelayEnumerator(2.5f, clip));
        }

        animTitle.localScale = Vector3.zero;
        animAction.localScale = Vector3.zero;

        if (fullIntro)
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0.0f;
            DOTween.To(() => canvasGroup.alpha, (x) => canvasGroup.alpha = x, 1, 0.2f).SetEase(Ease.Linear);
        }

        animTitle.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.2f);
        animAction.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(fullIntro ? 0.2f : 1f);
        StartCoroutine(WaitAnimationIntroCompleteEnumerator());
    }

    private IEnumerator WaitAnimationIntroCompleteEnumerator()
    {
        // The wait is a fixed 1 s in both intro modes, whatever the action button's 0.2 s or 1 s
        // delay.
        yield return new WaitForSeconds(1.0f);
        OnAnimateIntroComplete();
    }

    private IEnumerator UnloadAssetAfterDelayEnumerator(float delay,
        Object asset)
    {
        yield return new WaitForSeconds(delay);
        Resources.UnloadAsset(asset);
    }

    /// <summary>
    /// Called when a spin starts. It stops the attract lights, lights every segment, pauses the
    /// arrow wobble and sets the arrow straight.
    /// </summary>
    private void AnimateReset()
    {
        if (_attractCoroutine != null)
        {
            StopCoroutine(_attractCoroutine);
            _attractCoroutine = null;
        }

        for (var i = 0; i < _setupData.SegmentList.Count; i++)
        {
            _imageList[i].color = _setupData.SegmentList[i].ColorOn;
        }

        _seqRotate?.Pause();
        animArrow.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Stops any running loop first, so repeated intros never leave two loops running. Coins and
    /// Free make the button usable, and Advert does so only when the ad state allows; these start
    /// the attract loop. Dummy keeps the button disabled and starts the countdown text.
    /// </summary>
    private void OnAnimateIntroComplete()
    {
        if (_attractCoroutine != null)
        {
            StopCoroutine(_attractCoroutine);
            _attractCoroutine = null;
        }

        if (_timerCoroutine != null)
        {
            StopCoroutine(_timerCoroutine);
            _timerCoroutine = null;
        }

        switch (_setupData.Type)
        {
            case Setup.eWheelType.Coins:
            case Setup.eWheelType.Free:
            case Setup.eWheelType.Advert:
                SetActionInteractable(_setupData.Type != Setup.eWheelType.Advert || IsAdvertButtonInteractable(), true);
                _attractCoroutine = StartCoroutine(AnimationAttract());
                break;
            case Setup.eWheelType.Dummy:
                SetActionInteractable(false);
                _timerCoroutine = StartCoroutine(AnimationTimer());
                break;
        }
    }

    /// <summary>
    /// Plays the idle sound and wobbles the arrow: -10 to +10 degrees twice, then back to 0, 0.5 s
    /// in all. The sequence is built once with auto-kill off and restarted later. ResetWheel clears
    /// _seqRotate, so a rebuilt wheel builds a new one.
    /// </summary>
    private void AnimationArrow()
    {
        PlayAudio(AudioClipIdleName);
        if (_seqRotate == null)
        {
            _seqRotate = DOTween.Sequence();
            _seqRotate.Append(animArrow.DOLocalRotate(new Vector3(0f, 0f, 10f), 0.1f, RotateMode.Fast).SetEase(Ease.OutBounce));
            _seqRotate.Append(animArrow.DOLocalRotate(new Vector3(0f, 0f, -10f), 0.1f, RotateMode.Fast).SetEase(Ease.OutBounce));
            _seqRotate.Append(animArrow.DOLocalRotate(new Vector3(0, 0, 10), 0.1f, RotateMode.Fast).SetEase(Ease.OutBounce));
            _seqRotate.Append(animArrow.DOLocalRotate(new Vector3(0, 0, -10), 0.1f, RotateMode.Fast).SetEase(Ease.OutBounce));
            _seqRotate.Append(animArrow.DOLocalRotate(new Vector3(0, 0, 0), 0.1f, RotateMode.Fast).SetEase(Ease.OutBounce));
            _seqRotate.SetAutoKill(false);
            _seqRotate.SetTarget(animArrow)
                .SetRecyclable(true);
        }
        else
        {
            _seqRotate.Restart(false);
            _seqRotate.Play();
        }
    }

    /// <summary>
    /// Runs until stopped through _attractCoroutine. Each light pattern is preceded by an arrow
    /// wobble.
    /// </summary>
    private IEnumerator AnimationAttract()
    {
        while (true)
        {
            AnimationArrow();
            yield return AttractStyleOne();
            AnimationArrow();
            yield return AttractStyleTwo();
            AnimationArrow();
            yield return AttractStyleThree();
        }
    }

    /// <summary>
    /// Turns every segment off, then toggles the winner 16 times (count 15 down to 0), each step
    /// 2/15 s, about 2.13 s. It starts on ColorOff because 15 is odd and ends on ColorOn because 0
    /// is even.
    /// </summary>
    private IEnumerator AnimateWin()
    {
        for (var i = 0; i < _imageList.Count; i++)
        {
            _imageList[i].color = _setupData.SegmentList[i].ColorOff;
        }

        var count = 15;
        var waitCount = 2f / count;

        while (count >= 0)
        {
            _imageList[_winnerIndex].color = count % 2 == 0 ? _setupData.SegmentList[_winnerIndex].ColorOn : _setupData.SegmentList[_winnerIndex].ColorOff;
            count--;
            yield return new WaitForSeconds(waitCount);
        }
    }

    /// <summary>
    /// Sends one lit segment twice around the wheel, then pauses for 1.5 s. With 8 segments that is
    /// 16 steps of 1.5/16 = 0.09375 s, 3 s in total.
    /// </summary>
    private IEnumerator AttractStyleOne()
    {
        var count = _imageList.Count * 2;
        var waitCount = 1.5f / count;

        for (var i = 0; i < count; i++)
        {
            var index = i % _imageList.Count;
            _imageList[index].color = _setupData.SegmentList[index].ColorOn;
            yield return new WaitForSeconds(waitCount);
            _imageList[index].color = _setupData.SegmentList[index].ColorOff;
        }

        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// The first lap switches segments on one after another and leaves them on. The second lap
    /// switches them off in the same order. A 1.5 s pause follows.
    /// </summary>
    private IEnumerator AttractStyleTwo()
    {
        var count = _imageList.Count * 2;
        var waitCount = 1.5f / count;

        for (var i = 0; i < count; i++)
        {
            var index = i % _imageList.Count;
            var on = i < _imageList.Count;
            _imageList[index].color = on ? _setupData.SegmentList[index].ColorOn : _setupData.SegmentList[index].ColorOff;
            yield return new WaitForSeconds(waitCount);
        }

        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// The same on-then-off pattern as AttractStyleTwo, but the segment order is shuffled once per
    /// call and used for both laps.
    /// </summary>
    private IEnumerator AttractStyleThree()
    {
        var count = _imageList.Count * 2;
        var randomList = new List<int>(_imageList.Count);
        for (var i = 0; i < _imageList.Count; i++)
        {
            randomList.Add(i);
        }

        ShuffleList(randomList);
        var waitCount = 1.5f / count;

        for (var i = 0; i < count; i++)
        {
            var index = randomList[i % _imageList.Count];
            var on = i < _imageList.Count;
            _imageList[index].color = on ? _setupData.SegmentList[index].ColorOn : _setupData.SegmentList[index].ColorOff;
            yield return new WaitForSeconds(waitCount);
        }

        yield return new WaitForSeconds(1.5f);

        // Fisher-Yates shuffle. Random.Range with integers excludes the upper bound, so each swap
        // picks from current up to the last index. The final element is skipped because it could
        // only swap with itself.
        void ShuffleList(List<int> list)
        {
            var lastElem = list.Count - 1;
            for (var current = 0; current < lastElem; current++)
            {
                var randomIndex = UnityEngine.Random.Range(current, list.Count);

                var tmpElem = list[current];
                list[current] = list[randomIndex];
                list[randomIndex] = tmpElem;
            }
        }
    }

    /// <summary>
    /// While the Setup has an Expiration, rewrites the wait text each second with the current time
    /// left. It runs until ResetWheel or OnAnimateIntroComplete stops it through _timerCoroutine.
    /// </summary>
    private IEnumerator AnimationTimer()
    {
        while (true)
        {
            if (_setupData.Expiration != null)
            {
                actionButtonText.text = Localisation.GetTextWithReplacements("RewardSpin_Wait", new Dictionary<string, string>
                {
                    { "<VALUE>", Button_FE_Spinner.GetTimeRemainingText(_setupData.TimeLeft) }
                });
            }

            yield return new WaitForSeconds(1f);
        }
    }

    #endregion
}
