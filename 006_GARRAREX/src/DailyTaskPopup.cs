/*
 * A modal with an optional title and message and up to two configurable buttons. ShowPopup fills
 * the text and buttons, then activates the object; OnEnable plays the scale-and-fade-in tween and
 * registers the left button handler as the back action. Either button press runs OnTweenHide,
 * which deregisters the back action, tweens the panel out and deactivates it, and then that
 * button's action fires. ButtonData describes one button, with presets for common labels and a
 * Disabled value that hides it.
 */
using System;
using DG.Tweening;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

public class DailyTaskPopup : MonoBehaviour
{
    /// <summary>
    /// Seconds for the show and hide tweens.
    /// </summary>
    private const float PANEL_ANIMATE_IN = 0.25f;
	private const float PANEL_ANIMATE_OUT = 0.25f;
	
	[Header("Title")]
	[SerializeField]
	private GARRAREXTextMeshProUGUI TextTitle;

	[Header("Message")]
	[SerializeField]
	private GARRAREXTextMeshProUGUI TextMessage;

	[Header("Buttons")]
	[SerializeField]
	private ButtonClass ButtonLeft;
	[SerializeField]
	private ButtonClass ButtonRight;

	[Header("Animation")]
	[SerializeField]
	private Transform AnimateTransform;

	[SerializeField]
	private CanvasGroup AnimateCanvas;
    
    public void ShowPopup(string title,string message,ButtonData rightButton, ButtonData leftButton)
    {
        // If the hide sequence (targeted at this) is still running, the popup is deactivated first
        // so that SetActive(true) below fires OnEnable again and replays the show animation;
        // OnDisable kills the running tweens.
        if (DOTween.IsTweening(this))
            this.gameObject.SetActive(false);
        Initialise(title,message);
        InitialiseButtons(rightButton,leftButton);
        this.gameObject.SetActive(true);
    }

    public void ShowPopup(LocalisationKey title,LocalisationKey message,ButtonData rightButton, ButtonData leftButton)
    {
        ShowPopup(title.Localise(), message.Localise(), rightButton, leftButton);
    }

