/*
 * Drives a full-screen community goal panel: title, message, background image, a running total, an
 * optional countdown ribbon, a progress bar split into equal segments with markers, and a
 * horizontal list of milestone cards. SetupPanel needs a Settings object as its first parameter
 * and passes it to Initialise. Initialise resets reused UI, applies colours from Settings codes
 * with the serialized defaults as fallbacks, starts the timer coroutine and builds the cards and
 * the bar. UpdatePanel reads a dictionary of fresh values and rebuilds only what changed,
 * animating the bar on from its present fill. Card and marker objects are kept in lists and reused
 * across calls, and button presses and timer expiry reach callers through the public Action
 * fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using DG.Tweening;
using Brivator;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.UI.Experimental;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.UI;

/// <summary>
/// The implementation of the Community Goals minigame panel.
/// </summary>
public class Panel_CommunityGoals : Panel_BaseMiniGame
{
	#region Colours

	/// <summary>
	/// Each default is passed to UIUtils.GetColourFromHTML together with the matching Settings
	/// colour code when the panel is coloured.
	/// </summary>
	[Header("Colours")]
	[SerializeField] private Color m_DefaultBackgroundColour     = Color.black;
	[SerializeField] private Color m_DefaultTimerColour          = Color.white;
	[SerializeField] private Color m_DefaultTimerBannerColour    = Color.black;
	[SerializeField] private Color m_DefaultNextGoalColour       = Color.white;
	[SerializeField] private Color m_DefaultTotalCountColour     = Color.white;
	[SerializeField] private Color m_DefaultTotalBgColour        = Color.black;
	[SerializeField] private Color m_DefaultProgressBarColour    = Color.white;
	[SerializeField] private Color m_DefaultProgressBarBgColour  = Color.black;
	[SerializeField] private Color m_DefaultMarkerColour         = Color.white;
	[SerializeField] private Color m_DefaultCardBackgroundColour = Color.white;
	[SerializeField] private Color m_DefaultCardTextColour       = Color.black;
	[SerializeField] private Color m_DefaultCardTickColour       = Color.black;
	[SerializeField] private Color m_DefaultCardGlowOutline      = Color.white;

	#endregion

	#region Fields

	[SerializeField] private GARRAREXTextMeshProUGUI m_TitleText;
	[SerializeField] private GARRAREXTextMeshProUGUI m_MessageText;
	[SerializeField] private GARRAREXImage           m_BackgroundImage;
	[SerializeField] private GameObject          m_InfoButton;
	[SerializeField] private GameObject          m_ConfirmButton;

	[Header("Time")]
	[SerializeField] private GARRAREXImage           m_TimeLeftRibbon;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TimerText;
	[SerializeField] private GARRAREXImage           m_TimerIcon;

	[Header("Community Goal Info")]
	[SerializeField] private GARRAREXImage           m_EventIcon;
	[SerializeField] private GARRAREXTextMeshProUGUI m_TotalText;
	[SerializeField] private GARRAREXImage           m_TotalCountBackground;
	/// <summary>
	/// Shows Settings.CurrentValue, and its text takes the colour already given to m_TotalText.
	/// </summary>
	[SerializeField] private IncrementingCounter m_CurrentValueCounter;
	[SerializeField] private GARRAREXTextMeshProUGUI m_NextGoalText;

	[Header("Progress Bar")]
	[SerializeField] private GARRAREXImage           m_ProgressBarFill;
	[SerializeField] private GARRAREXImage           m_ProgressBarBackground;
	[SerializeField] private GARRAREXLayoutGroup     m_ProgressBarLayoutGroup;
	/// <summary>
	/// Cloned into m_ProgressBarLayoutGroup, one instance per marker, when the pool is too small.
	/// </summary>
	[SerializeField] private GARRAREXImage           m_MarkerPrefab;
	/// <summary>
	/// Used as the fill sprite when the image at ProgressBarImageUrl fails to load.
	/// </summary>
	[SerializeField] private Sprite              m_DefaultProgressBarImage;

	[Header("Goals Entries")]
	[SerializeField] private ScrollRect                 m_ScrollRect;
	[SerializeField] private HorizontalLayoutGroup      m_LayoutGroupGoalsUI;
	/// <summary>
	/// Cloned into m_LayoutGroupGoalsUI whenever there are more goals than pooled cards.
	/// </summary>
	[SerializeField] private CommunityGoalUI            m_GoalPrefabUI;
	[SerializeField] private RectTransform              m_ContentViewRectTransform;

	/// <summary>
	/// Scale-up sequence for the focused card; it is killed before a new one is built and in Reset,
	/// so two never drive the same card.
	/// </summary>
	private DG.Tweening.Sequence                        m_CardTween;
	
	/************************************************************************
	 * UI Events.
	 */
	public System.Action OnTimeIsUpCallback;
	public System.Action OnConfirmButtonPressedCallback;
	public System.Action OnClosedButtonPressedCallback;
	public System.Action OnInfoButtonPressedCallback;

	/************************************************************************
	 * Logic Variables.
	 */
	private CountDownTimer                              m_CountdownTimer;

	/// <summary>
	/// Last applied settings; UpdatePanel writes changes into this object, and Initialise(null)
	/// reapplies it.
	/// </summary>
	private Settings                                    m_Settings;
	/// <summary>
	/// Card pool that only grows; entries past the current goal count are kept but given alpha 0.
	/// </summary>
	private List<CommunityGoalUI>                       m_GoalsUI;

	/// <summary>
	/// Marker pool that only grows; entries past the needed count are deactivated.
	/// </summary>
	private List<GARRAREXImage>                             m_Markers;

	/// <summary>
	/// Handle of the running UpdateTimer coroutine, null when none is tracked; checked so a second
	/// one is not started.
	/// </summary>
	private Coroutine                                   m_UpdateTimerCoroutine;

	/// <summary>
	/// Card the scroll list moves to: the goal in progress, else the first card; Reset does not
	/// clear it, so it carries over between rebuilds.
	/// </summary>
	private CommunityGoalUI                             m_CurrentGoalUI;
	
	public override bool IsFullScreen => true;

	public override ePanelLocation PanelLocation => ePanelLocation.All;

	/// <summary>
	///|*****************************************************/
	/// Panel Setup Event.
	/// /*****************************************************|
	/// </summary>
	public override bool SetupPanel(string panelID, int openedActionID, params object[] parameters)
	{
		// The base setup runs even when the parameters are rejected below.
		base.SetupPanel(panelID, openedActionID, parameters);
		
		// A missing or wrongly typed first parameter resets the panel and reports failure; any
		// further parameters are ignored.
		if(parameters == null || parameters.Length == 0 || !(parameters[0] is Settings))
		{
			Reset();
			return false;
		}

		Initialise(parameters[0] as Settings);

		return true;
	}

	/// <summary>
	///|*****************************************************/
	/// Initialise Events.
	/// /*****************************************************|
	/// </summary>
	public void Initialise(Settings settings)
	{
		// Reset comes first so a timer coroutine, card tween or pooled entries from an earlier
		// call do not carry over.
		Reset();
		
		if (settings == null)
		{
			// A null argument reapplies the stored settings; the recursion ends because m_Settings
			// is non-null, and with nothing stored the panel stays reset.
			if (m_Settings != null) Initialise(m_Settings);
			return;
		}

		m_Settings = settings;
		
		// Top of the banner details.
		m_TitleText.text                             = m_Settings.TitleText;
		m_MessageText.text                           = m_Settings.MessageText;
		// The background colour is chosen only once the load result arrives, in
		// HandleOnBackgroundImageLoaded.
		m_BackgroundImage.LoadImage(m_Settings.BackgroundUrl, HandleOnBackgroundImageLoaded, new GARRAREXImage.ImageSettings(false, false, 0));
		
		// Bottom of the banner details.
		m_ProgressBarFill.color                      = UIUtils.GetColourFromHTML(m_DefaultProgressBarColour, m_Settings.ProgressBarColourCode);
		
		m_InfoButton.gameObject.SetActive(m_Settings.HasInfoButton);
		m_ConfirmButton.gameObject.SetActive(m_Settings.HasConfirmButton);
		
		m_NextGoalText.text                          = m_Settings.NextGoalText;
		m_NextGoalText.color                         = UIUtils.GetColourFromHTML(m_DefaultNextGoalColour, m_Settings.NextGoalTextColourCode);
		m_TotalText.text                             = m_Settings.TotalCountText;
		m_TotalText.color                            = UIUtils.GetColourFromHTML(m_DefaultTotalCountColour, m_Settings.TotalCountTextColourCode);
		m_TotalCountBackground.color                 = UIUtils.GetColourFromHTML(m_DefaultTotalBgColour, m_Settings.TotalCountBackgroundColourCode);
		
		m_CurrentValueCounter.Set(m_Settings.CurrentValue, animate: false);
		// Must follow the m_TotalText colour assignment above, which it copies.
		m_CurrentValueCounter.TxtValue.color         = m_TotalText.color;
		m_EventIcon.LoadImage(m_Settings.TotalCountIconUrl);

		// A hidden timer skips InitialiseTimer, so m_CountdownTimer can stay null until
		// UpdatePanel shows the timer.
		SetTimerVisibility(m_Settings.VisibleTimer);
		
		if (m_Settings.VisibleTimer)
		{
			InitialiseTimer();
		}
		
		// Built with a starting fill of 0, so the bar animates up from empty.
		InitialiseMilestoneGoals();

		// Removing before adding keeps one subscription however many times Initialise runs.
		SortingOrderChangedEvent -= OnSortingOrderChanged;
		SortingOrderChangedEvent += OnSortingOrderChanged;
	}

	/// <summary>
	///|*****************************************************/
	/// Button Events.
	/// /*****************************************************|
	/// </summary>
	public void OnConfirmButtonPressed()
	{
		// The button handlers only forward to the matching public callback; the panel does nothing
		// else on a press.
		OnConfirmButtonPressedCallback.AttemptInvoke();
	}

	public void OnCloseButtonPressed()
	{
		OnClosedButtonPressedCallback.AttemptInvoke();
	}

	public void OnInfoButtonPressed()
	{
		OnInfoButtonPressedCallback.AttemptInvoke();
	}

	/// <summary>
	///|*****************************************************/
	/// Update Panel Events.
	/// /*****************************************************|
	/// </summary>
	public override bool UpdatePanel(Dictionary<string, object> newData)
	{
		// Fails until settings have been applied, or when no data is given.
		if (newData == null || m_Settings == null) return false;
		
		// Update Target Value & Current Value.
		newData.GetValidEntry("community_target_value", out int targetValue, m_Settings.TargetValue);
		newData.GetValidEntry("current_value", out     int currentValue,     m_Settings.CurrentValue);
		// Cards and bar are rebuilt only on a change, and UpdateWithCurrentValue animates the bar
		// from its present fill instead of from zero.
		if (currentValue != m_Settings.CurrentValue || targetValue != m_Settings.TargetValue)
		{
			m_Settings.CurrentValue = currentValue;
			m_Settings.TargetValue  = targetValue;
			m_CurrentValueCounter.Set(m_Settings.CurrentValue, animate: false);
			UpdateWithCurrentValue();
		}

		// Update visibility of your timer.
		if (newData.GetValidEntry("visible_timer", out bool visibleTimer, false))
		{
			m_Settings.VisibleTimer = visibleTimer;
			SetTimerVisibility(m_Settings.VisibleTimer);
			// With no timer yet, InitialiseTimer builds one and starts the coroutine; otherwise
			// only the coroutine restarts and the existing timer keeps its time.
			if (visibleTimer && m_UpdateTimerCoroutine == null)
			{
				if (m_CountdownTimer == null) InitialiseTimer();
				else m_UpdateTimerCoroutine = StartCoroutine(UpdateTimer());
			}
		}
		
		// Update time remaining if you need to restart the countdown.
		if (m_Settings.VisibleTimer && newData.GetValidEntry("time_remaining", out long timeRemaining, 0L) && timeRemaining != m_Settings.TimeRemaining)
		{
			m_Settings.TimeRemaining = timeRemaining;
			InitialiseTimer();
		}
		
		return true;
	}

	/// <summary>
	///|*****************************************************/
	/// MonoBehaviour Events.
	/// /*****************************************************|
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// Each serialized reference listed here is checked once when the panel wakes, and the
		// panel's name is included in the message.
		Generic.VerifyObjects($"Not all objects are present within {name} ({typeof(Panel_BaseMiniGame)})!",
		                   m_TitleText,
		                   m_MessageText,
		                   m_BackgroundImage,
		                   m_TimeLeftRibbon,
		                   m_TimerText,
		                   m_TimerIcon,
		                   m_ProgressBarFill,
		                   m_ProgressBarLayoutGroup,
		                   m_ProgressBarBackground,
		                   m_MarkerPrefab,
		                   
		                   m_LayoutGroupGoalsUI,
		                   m_GoalPrefabUI,
		                   
		                   m_EventIcon,
		                   m_TotalText,
		                   m_CurrentValueCounter,
		                   m_NextGoalText,
		                   
		                   m_ScrollRect,
		                   m_ContentViewRectTransform,
						   m_TotalCountBackground,
						   m_ConfirmButton,
						   m_InfoButton);
	}

	/// <summary>
	///|*****************************************************/
	/// String Utilities
	/// /*****************************************************|
	/// </summary>
	private const string TimeKey      = "<TIME>";
	private const string DaysLeft    = "FeedDaysLeft";
	private const string HoursLeft   = "FeedHoursLeft";
	private const string MinutesLeft = "FeedMinutesLeft";
	private const string SecondsLeft = "FeedSecondsLeft";
	
	/// <summary>
	///|*****************************************************/
	/// Helper methods.
	/// /*****************************************************|
	/// </summary>
	private void Reset()
	{
		// Reset leaves m_Settings, m_CountdownTimer and m_CurrentGoalUI in place, so later calls
		// can reuse them.
		if (m_UpdateTimerCoroutine != null)
		{
			StopCoroutine(m_UpdateTimerCoroutine);
			m_UpdateTimerCoroutine = null;
		}

		if (m_GoalsUI != null) 
		{
			for (int i = 0; i < m_GoalsUI.Count; i++) m_GoalsUI[i].gameObject.SetActive(false);
		}

		if (m_Markers != null) 
		{
			for (int i = 0; i < m_Markers.Count; i++)   m_Markers[i].gameObject.SetActive(false);
		}

		if (m_CardTween != null)
		{
			m_CardTween.Kill();
			m_CardTween = null;
		}

		// Clearing the focus stops OnSortingOrderChanged from raising a card that is no longer
		// highlighted.
		m_FocusedCard = null;
	}

	private void SetTimerVisibility(bool visible)
	{
		// Hiding also stops the coroutine; showing does not start one, which is left to the
		// callers.
		m_TimeLeftRibbon.gameObject.SetActive(visible);
		if (!visible && m_UpdateTimerCoroutine != null)
		{
			StopCoroutine(m_UpdateTimerCoroutine);
			m_UpdateTimerCoroutine = null;
		}
	}

	private void InitialiseTimer()
	{
		// Colours are reapplied each time so an UpdatePanel restart picks up the stored codes.
		m_TimeLeftRibbon.color = UIUtils.GetColourFromHTML(m_DefaultTimerBannerColour, m_Settings.TimerBannerColourCode);
		
		Color timerTextColour  = UIUtils.GetColourFromHTML(m_DefaultTimerColour, m_Settings.TimerColourCode);
		m_TimerIcon.color      = timerTextColour;
		m_TimerText.color      = timerTextColour;
		
		if (m_CountdownTimer == null)
		{
			m_CountdownTimer = new CountDownTimer(m_Settings.TimeRemaining);
		}
		else
		{
			m_CountdownTimer.SetLength(m_Settings.TimeRemaining);
			m_CountdownTimer.Reset();
		}
			
		// Stopping first keeps two coroutines from writing the timer text at once.
		if (m_UpdateTimerCoroutine != null)
		{
			StopCoroutine(m_UpdateTimerCoroutine);
			m_UpdateTimerCoroutine = null;
		}

		m_UpdateTimerCoroutine = StartCoroutine(UpdateTimer());
	}

	private void UpdateWithCurrentValue()
	{
		// Passing the present fill makes the bar grow or shrink from where it is.
		InitialiseMilestoneGoals(m_ProgressBarFill.fillAmount);
	}

	private void InitialiseMilestoneGoals(float initialProgressBarAmount = 0f)
	{
		// Without a goal list no cards are built, and the bar gets two markers and animates to
		// empty.
		if (m_Settings.CommunityGoals == null)
		{
			InitialiseProgressBar(0, 0f, initialProgressBarAmount);
			return;
		}
		
		// An empty list runs no loop iterations, so the fill stays 0 and markerSize is never used.
		int goalAmount = m_Settings.CommunityGoals.Count;

		if (m_GoalsUI == null)
		{
			m_GoalsUI = new List<CommunityGoalUI>(m_Settings.CommunityGoals.Count);
		}

		m_LayoutGroupGoalsUI.enabled = true;
		
		// Grab all colours.
		Color bgColour   = UIUtils.GetColourFromHTML(m_DefaultCardBackgroundColour, m_Settings.CardBackgroundColourCode);
		Color textColour = UIUtils.GetColourFromHTML(m_DefaultCardTextColour, m_Settings.CardTextColourCode);
		Color glowColour = UIUtils.GetColourFromHTML(m_DefaultCardGlowOutline, m_Settings.CardGlowColourCode);
		Color tickColour = UIUtils.GetColourFromHTML(m_DefaultCardTickColour, m_Settings.CardTickImageColourCode);
		
		float finalProgressBarFillValue = 0f; // used to set the final progress bar filled value
		// Every goal gets an equal share of the bar whatever the gap between values; four goals
		// give 0.25 each.
		float markerSize                = 1f / m_Settings.CommunityGoals.Count;

		float lastGoalValue = 0f;
		float targetGoal    = 0f;
		
		// resets the current goal focused every time it reloads
		if (m_CurrentGoalUI != null)
		{
			m_CurrentGoalUI.transform.localScale = Vector3.one;
		}
		
		for (int i = 0; i < m_Settings.CommunityGoals.Count; i++)
		{
			CommunityGoalUI goalUI = null;
			if (i >= m_GoalsUI.Count)
			{
				goalUI = Instantiate(m_GoalPrefabUI, m_LayoutGroupGoalsUI.transform);
				m_GoalsUI.Add(goalUI);
			}
			else
			{
				goalUI = m_GoalsUI[i];
			}

			// A goal is claimed once the current value reaches its goal value.
			bool isCurrentClaimed = m_Settings.CurrentValue >= m_Settings.CommunityGoals[i].GoalValue;
			
			//Setting up progress bar percentage
			if (isCurrentClaimed)
			{
				finalProgressBarFillValue += markerSize;
			} 
			else if (m_Settings.CurrentValue >= lastGoalValue && m_Settings.CurrentValue < m_Settings.CommunityGoals[i].GoalValue)
			{
				float currentGoal     = m_Settings.CommunityGoals[i].GoalValue - lastGoalValue;
				int   diff            = m_Settings.CommunityGoals[i].GoalValue - m_Settings.CurrentValue;
				float tempFillDecimal = (currentGoal - diff) * markerSize / currentGoal;
				
				finalProgressBarFillValue += tempFillDecimal;
				targetGoal                = m_Settings.CommunityGoals[i].GoalValue;
				
				// Only the card in progress gets the scale-up animation and the sorting boost.
				AnimationScaleUpCard(goalUI, SortingIDX);
				m_CurrentGoalUI           = goalUI;
			}

			lastGoalValue = m_Settings.CommunityGoals[i].GoalValue;
			
			// Written into the goal settings before the card is initialised, so the card reads the
			// fresh locked state.
			m_Settings.CommunityGoals[i].IsLocked = !isCurrentClaimed;
			
			// show the goal entry
			goalUI.GetComponent<CanvasGroup>().alpha = 1f;
				
			goalUI.Initialise(m_Settings.CommunityGoals[i]);

			goalUI.SetTickColour(tickColour);
			goalUI.SetBackgroundColour(bgColour);
			goalUI.SetTextColour(textColour);
			goalUI.SetGlowOutlineColour(glowColour);


			// Falls back to the first card when no goal is in progress and nothing was focused
			// before.
			if (m_CurrentGoalUI == null)
			{
				m_CurrentGoalUI = goalUI;
			}
		}

		for (int i = m_Settings.CommunityGoals.Count; i < m_GoalsUI.Count; i++)
		{
			// hide unused goal entries
			m_GoalsUI[i].GetComponent<CanvasGroup>().alpha = 0f;
		}

		// The scroll waits for the end of the frame so card positions are laid out first; this
		// coroutine is not tracked or stopped by Reset.
		StartCoroutine(SetScrollableList(m_CurrentGoalUI));

		// set the amount for the progress bar
		InitialiseProgressBar(goalAmount, finalProgressBarFillValue, initialProgressBarAmount);

		// When all goals are claimed or none is in progress, targetGoal stays 0 and the next-goal
		// text is left as it was.
		if (targetGoal > 0f)
		{
			m_NextGoalText.text = ZString.Format("{0} {1}",
			                                     m_Settings.NextGoalText,
			                                     Localisation.ConvertNumber(targetGoal));
		}
	}

	private IEnumerator SetScrollableList(CommunityGoalUI goalUI)
	{
		yield return new WaitForEndOfFrame();

		// Scrolling is allowed only while the horizontal scrollbar is active.
		m_ScrollRect.enabled = m_ScrollRect.horizontalScrollbar.isActiveAndEnabled;
		
		if (m_ScrollRect.enabled && goalUI != null && goalUI.ThisRectTransform != null)
		{
			var contentPosition = m_ScrollRect.content.localPosition;
			// Negates the card's x position plus the viewport's, moving the content so the card
			// sits at the viewport origin.
			contentPosition.x = -(m_ScrollRect.viewport.localPosition.x + goalUI.ThisRectTransform.localPosition.x);
			m_ScrollRect.content.localPosition = contentPosition;
		}

	}

	private void InitialiseProgressBar(int goalsCount, float progressBarFillValue, float initialAmount)
	{
		// setting the bar
		m_ProgressBarBackground.color = UIUtils.GetColourFromHTML(m_DefaultProgressBarBgColour, m_Settings.ProgressBarBgColourCode);
		m_ProgressBarFill.LoadImage(m_Settings.ProgressBarImageUrl, HandleOnProgressBarImageLoaded, new GARRAREXImage.ImageSettings(false, false, 0));

		
		// markers for the bar
		int amountMarkers = Mathf.Max(2, goalsCount + 1);
		
		if (m_Markers == null)
		{
			m_Markers = new List<GARRAREXImage>(amountMarkers);
		}

		Color markerColour = UIUtils.GetColourFromHTML(m_DefaultMarkerColour, m_Settings.MarkerColourCode);
		for (int i = 0; i < amountMarkers; i++)
		{
			if (i >= m_Markers.Count)
			{
				m_Markers.Add(Instantiate(m_MarkerPrefab, m_ProgressBarLayoutGroup.transform));
			}
			
			m_Markers[i].gameObject.SetActive(true);
			m_Markers[i].color = markerColour;
		}

		for (int i = amountMarkers; i < m_Markers.Count; i++)
		{
			m_Markers[i].gameObject.SetActive(false);
		}
		
		// update the layout group
		m_ProgressBarLayoutGroup.Calculate();
		
		// Animation

		AnimationFillUpBar(initialAmount, progressBarFillValue);
	}

	private void HandleOnProgressBarImageLoaded(bool loaded)
	{
		// A failed load swaps in the default sprite; a successful one keeps the loaded sprite.
		if (!loaded) m_ProgressBarFill.sprite = m_DefaultProgressBarImage;
	}
	
	private void HandleOnBackgroundImageLoaded(bool loaded)
	{
		if (loaded)
		{
			// White leaves the loaded image's colours untouched; without an image the Settings or
			// default background colour shows instead.
			m_BackgroundImage.color = Color.white;
		}
		else
		{
			m_BackgroundImage.color = UIUtils.GetColourFromHTML(m_DefaultBackgroundColour, m_Settings.BackgroundColourCode);
		}
	}

	private CommunityGoalUI m_FocusedCard;
    /// <summary>
    /// Keeps the focused card one sorting order above the panel so its enlarged frame draws over
    /// neighbouring cards.
    /// </summary>
    private void OnSortingOrderChanged(int order)
    {
        if (m_FocusedCard != null)
        {
            m_FocusedCard.SetSortingOrderHigher(order + 1);
        }
    }

    private void AnimationScaleUpCard(CommunityGoalUI card, int sortingIndex)
    {
	    m_FocusedCard = card;
	    
	    // Starting from scale 1 keeps repeated calls from compounding the enlargement.
	    card.transform.localScale = Vector3.one;
	    
		if (m_CardTween != null) m_CardTween.Kill();
		m_CardTween = DOTween.Sequence();
		
		// Turning the layout group off and on after the tween makes it lay the cards out again
		// around the enlarged card.
		m_CardTween.onComplete = () =>
		{
			m_LayoutGroupGoalsUI.GetComponent<HorizontalLayoutGroup>().enabled = false;
			m_LayoutGroupGoalsUI.GetComponent<HorizontalLayoutGroup>().enabled = true;
		};

		// After a 0.2 s delay the card grows to 1.2 over 0.4 s, holds 0.1 s, then settles at 1.15
		// over 0.35 s.
		m_CardTween.SetDelay(.2f);
		
		m_CardTween.Append(card.transform.DOScale(1.2f, 0.4f).SetEase(Ease.InSine));
		m_CardTween.Append(card.transform.DOScale(1.2f, 0.1f));
		m_CardTween.Append(card.transform.DOScale(1.15f, 0.35f).SetEase(Ease.OutSine));
		
	}

	private void AnimationFillUpBar(float initialAmount, float targetAmount)
	{
		// The start fill is set at once; the tween reaches the target 0.2 s later over 1.5 s and
		// is not tracked, so Reset does not kill it.
		m_ProgressBarFill.fillAmount = initialAmount;

		var tween = DOTween.Sequence();
		
		tween.SetDelay(.2f);
		
		tween.Append(m_ProgressBarFill.DOFillAmount(targetAmount, 1.5f).SetEase(Ease.OutQuint));
	}
	
	private IEnumerator UpdateTimer()
	{
		if (m_CountdownTimer == null)
		{
			yield return null;
		}

		while(true)
		{
			// A negative remaining time is clamped to 0.
			float time = m_CountdownTimer.GetTime();
			if(time < 0)
			{
				time = 0f;
			}

			// Only the largest nonzero unit is shown; 90000 seconds is 1 day 1 hour and displays
			// the day text with 1, and 5400 seconds displays 1 hour.
			TimeSpan t = TimeSpan.FromSeconds(time);
			if (t.Days > 0)
			{
				m_TimerText.text = LocalisationKeys.FeedDaysLeft.LocaliseWithReplacement(TimeKey, t.Days.ToString());
			}
			else if (t.Hours > 0)
			{
				m_TimerText.text = LocalisationKeys.FeedHoursLeft.LocaliseWithReplacement(TimeKey, t.Hours.ToString());
			}
			else if (t.Minutes > 0)
			{
				m_TimerText.text = LocalisationKeys.FeedMinutesLeft.LocaliseWithReplacement(TimeKey, t.Minutes.ToString());
			}
			else if (t.Seconds > 0) 
			{
				m_TimerText.text = LocalisationKeys.FeedSecondsLeft.LocaliseWithReplacement(TimeKey, t.Seconds.ToString());
			}
			else
			{
				break;
			}
			
			// The text refreshes once per second, and the loop exits once every unit is zero,
			// including a leftover under one second.
			yield return new WaitForSeconds(1.0f);
		}
		
		// After the loop the text shows zero seconds and the time-up callback fires once as the
		// coroutine ends.
		m_TimerText.text = LocalisationKeys.FeedSecondsLeft.LocaliseWithReplacement(TimeKey, "0");
		OnTimeIsUpCallback.AttemptInvoke();
	}
	
	#endregion

	#region Settings

	/// <summary>
	/// Data the panel is built from; colour codes are strings passed to UIUtils.GetColourFromHTML,
	/// and a code that yields nothing usable leaves the serialized default.
	/// </summary>
	public class Settings
	{
		public bool HasConfirmButton = true;
		public bool HasInfoButton;
		public bool VisibleTimer = true;
		/// <summary>
		/// Passed to CountDownTimer whenever the timer is initialised; UpdatePanel replaces it when
		/// a different time_remaining arrives.
		/// </summary>
		public long TimeRemaining = -1;
		public int CurrentValue;
		public int TargetValue;
		public string TitleText;
		public string MessageText;
		public string BackgroundUrl;
		public string ProgressBarImageUrl;
		public string TotalCountText;
		public string TotalCountIconUrl;
		public string NextGoalText;
		public string TimerBannerColourCode;
		public string TimerColourCode;
		public string BackgroundColourCode;
		public string TotalCountTextColourCode;
		public string NextGoalTextColourCode;
		public string MarkerColourCode;
		public string ProgressBarColourCode;
		public string ProgressBarBgColourCode;
		public string TotalCountBackgroundColourCode;
		public string CardBackgroundColourCode;
		public string CardTextColourCode;
		public string CardTickImageColourCode;
		public string CardGlowColourCode;
		
		/// <summary>
		/// List order sets card order and bar segment order, and the partial-fill logic expects
		/// ascending goal values; null builds no cards.
		/// </summary>
		public List<CommunityGoalUI.Settings> CommunityGoals;
	}
	
	#endregion
	
}
