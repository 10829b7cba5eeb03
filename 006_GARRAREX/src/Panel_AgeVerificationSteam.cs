/*
 * Drives a two-sided age-verification panel. Each side holds typed sections, and only one section
 * per side is shown at a time. A pair of buttons swaps the right side between two explanation
 * sections. Button presses and focus changes go to public Action fields that the owning code
 * assigns. Awake loads a shared pattern sprite, and OnDestroy unloads it along with any QR sprite
 * and texture built at runtime.
 */
using System;
using Castle.Core.Internal;

using UnityEngine;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;

public class Panel_AgeVerificationSteam : Panel
{
	/// <summary>
	/// Pairs a section type with the GameObject shown for it; if a type is listed twice on one
	/// side, only its first entry is ever shown.
	/// </summary>
	[Serializable]
	public class AgeVerificationPanel
	{
		public PanelSectionType Type;
		public GameObject GO;
	}

	public enum PanelSectionType
	{
		AgeEstimation,
		AgeEstimationReady,
		Complete,
		Failed,

		HowItWorks,
		Benefits,

		QR
	}

    private const string PatternResource = "AgeVerification/age_background_pattern";

    [Header("Generic Components")]
    [SerializeField] private GameObject m_BackButton;
    [SerializeField] private CloseButtonController m_CloseButton;
	[SerializeField] private GARRAREXImage[] m_Patterns;
	[SerializeField] private GARRAREXImage QRCode;

    [Header("Age Estimation Components")]
    [SerializeField] private GameObject m_BtnHowItWorks;
    [SerializeField] private GameObject m_BtnBenefits;
	[SerializeField] private AgeVerificationPanel[] LeftAgeVerificationPanels;
	[SerializeField] private AgeVerificationPanel[] RightAgeVerificationPanels;
	[SerializeField] private AgeVerificationSteamHowItWorks HowItWorks;
	[SerializeField] private GameObject PurchaseBtnGO;
	[SerializeField] private GameObject StartBtnGO;

	public Action OnContinueAction;
	public Action OnBackAction;
	public Action OnExitAction;
	public Action OnCompletedAction;
	public Action<bool> OnPausedAction;
	public Action OnPurchaseAction;
	public Action OnStartAction;
	public Action OnRetryAction;

    private Sprite m_SpritePattern;
    private Sprite m_QRSprite;

    public bool IsBackButtonActive => m_BackButton.activeInHierarchy;

    public bool ShowPurchaseButton
	{
		set => PurchaseBtnGO.SetActive(value);
	}

	public bool ShowStartButton
	{
		set => StartBtnGO.SetActive(value);
	}

	/// <summary>
	/// Write-only. It frees the previous sprite and texture, builds a fresh 256×256 texture and
	/// sprite, then copies the pixels in. The array must hold 256 × 256 = 65,536 colours to fill
	/// the texture, and Apply uploads them so the image updates.
	/// </summary>
	public Color32[] SetQRTexture
	{
		set
		{
			QRCode.gameObject.SetActive(true);
			DestroyQRSprite();
			Sprite sprite = Sprite.Create(new Texture2D(256, 256), new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f));
			m_QRSprite = sprite;
			QRCode.sprite = sprite;
			QRCode.sprite.texture.SetPixels32(value);
			QRCode.sprite.texture.Apply();
		}
	}

	#region Right Panels

	private void HideAllRightSections()
	{
		foreach (var panel in RightAgeVerificationPanels)
		{
			panel.GO.SetActive(false);
		}
	}

	/// <summary>
	/// Hides every right-side section, then activates the first entry whose Type matches; if none
	/// matches, the null-conditional leaves the whole right side hidden.
	/// </summary>
	public void ShowRightSection(PanelSectionType panelSectionType)
	{
		HideAllRightSections();

		var rightPanel = RightAgeVerificationPanels.Find(panel => panel.Type.Equals(panelSectionType));
		rightPanel?.GO.SetActive(true);
	}

	#endregion Right Panels
	
	#region Left Panels

	private void HideAllLeftSections()
	{
		foreach (var panel in LeftAgeVerificationPanels)
		{
			panel.GO.SetActive(false);
		}
	}

	/// <summary>
	/// Follows the same hide-then-show rule as the right side, applied to the left sections only.
	/// </summary>
	public void ShowLeftSection(PanelSectionType panelSectionType)
	{
		HideAllLeftSections();
		var leftPanel = LeftAgeVerificationPanels.Find(panel => panel.Type.Equals(panelSectionType));
		leftPanel?.GO.SetActive(true);
	}

	#endregion
	
	protected override void Awake()
	{
		base.Awake();
		
		SetPatternImages();
	}
	
	/// <summary>
	/// Frees what this panel created or loaded itself: the runtime QR sprite and texture, and the
	/// pattern sprite loaded in Awake.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		DestroyQRSprite();
        
        if(m_SpritePattern != null)
        {
            Resources.UnloadAsset(m_SpritePattern);
            m_SpritePattern = null;
        }
    }

	private void OnApplicationFocus(bool hasFocus)
	{
		// Losing focus reports true (paused); regaining it reports false.
		OnPausedAction.AttemptInvoke(!hasFocus);
	}

	private void DestroyQRSprite()
	{
		if (m_QRSprite == null)
		{
			return;
		}
		// The texture is reached through the sprite, so it is destroyed first, while m_QRSprite
		// still refers to it.
		Destroy(m_QRSprite.texture);
		Destroy(m_QRSprite);
		m_QRSprite = null;
	}

	private void SetPatternImages()
	{
		m_SpritePattern = Resources.Load<Sprite>(PatternResource);
		foreach (var image in m_Patterns)
		{
			image.sprite = m_SpritePattern;
		}
	}
	
	#region Buttons

	public void DidPressPurchaseButton()
	{
		OnPurchaseAction.AttemptInvoke();
	}

	public void DidPressCompletedButton()
	{
		OnCompletedAction.AttemptInvoke();
	}
	
	/// <summary>
	/// Swaps which toggle is visible, so only the Benefits button shows while the HowItWorks
	/// section is open; the next method does the reverse.
	/// </summary>
	public void DidPressHowItWorksButton()
	{
		m_BtnBenefits.SetActive(true);
		m_BtnHowItWorks.SetActive(false);
		ShowRightSection(PanelSectionType.HowItWorks);
	}

	public void DidPressBenefitsButton()
	{
		m_BtnBenefits.SetActive(false);
		m_BtnHowItWorks.SetActive(true);
		ShowRightSection(PanelSectionType.Benefits);
	}

	public void OnContinuePressed() => OnContinueAction.AttemptInvoke();
	
	public void OnBackPressed() => OnBackAction.AttemptInvoke();
	
	public void OnExitPressed() => OnExitAction.AttemptInvoke();
	
	public void OnStartPressed() => OnStartAction.AttemptInvoke();
	
	public void OnRetryPressed() => OnRetryAction.AttemptInvoke();
	
	#endregion Buttons
}