    private void OnEnable()
    {
        OnBeforeShow(true);
        // The back key behaves like pressing the left button, including its action.
        Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnButtonLeftPressed);
    }

    private void OnDisable()
    {
        // Kills the panel tweens and the sequence targeted at this so none keep running while
        // hidden.
        DOTween.Kill(AnimateTransform);
        DOTween.Kill(AnimateCanvas);
        DOTween.Kill(this);
    }

    private void OnBeforeShow(bool showAnimation)
	{
		// Animate popup in if we show it
		if (showAnimation)
		{
			AnimateTransform.localScale = Vector3.zero;
			AnimateTransform.DOScale(Vector3.one, PANEL_ANIMATE_IN).SetEase(Ease.OutBack);

			AnimateCanvas.alpha = 0;
			AnimateCanvas.DOFade(1, PANEL_ANIMATE_IN);
		}
	}
	
	private void OnTweenHide()
    {
		Services.ApplicationBackHandler.DeregisterBackDelegate(this.gameObject);
		
		// Animate popup out
		Sequence seq = DOTween.Sequence();
		seq.Join(AnimateTransform.DOScale(Vector3.zero, PANEL_ANIMATE_OUT).SetEase(Ease.InBack));
		seq.Join(AnimateCanvas.DOFade(0, PANEL_ANIMATE_OUT));
		// The target lets DOTween.IsTweening(this) and DOTween.Kill(this) find this sequence.
		seq.SetTarget(this);
		seq.OnComplete(() =>
        {
			// Deactivation waits for the tween to end, and OnDisable then cleans up.
			gameObject.SetActive(false);
		});
	}

	private void Initialise(string titleText, string messageText)
	{
		// Initialise all text
		SetTitle(titleText);
		SetMessage(messageText);
	}

	private void InitialiseButtons(ButtonData rightButton, ButtonData leftButton)
	{
		ButtonRight.Setup(rightButton);
		ButtonLeft.Setup(leftButton);
	}

	private void SetTitle(string text)
	{
		// Null or empty text hides the field instead of leaving a blank line.
		if (string.IsNullOrEmpty(text))
		{
			TextTitle.gameObject.SetActive(false);
			return;
		}

		TextTitle.gameObject.SetActive(true);
		TextTitle.text = text;
	}

	private void SetMessage(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			TextMessage.gameObject.SetActive(false);
			return;
		}

		TextMessage.gameObject.SetActive(true);
		TextMessage.text = text;
	}

	public void OnDismiss()
	{
		OnTweenHide();
	}

	public void OnButtonLeftPressed()
	{
		// Dismiss starts first, so the action runs while the panel is animating out.
		OnDismiss();
		ButtonLeft.FireButtonPressedAction();
	}

	public void OnButtonRightPressed()
	{
		OnDismiss();
		ButtonRight.FireButtonPressedAction();
	}
	
	[Serializable]
	private class ButtonClass
	{
		[SerializeField] private GameObject 						Button; // Button itself
		[SerializeField] private GARRAREXTextMeshProUGUI 				Text; // Button text
		[SerializeField] private GARRAREXImage 							Image; // Button background
 
		// Function triggered when button pressed
		private Action 	OnPressed;
 
		public void Show()
		{
			Button.SetActive(true);
		}
 
		public void Hide()
		{
			Button.SetActive(false);
		}
 
		public void Setup(ButtonData data)
		{
			// Has button data been provided, if not there's no point doing anything else
            if (!data.Enabled)
			{
				// Clears the action from a previous show so the hidden button holds no stale
				// callback.
				SetPressedAction(null);
				Hide();
				return;
			}
		 
			Show();
		 
			// Setup button properties (text, callback etc)
			SetText(data.Text);
			SetPressedAction(data.Action);
		 
			// Colours are overridden only when set; otherwise the colour from the prefab or an
			// earlier show remains.
			if (data.ColorText.HasValue) 
				SetTextColor(data.ColorText.Value);
		 
			if (data.ColorBackground.HasValue) 
				SetColour(data.ColorBackground.Value);
		}
 
     
		public void SetText(string text)
		{
			Text.text = text;
		}
 
		public void SetTextColor(Color color)
		{
			Text.color = color;
		}
 
		public void SetColour(Color color)
		{
			Image.color = color;
		}
 
		public void SetPressedAction(Action onPressed)
		{
			OnPressed = onPressed;
		}
 
		public void FireButtonPressedAction()
		{
			OnPressed.AttemptInvoke();
		}
	}

	/// <summary>
	/// Values from the presets or constructors start enabled, while default(ButtonData) and
	/// Disabled have Enabled false and hide the button.
	/// </summary>
	public struct ButtonData
	{
		/// <summary>
		/// Each preset builds a new value and localises its label every time it is read.
		/// </summary>
		public static ButtonData Confirm => new(LocalisationKeys.Confirm.Localise());
		public static ButtonData Continue => new(LocalisationKeys.Continue.Localise());
		public static ButtonData Cancel => new(LocalisationKeys.Cancel.Localise());
		public static ButtonData Ok => new(LocalisationKeys.Ok.Localise());
		public static ButtonData Done => new(LocalisationKeys.Done.Localise());
		public static ButtonData Retry => new(LocalisationKeys.RetryButton.Localise());
		public static ButtonData Yes => new(LocalisationKeys.Yes.Localise());
		public static ButtonData No => new(LocalisationKeys.No.Localise());
		public static ButtonData Back => new(LocalisationKeys.Back.Localise());
		public static ButtonData Agree => new(LocalisationKeys.Agree.Localise());
		
		public static ButtonData Disabled => new()
		{
			Enabled = false
		};

		public static Color ColorWarning => ColorExtension.FromHexString("F0650F");

		public bool Enabled { get; private set; }
		public string Text { get; }
		public Color? ColorText { get; set; }
		public Color? ColorBackground { get; set; }
		public Action Action { get; set; }

		public ButtonData(string text)
		{
			Enabled = true;
			Text = text;
			ColorText = null;
			ColorBackground = null;
			Action = null;
		}

		public ButtonData(LocalisationKey text)
		{
			Enabled = true;
			// Localised once at construction, so the stored text does not change afterwards.
			Text = text.Localise();
			ColorText = null;
			ColorBackground = null;
			Action = null;
		}
	}
}
