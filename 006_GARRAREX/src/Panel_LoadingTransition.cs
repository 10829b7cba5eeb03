/*
 * Full-screen loading transition. The panel fades in, then a logo shrinks and expands through a
 * mask to reveal what is behind. Awake loads the logo and applies the current theme's size, anchor
 * and offset. OnDestroy unloads the logo and kills this panel's tweens. Play builds one DOTween
 * sequence targeted at this panel. If waitForTrigger is set, the sequence stops after the fade-in,
 * and TriggerDelay later appends the reveal on a fresh sequence. OnReady fires when the fade-in
 * finishes, then OnCompleted fires when the reveal ends and the panel hides itself.
 */
using System;
using DG.Tweening;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class Panel_LoadingTransition : Panel
{
	/// <summary>
	/// Durations in seconds. TIME_SCALE_OUT is also used as the target scale of the shrink step.
	/// </summary>
	private const float TIME_BEGIN_WAIT = 0.2f;
	private const float TIME_ALPHA_IN = 0.2f;
	private const float TIME_SCALE_DOWN = 0.5f;
	private const float TIME_SCALE_OUT = 0.8f;

	private const string LOGO_RESOURCE_PATH = "Loading/avakin_logo";

	[SerializeField] private CanvasGroup PanelGroup;
	[SerializeField] private Image ImageIconMask;
	[SerializeField] private Image ImageIcon;

	public override ePanelLocation PanelLocation { get { return ePanelLocation.All; } }

	private Sequence AnimationSequence { get; set; }

	private RectTransform MaskRect { get; set; }
	private RectTransform IconRect { get; set; }

	private Sprite AvakinLogo { get; set; }

	/// <summary>
	/// Set by each Play call and read by Animate, AnimateBasic and TriggerDelay. PlayInstant leaves
	/// the value from the last Play call unchanged.
	/// </summary>
	private bool DelayTrigger { get; set; }

	public Action OnReady { get; set; } // Triggered when loading is ready
	public Action OnCompleted { get; set; } // Triggered when animation completes

	//  AWAKE ---------------------------------------------------------- //
	protected override void Awake()
	{
		base.Awake();

		// The logo is loaded here, in Awake, and unloaded in OnDestroy.
		LoadHighResLogoResource();

		MaskRect = ImageIconMask.GetComponent<RectTransform>();
		IconRect = ImageIcon.GetComponent<RectTransform>();

		// The panel starts fully transparent, so nothing shows until a Play call fades it in.
		PanelGroup.alpha = 0.0f;

		ImageIcon.color = Color.white;
		ImageIconMask.color = Color.white;

		// Must come after MaskRect and IconRect are assigned, because it writes to both.
		SetupTheme();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		UnloadLogoResource();

		// Kills every sequence targeted at this panel, so no callback can run after the panel is
		// destroyed.
		DOTween.Kill(this);
	}

	//  PUBLICS -------------------------------------------------------- //
	public void Play(bool waitForTrigger = false)
	{
		DelayTrigger = waitForTrigger;

		// IsSupported returns true, so Play and PlayInstant take the masked Animate path.
		if (IsSupported())
		{
			Animate(false);
		}
		else
		{
			AnimateBasic(false);
		}
	}

	public void PlayInstant()
	{
		if (IsSupported())
		{
			Animate(true);
		}
		else
		{
			AnimateBasic(true);
		}
	}

	public void TriggerDelay()
	{
		// This only does something after Play(true). It kills the current sequence, including a
		// fade-in that has not finished, and starts the reveal on a new one.
		if (DelayTrigger)
		{
			DOTween.Kill(this);
			AnimationSequence = DOTween.Sequence();
			AnimationSequence.SetTarget(this);
			
			if (IsSupported())
			{
				AnimateDelay();
			}
			else
			{
				AnimateBasicDelay();
			}
		}
	}

	private void SetupTheme()
	{
		Theme.TransitionData data = Services.ThemeManager.CurrentTheme.Transition;

		// The mask and the icon get identical rects so they stay overlaid. Because anchorMin
		// equals anchorMax, sizeDelta is their actual size.
		MaskRect.sizeDelta = data.Scale;
		MaskRect.anchorMin = data.Anchor;
		MaskRect.anchorMax = data.Anchor;
		MaskRect.anchoredPosition = data.Offset;

		IconRect.sizeDelta = data.Scale;
		IconRect.anchorMin = data.Anchor;
		IconRect.anchorMax = data.Anchor;
		IconRect.anchoredPosition = data.Offset;
	}

	//  PRIVATES ------------------------------------------------------- //

	private static bool IsSupported()
	{
		
		return true;
	}

	private void Animate(bool instant)
	{
		AnimationSequence = DOTween.Sequence();
		AnimationSequence.SetTarget(this);

		// The mask stays off during the fade-in. AnimateDelay turns it back on right before the
		// reveal.
		ImageIconMask.enabled = false;

		if (!instant)
		{
			AnimationSequence.AppendInterval(TIME_ALPHA_IN);
			// OnReady fires when the fade completes. In non-instant mode that is at 0.4 s (0.2 s
			// wait plus 0.2 s fade).
			AnimationSequence.Append(PanelGroup.DOFade(1.0f, TIME_ALPHA_IN).OnStepComplete(OnReadyStep));
		}
		else
		{
			PanelGroup.alpha = 1.0f;   
		}

		// With no delay trigger, the reveal is appended straight away. Otherwise the sequence ends
		// after the fade and waits for TriggerDelay.
		if (!DelayTrigger)
		{
			AnimateDelay();
		}
	}

	private void AnimateDelay()
	{
		AnimationSequence.AppendInterval(TIME_BEGIN_WAIT);
		AnimationSequence.AppendCallback(() => ImageIconMask.enabled = true);

		// From the start of the reveal: wait 0.2 s, shrink both rects to 0.8 over 0.5 s while the
		// icon fades, then grow both to 20 over 0.8 s. That totals 1.5 s, or 1.9 s after a
		// non-instant fade-in.
		AnimationSequence.Append(MaskRect.DOScale(TIME_SCALE_OUT, TIME_SCALE_DOWN));
		AnimationSequence.Join(IconRect.DOScale(TIME_SCALE_OUT, TIME_SCALE_DOWN));

		AnimationSequence.Join(ImageIcon.DOColor(new Color(255, 255, 255, 0), TIME_SCALE_DOWN));
		AnimationSequence.Append(MaskRect.DOScale(20, TIME_SCALE_OUT));
		AnimationSequence.Join(IconRect.DOScale(20, TIME_SCALE_OUT));

		// The callback is set only here and in AnimateBasicDelay, so a sequence that stops after
		// the fade never completes the transition.
		AnimationSequence.onComplete = OnTweenComplete;

	}

	private void AnimateBasic(bool instant)
	{
		// The basic path removes the mask entirely and animates only the icon and the panel alpha.
		ImageIconMask.gameObject.SetActive(false);

		AnimationSequence = DOTween.Sequence();
		AnimationSequence.SetTarget(this);

		if (!instant)
		{
			AnimationSequence.AppendInterval(TIME_ALPHA_IN);
			AnimationSequence.Append(PanelGroup.DOFade(1.0f, TIME_ALPHA_IN).OnStepComplete(OnReadyStep));
		}
		else
		{
			PanelGroup.alpha = 1.0f;
		}

		if (!DelayTrigger)
		{
			AnimateBasicDelay();
		}
	}

	private void AnimateBasicDelay()
	{
		AnimationSequence.AppendInterval(TIME_BEGIN_WAIT);
		// Join attaches to the preceding wait, so the shrink starts together with the wait instead
		// of after it.
		AnimationSequence.Join(IconRect.DOScale(TIME_SCALE_OUT, TIME_SCALE_DOWN));
		AnimationSequence.Append(IconRect.DOScale(20, TIME_SCALE_OUT));
		// The panel fades out over 0.5 s while the icon grows to 20.
		AnimationSequence.Join(PanelGroup.DOFade(0.0f, TIME_SCALE_DOWN));
		AnimationSequence.onComplete = OnTweenComplete;
	}

	private void OnReadyStep()
	{
		OnReady.AttemptInvoke();
	}

	private void OnTweenComplete()
	{
		OnCompleted.AttemptInvoke();
		// Raises OnCompleted before hiding the panel.
		Hide(false);
	}

	private void LoadHighResLogoResource()
	{
		if (IsSupported())
		{
			AvakinLogo = Resources.Load<Sprite>(LOGO_RESOURCE_PATH);

			// A missing logo is reported, but the null sprite is still assigned to both images.
			if (AvakinLogo == null)
			{
				DebugAssert.Message("Avakin Logo Resource Missing");
			}

			ImageIconMask.sprite = AvakinLogo;
			ImageIcon.sprite = AvakinLogo;
		}
	}

	private void UnloadLogoResource()
	{
		if (AvakinLogo != null)
		{
			// Clearing the reference after unloading prevents a second unload.
			Resources.UnloadAsset(AvakinLogo);
			AvakinLogo = null;
		}
	}
}
