/*
 * Shows daily bonus entries on two page prefabs that swap roles: the current page is on screen and
 * the next page waits hidden. Transition fills the next page with new data and slides it in from
 * one side while the current page slides out the other. When both slides end, OnTransitioned swaps
 * the references, re-enables the buttons and hides the new spare page. Arrow presses are reported
 * through m_OnSwipeAction only while no transition runs and no spinner panel is active, and claims
 * are passed out through m_OnClaimAction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GARRAREX.UI.Components;
using GARRAREX.DailyBonus;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using DG.Tweening;
using Brivator;
using Cysharp.Text;

namespace GARRAREX.UI.Panels
{
  public class Panel_DailyBonus : Panel_BaseMiniGame
  {
    [Serializable]
    public class EntryBackgroundOption
    {
      public EntryBackGroundTypes BackgroundType;
      public Sprite SpriteTexture;
    }

    public enum EntryBackGroundTypes
    {
      Blue,
      Pink
    }

    private const float TweenTime = 0.5f;
    /// <summary>
    /// The vertical anchored position both pages keep during every slide, since only x is animated.
    /// </summary>
    private const float YOffset = -90f;

    [HeaderAttribute("UI Default Colours")]
    [SerializeField] private Color m_TickIconColour = Color.white;
    [SerializeField] private Color m_LockerIconColour = Color.white;

    public Color DefaultTickIconColour => (m_TickIconColour);
    public Color DefaultLockerIconColour => (m_LockerIconColour);

    public Action m_OnExitAction;
    public Action<Button_DailyBonus> m_OnClaimAction;
    public Action<bool, bool> m_OnSwipeAction;

    [SerializeField] private UIDragPressTK m_DragPress;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtSubtitle;
    [SerializeField] private Prefab_DailyBonus m_PrefabCurrent;
    [SerializeField] private Prefab_DailyBonus m_PrefabNext;
    [SerializeField] private EntryBackgroundOption[] m_EntryBackgroundOptions;

    public bool IsTransitioning { get; private set; } = false;
    private RectTransform m_PanelRect;
    private Sequence m_MoveIn;
    private Sequence m_MoveOut;
    private Sprite m_EntryBackgroundTexture;
    
    public Prefab_DailyBonus CurrentTab
    {
      get { return (m_PrefabCurrent); }
    }

    protected override void Awake()
    {
      base.Awake();

      m_PanelRect = GetComponent<RectTransform>();

      m_DragPress.SwipeRecognizerReadyEventHandler += OnSwipeRecognizerReady;

      Brivator.Generic.VerifyObjectsArray(
        ZString.Format("Not all 'EntryBackgroundOption' objects are present within {0} ({1})!", name, typeof(Panel_DailyBonus)),
        m_EntryBackgroundOptions
      );
    }

    /// <summary>
    /// Returns the sprite of the first option whose type matches, skipping null entries. A missing
    /// or empty array, or no match, gives null.
    /// </summary>
    private Sprite GetEntryBackgroundOptionTexture(EntryBackGroundTypes backgroundType)
    {
      if (m_EntryBackgroundOptions is null || m_EntryBackgroundOptions.Length == 0) return null;

      for (int i = 0; i < m_EntryBackgroundOptions.Length; i++)
      {
        if (m_EntryBackgroundOptions[i] is { BackgroundType: var index } && index == backgroundType)
        {
          return m_EntryBackgroundOptions[i].SpriteTexture;
        }
      }

      return null;
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      m_DragPress.SwipeRecognizerReadyEventHandler -= OnSwipeRecognizerReady;
    }

    /// <summary>
    /// Fills only the current page. The colours and background sprite are read as they stand now,
    /// so the setters below must run before this call or before Transition to take effect.
    /// </summary>
    public void Initialise(List<BonusData> bonusData, bool arrowLeft, bool arrowRight)
    {
      m_PrefabCurrent.Initialise(bonusData, arrowLeft, arrowRight, OnClaimAction, m_TickIconColour, m_LockerIconColour, m_EntryBackgroundTexture);
      m_PrefabCurrent.OnSwipeButtonPressed = OnSwipeButtonPressed;
    }

    public void SetupData(DailyBonusSetup setup)
    {
      m_TxtTitle.text = setup.Title;
      m_TxtSubtitle.text = setup.SubTitle;
    }

    /// <summary>
    /// Stores the sprite for pages filled later. A type with no matching option stores null.
    /// </summary>
    public void SetEntryBackgroundColour(EntryBackGroundTypes entryBackgroundType)
    {
      m_EntryBackgroundTexture = GetEntryBackgroundOptionTexture(entryBackgroundType);
    }

    public void SetEntryTickIconColour(Color colour)
    {
      m_TickIconColour = colour;
    }

    public void SetEntryPacklockIconColour(Color colour)
    {
      m_LockerIconColour = colour;
    }

    public void HideSubtitle()
    {
      m_TxtSubtitle.gameObject.SetActive(false);
    }

    /// <summary>
    /// With data, the panel first moves to a page built from that data and waits one slide length
    /// before claiming. With null, it claims from the current page at once.
    /// </summary>
    public void AutoCollectFreeClaim(List<BonusData> bonusData)
    {
      if(bonusData != null)
        Transition(false, bonusData, false, false);
      
      StartCoroutine(CollectCoroutine(bonusData != null));
    }

    /// <summary>
    /// Claims only the first button whose status is Free. If no button is Free, nothing is claimed.
    /// </summary>
    private IEnumerator CollectCoroutine(bool transitionWait)
    {
      if (transitionWait)
        yield return new WaitForSeconds(TweenTime);

      for (int i = 0; i < m_PrefabCurrent.BtnList.Count; i++)
      {
        if (m_PrefabCurrent.BtnList[i].Data.Status == BonusData.eStatus.Free)
        {
          m_OnClaimAction.AttemptInvoke(m_PrefabCurrent.BtnList[i]);
          break;
        }
      }
    }

    /// <summary>
    /// Both pages' buttons are disabled for the slide. For swipeLeft true and a 1080-wide panel,
    /// the next page moves from (1080, -90) to (0, -90) and the current page from (0, -90) to
    /// (-1080, -90). False mirrors this.
    /// </summary>
    public void Transition(bool swipeLeft, List<BonusData> bonusData, bool arrowLeft, bool arrowRight)
    {
      IsTransitioning = true;

      m_PrefabCurrent.ToggleButton(false);
      m_PrefabNext.ToggleButton(false);

      m_PrefabNext.gameObject.SetActive(true);
      m_PrefabNext.Initialise(bonusData, arrowLeft, arrowRight, OnClaimAction, m_TickIconColour, m_LockerIconColour, m_EntryBackgroundTexture);
      m_PrefabNext.OnSwipeButtonPressed = OnSwipeButtonPressed;

      // OnTransitioned is handed to a Task created with a count of 2, one for each slide. Each
      // slide's sequence calls Increment when it finishes.
      Task task = new Task(2, OnTransitioned);
      MoveToCenter(m_PrefabNext.Rect, !swipeLeft, task.Increment);
      MoveToOffscreen(m_PrefabCurrent.Rect, !swipeLeft, task.Increment);
    }

    private void OnTransitioned()
    {
      // Swaps the pages so the one now on screen becomes current and the old one is reused for the
      // next transition.
      var temp = m_PrefabCurrent;

      m_PrefabCurrent = m_PrefabNext;
      m_PrefabNext = temp;

      m_MoveIn = null;
      m_MoveOut = null;

      IsTransitioning = false;

      m_PrefabCurrent.ToggleButton(true);
      m_PrefabNext.ToggleButton(true);

      m_PrefabNext.gameObject.SetActive(false);
    }

    private void MoveToCenter(RectTransform rect, bool swipeLeft, TweenCallback callback)
    {
      Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshOut, 1.0f, 1.0f);

      // Places the page one panel width to the left when swipeLeft is true, otherwise to the
      // right, then animates it to the centre over TweenTime.
      rect.anchoredPosition = new Vector2(swipeLeft ? -m_PanelRect.rect.width : m_PanelRect.rect.width, YOffset);
      m_MoveIn = DOTween.Sequence();
      m_MoveIn.Insert(0.0f, rect.DOAnchorPos(new Vector2(0.0f, YOffset), TweenTime));
      m_MoveIn.SetEase(Ease.InSine);
      m_MoveIn.AppendCallback(callback);
      m_MoveIn.SetLoops(1);
      m_MoveIn.Play();
    }

    private void MoveToOffscreen(RectTransform rect, bool swipeLeft, TweenCallback callback)
    {
      rect.anchoredPosition = new Vector2(0.0f, YOffset);
      m_MoveOut = DOTween.Sequence();
      m_MoveOut.Insert(0.0f, rect.DOAnchorPos(new Vector2(swipeLeft ? m_PanelRect.rect.width : -m_PanelRect.rect.width, YOffset), TweenTime));
      m_MoveOut.AppendCallback(callback);
      m_MoveOut.SetEase(Ease.InSine);
      m_MoveOut.SetLoops(1);
      m_MoveOut.Play();
    }

    public void OnExitPressed()
    {
      m_OnExitAction.AttemptInvoke();
    }

    private void OnClaimAction(Button_DailyBonus data)
    {
      m_OnClaimAction.AttemptInvoke(data);
    }

    private void OnSwipeRecognizerReady()
    {
      // Sets the swipe recognizer's area to the whole screen, so swipes are recognised anywhere
      // and not only over the panel.
      m_DragPress.SwipeRecognizer.boundaryFrame = new TKRect(0.0f, 0.0f, Screen.width, Screen.height);
    }

    /// <summary>
    /// The left arrow sends false and the right arrow sends true as the first value. Presses are
    /// ignored during a transition or while a spinner shows.
    /// </summary>
    private void OnSwipeButtonPressed(bool leftButton)
    {
      if (!IsTransitioning && !Services.UIManager.IsActive<Panel_Spinner>())
      {
        m_OnSwipeAction.AttemptInvoke(!leftButton, true);
      }
    }

    private void DragSlidePressCallback(TKSwipeRecognizer recognizer)
    {
      if (!IsTransitioning && !Services.UIManager.IsActive<Panel_Spinner>())
      {
        switch (recognizer.completedSwipeDirection)
        {
          case TKSwipeDirection.Left:
            m_OnSwipeAction.AttemptInvoke(true, true);
            break;
          case TKSwipeDirection.Right:
            m_OnSwipeAction.AttemptInvoke(false, true);
            break;
          default:
            break;
        }
      }
    }
  }
}
