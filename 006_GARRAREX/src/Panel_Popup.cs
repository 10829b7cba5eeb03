/*
 * Builds and animates a configurable popup panel from a PopupData. Setup picks a visual style,
 * then reuses or instantiates the top, body and bottom component views from prefab lists. It also
 * sizes the popup and its three background strips, and sets the dim colour and the full-screen
 * flag. Show and hide animations are DOTween sequences built from the data's fade and tween
 * settings, and the panel's finished callback is held in a field until the sequence's OnComplete
 * fires. Lifecycle hooks are forwarded to whichever views exist, and the back delegate registered
 * in Start is deregistered in OnBeforeDestroy, where the data's dismiss event also fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Popup;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Popup : Panel
{
	[Header("Rect Transforms")]
	[SerializeField]
	private RectTransform m_RTPopup;

	[SerializeField]
	private RectTransform m_RTComponentHolder;

	[SerializeField]
	private RectTransform m_RTTopBackground;

	[SerializeField]
	private RectTransform m_RTBodyBackground;

	[SerializeField]
	private RectTransform m_RTBottomBackground;

	[Header("Image")]
	[SerializeField]
	private GARRAREXImage m_ImgTopBackground;

	[SerializeField]
	private GARRAREXImage m_ImgBodyBackground;

	[SerializeField]
	private GARRAREXImage m_ImgBottomBackground;

	[SerializeField]
	private GARRAREXImage m_ImgBackground;

	[SerializeField]
	private GARRAREXImage m_Fader;

	[SerializeField]
	private Sprite m_RoundedCornerSprite;

	[Header("Component Prefabs")]
	[SerializeField]
	private List<PopupComponentView> m_TopViewPrefabs = new List<PopupComponentView>();

	[SerializeField]
	private List<PopupComponentView> m_BodyViewPrefabs = new List<PopupComponentView>();

	[SerializeField]
	private List<PopupComponentView> m_BottomViewPrefabs = new List<PopupComponentView>();

	[Header("Visual Style")]
	[SerializeField]
	private List<PopupData.Style> m_Styles = new List<PopupData.Style>();

	private PopupData m_Data;

	private PopupComponentView m_TopView;

	private PopupComponentView m_BodyView;

	private PopupComponentView m_BottomView;

	private Action m_OnTweenShowFinishedCallback;

	private Action m_OnTweenHideFinishedCallback;

	public override ePanelLocation PanelLocation => ePanelLocation.All;

	public override bool IsUnique => false;

	public PopupData CurrentData => m_Data;

	public PopupComponentView TopView => m_TopView;

	public PopupComponentView BodyView => m_BodyView;

	public PopupComponentView BottomView => m_BottomView;

	protected override void OnTweenShow(Action finishedCallback)
	{
		// With no data, or with neither a fade nor a tween, the callback runs at once so the
		// panel's show flow is not left waiting on a sequence that never starts.
		if (m_Data == null || (m_Data.FadeIn == PopupData.eFadeIn.None && m_Data.ShowTween == PopupData.eShowTween.None))
		{
			finishedCallback.AttemptInvoke();
			return;
		}
		// Kept in a field because OnComplete takes the parameterless OnTweenShowFinished, so a
		// later show overwrites an earlier pending callback.
		m_OnTweenShowFinishedCallback = finishedCallback;
		Sequence sequence = DOTween.Sequence().OnComplete(OnTweenShowFinished);
		if (m_Data.FadeIn != PopupData.eFadeIn.None)
		{
			float duration = 0f;
			switch (m_Data.FadeIn)
			{
			case PopupData.eFadeIn.Fast:
				duration = 0.25f;
				break;
			case PopupData.eFadeIn.Medium:
				duration = 0.5f;
				break;
			case PopupData.eFadeIn.Slow:
				duration = 1f;
				break;
			}
			// From() makes the fader start fully opaque and return to its current alpha, so Medium
			// gives a 0.5 s linear fade from alpha 1. It is appended first, so it finishes before
			// the popup tween starts.
			sequence.Append(m_Fader.DOFade(1f, duration).SetEase(Ease.Linear).From());
		}
		switch (m_Data.ShowTween)
		{
		case PopupData.eShowTween.Scale:
			// From() grows the popup from scale 0 to its current scale over 0.25 s.
			sequence.Append(m_RTPopup.DOScale(0f, 0.25f).From());
			break;
		case PopupData.eShowTween.Bounce:
			sequence.Append(m_RTPopup.DOScale(0f, 0.25f).From().SetEase(Ease.OutBounce));
			break;
		case PopupData.eShowTween.Slide:
			// The popup starts at the y of the top-side position and drops back to its current
			// local y over 0.75 s.
			sequence.Append(m_RTPopup.DOLocalMoveY(GetPositionFromSide(Panel.eSide.Top).y, 0.75f).From().SetEase(Ease.OutBounce));
			break;
		}
		sequence.Play();
	}

	protected override void OnTweenHide(Action finishedCallback)
	{
		if (m_Data == null || (m_Data.FadeOut == PopupData.eFadeOut.None && m_Data.HideTween == PopupData.eHideTween.None))
		{
			finishedCallback.AttemptInvoke();
			return;
		}
		m_OnTweenHideFinishedCallback = finishedCallback;
		Sequence sequence = DOTween.Sequence().OnComplete(OnTweenHideFinished);
		// Hide reverses the show order: the popup tween runs first and the fade is appended after
		// it.
		switch (m_Data.HideTween)
		{
		case PopupData.eHideTween.Scale:
			sequence.Append(m_RTPopup.DOScale(0f, 0.25f));
			break;
		case PopupData.eHideTween.Slide:
			sequence.Append(m_RTPopup.DOLocalMoveY(GetPositionFromSide(Panel.eSide.Bottom).y, 0.25f).SetEase(Ease.OutBounce));
			break;
		}
		if (m_Data.FadeOut != PopupData.eFadeOut.None)
		{
			float duration = 0f;
			switch (m_Data.FadeOut)
			{
			case PopupData.eFadeOut.Fast:
				duration = 0.25f;
				break;
			case PopupData.eFadeOut.Medium:
				duration = 0.5f;
				break;
			case PopupData.eFadeOut.Slow:
				duration = 1f;
				break;
			}
			// Without From(), the fader goes from its current alpha up to 1, taking 1 s for Slow.
			sequence.Append(m_Fader.DOFade(1f, duration).SetEase(Ease.Linear));
		}
		sequence.Play();
	}

	private void OnTweenShowFinished()
	{
		m_OnTweenShowFinishedCallback.AttemptInvoke();
	}

	private void OnTweenHideFinished()
	{
		m_OnTweenHideFinishedCallback.AttemptInvoke();
	}

	/// <summary>
	/// Each lifecycle hook calls the base first, then the top, body and bottom views in that order,
	/// skipping views that were never created.
	/// </summary>
	protected override void OnBeforeShow(bool showAnimation)
	{
		base.OnBeforeShow(showAnimation);
		if (m_TopView != null)
		{
			m_TopView.OnBeforeShow(showAnimation);
		}
		if (m_BodyView != null)
		{
			m_BodyView.OnBeforeShow(showAnimation);
		}
		if (m_BottomView != null)
		{
			m_BottomView.OnBeforeShow(showAnimation);
		}
	}

	protected override void OnAfterShow(bool showAnimation)
	{
		base.OnAfterShow(showAnimation);
		if (m_TopView != null)
		{
			m_TopView.OnAfterShow(showAnimation);
		}
		if (m_BodyView != null)
		{
			m_BodyView.OnAfterShow(showAnimation);
		}
		if (m_BottomView != null)
		{
			m_BottomView.OnAfterShow(showAnimation);
		}
	}

	protected override void OnBeforeHide()
	{
		base.OnBeforeHide();
		if (m_TopView != null)
		{
			m_TopView.OnBeforeHide();
		}
		if (m_BodyView != null)
		{
			m_BodyView.OnBeforeHide();
		}
		if (m_BottomView != null)
		{
			m_BottomView.OnBeforeHide();
		}
	}

	protected override void OnAfterHide()
	{
		base.OnAfterHide();
		if (m_TopView != null)
		{
			m_TopView.OnAfterHide();
		}
		if (m_BodyView != null)
		{
			m_BodyView.OnAfterHide();
		}
		if (m_BottomView != null)
		{
			m_BottomView.OnAfterHide();
		}
	}

	protected override void OnBeforeDestroy()
	{
		base.OnBeforeDestroy();
		if (m_TopView != null)
		{
			m_TopView.OnBeforeDestroy();
		}
		if (m_BodyView != null)
		{
			m_BodyView.OnBeforeDestroy();
		}
		if (m_BottomView != null)
		{
			m_BottomView.OnBeforeDestroy();
		}
		// The dismiss event fires on any destruction after Setup, not only when Dismiss is used.
		if (m_Data != null)
		{
			m_Data.OnDismissEvent.AttemptInvoke();
		}
		ApplicationBackHandler.DeregisterBackDelegate(base.gameObject, false);
	}

	private void Start()
	{
		ApplicationBackHandler.RegisterBackDelegate(base.gameObject, OnBackPressed, true);
	}

	public void Setup(PopupData data)
	{
		if (data == null)
		{
			return;
		}
		m_Data = data;
		// Gives the data a way to close this panel, which pops it without animation.
		data.DismissPanelEvent = Dismiss;
		if (data.IsProtected)
		{
			SetDestroyAllState(true);
		}
		// The chosen style is stored on the data before the views are set up, so the views can
		// read it.
		PopupData.Style style = (data.StyleData = GetStyle(data.VisualStyle));
		// If TopData is null, viewType is null. An existing view then never matches and is
		// destroyed, and no prefab type equals null, so m_TopView ends up null.
		SetupComponentView(data, m_TopViewPrefabs, data.TopData?.GetPrefabType, ref m_TopView);
		SetupComponentView(data, m_BodyViewPrefabs, data.BodyData?.GetPrefabType, ref m_BodyView);
		SetupComponentView(data, m_BottomViewPrefabs, data.BottomData?.GetPrefabType, ref m_BottomView);
		float height = data.PreferedHeight;
		float topHeight = ((m_TopView == null) ? 0f : m_TopView.Height);
		float bottomHeight = ((m_BottomView == null) ? 0f : m_BottomView.Height);
		// With a preferred height of 600, a top of 100 and a bottom of 80, the body gets 420 and
		// is moved by -(100-80)/2 = -10 on y.
		if (height > 0f)
		{
			if (m_BodyView != null)
			{
				m_BodyView.SetHeight(data.PreferedHeight - topHeight - bottomHeight);
				m_BodyView.SetAnchoredPositionY((0f - (topHeight - bottomHeight)) / 2f);
			}
		}
		else
		{
			// Without a preferred height, the popup is exactly as tall as its existing views
			// combined.
			height = topHeight + bottomHeight + ((m_BodyView == null) ? 0f : m_BodyView.Height);
		}
		m_RTPopup.sizeDelta = new Vector2(data.PreferedWidth, height);
		if (style.RoundedCorners)
		{
			// Only the background strips get the 22 minimum, because the popup size has already
			// been set above.
			topHeight = Mathf.Max(topHeight, 22f);
			bottomHeight = Mathf.Max(bottomHeight, 22f);
		}
		m_RTTopBackground.sizeDelta = new Vector2(0f, topHeight);
		// The body background fills the space between the two strips through its top and bottom
		// offsets.
		m_RTBodyBackground.offsetMax = new Vector2(0f, 0f - topHeight);
		m_RTBodyBackground.offsetMin = new Vector2(0f, bottomHeight);
		m_RTBottomBackground.sizeDelta = new Vector2(0f, bottomHeight);
		if (data.BackgroundColor.HasValue)
		{
			m_ImgBackground.color = data.BackgroundColor.Value;
		}
		else
		{
			// An explicit colour wins. Otherwise the backdrop is white only when both the style
			// and the data enable the background, and translucent black at alpha 0.6 otherwise.
			m_ImgBackground.color = ((!style.BackgroundEnabled || !data.UseBackground) ? new Color(0f, 0f, 0f, 0.6f) : Color.white);
		}
		if (data.BackgroundColor.HasValue && data.UseBackground)
		{
			IsFullScreen = true;
		}
		else
		{
			IsFullScreen = style.BackgroundEnabled && data.UseBackground;
		}
		if (style != null)
		{
			m_ImgTopBackground.color = style.Color.TopBackground;
			m_ImgBodyBackground.color = style.Color.Body;
			m_ImgBottomBackground.color = style.Color.BottomBackground;
			m_ImgTopBackground.sprite = (style.RoundedCorners ? m_RoundedCornerSprite : null);
			m_ImgBottomBackground.sprite = (style.RoundedCorners ? m_RoundedCornerSprite : null);
		}
	}

	/// <summary>
	/// Re-runs Setup with the current data on the selected views; it does nothing before Setup has
	/// supplied data.
	/// </summary>
	public void Refresh(bool top = true, bool body = true, bool bottom = true)
	{
		if (m_Data != null)
		{
			if (top && m_TopView != null)
			{
				m_TopView.Setup(m_Data);
			}
			if (body && m_BodyView != null)
			{
				m_BodyView.Setup(m_Data);
			}
			if (bottom && m_BottomView != null)
			{
				m_BottomView.Setup(m_Data);
			}
		}
	}

	/// <summary>
	/// A view of the same runtime type is kept and set up again; a different type is torn down and
	/// replaced from the prefab list.
	/// </summary>
	private void SetupComponentView(PopupData data, List<PopupComponentView> viewList, Type viewType, ref PopupComponentView view)
	{
		if (view != null && view.GetType() != viewType)
		{
			view.OnBeforeDestroy();
			UnityEngine.Object.Destroy(view.gameObject);
			view = null;
		}
		if (view == null)
		{
			view = InstantiateComponentView(viewType, viewList);
		}
		if (view != null)
		{
			view.Setup(data);
			// Only the bottom-button view types set the submit button. When none matches, the
			// previous value of m_PanelSubmitButton is left as it was.
			if (view is PopupBottomView_LeftRightButtons)
			{
				m_PanelSubmitButton = (view as PopupBottomView_LeftRightButtons).GetRightButton();
			}
			else if (view is PopupBottomView_ColoredButton)
			{
				m_PanelSubmitButton = (view as PopupBottomView_ColoredButton).GetSubmitButton();
			}
		}
	}

	/// <summary>
	/// The first prefab whose exact runtime type equals the requested type is cloned under the
	/// component holder; subclasses do not match.
	/// </summary>
	private PopupComponentView InstantiateComponentView(Type type, List<PopupComponentView> viewList)
	{
		PopupComponentView popupComponentView = null;
		foreach (PopupComponentView view in viewList)
		{
			if (view.GetType() == type)
			{
				popupComponentView = view;
				break;
			}
		}
		if (popupComponentView != null)
		{
			return UnityEngine.Object.Instantiate(popupComponentView, m_RTComponentHolder);
		}
		return null;
	}

	private PopupData.Style GetStyle(PopupData.Style.eTheme theme)
	{
		for (int i = 0; i < m_Styles.Count; i++)
		{
			if (m_Styles[i] != null && m_Styles[i].Theme == theme)
			{
				return m_Styles[i];
			}
		}
		// An unmatched theme falls back to the first entry, so an empty style list throws here.
		return m_Styles[0];
	}

	/// <summary>
	/// The back event always fires. The popup closes as well only when AutoDismiss is set and it
	/// shows a bottom button or a top close button.
	/// </summary>
	private void OnBackPressed()
	{
		if (m_Data.AutoDismiss && (BottomHasButton() || TopHasCloseButton()))
		{
			m_Data.OnDeviceBackPressedEvent.AttemptInvoke();
			Dismiss();
		}
		else
		{
			m_Data.OnDeviceBackPressedEvent.AttemptInvoke();
		}
	}

	private bool TopHasCloseButton()
	{
		if (m_Data != null && m_Data.TopData != null && m_Data.TopData is PopupTopData_Generic)
		{
			return (m_Data.TopData as PopupTopData_Generic).ShowCloseButton;
		}
		return false;
	}

	private bool BottomHasButton()
	{
		if (m_Data != null && m_Data.BottomData != null)
		{
			if (m_Data.BottomData is PopupBottomData_LeftRightButton)
			{
				PopupBottomData_LeftRightButton popupBottomData_LeftRightButton = m_Data.BottomData as PopupBottomData_LeftRightButton;
				// True when either side has a label or an icon key.
				return (!string.IsNullOrEmpty(popupBottomData_LeftRightButton.RightLabel) || !string.IsNullOrEmpty(popupBottomData_LeftRightButton.RightIconKey) || !string.IsNullOrEmpty(popupBottomData_LeftRightButton.LeftLabel)) || !string.IsNullOrEmpty(popupBottomData_LeftRightButton.LeftIconKey);
			}
			if (m_Data.BottomData is PopupBottomData_ColoredButton)
			{
				// A coloured-button bottom counts as having a button when its list has at least
				// one entry.
				return (m_Data.BottomData as PopupBottomData_ColoredButton).ButtonDataList.Count > 0;
			}
		}
		return false;
	}

	private void Dismiss()
	{
		UIManager.Pop(this, showAnimation: false);
	}
}
