/*
 * Shows a full-screen mini-game tutorial with a title, a subtitle, a background, an optional 3D
 * model and up to three tutorial cards that animate in one after another. Settings.Load turns a
 * dictionary into a Settings object, which SetupPanel or Initialise stores and applies. Initialise
 * sets texts and colours, then SetBackground either waits for the background image or goes
 * straight to RefreshUI, so cards and buttons are built only once the background is resolved.
 * RefreshItemsList destroys earlier cards and starts the AnimateList coroutine. The confirm,
 * cancel and close handlers forward to the public Action fields.
 */
using UnityEngine;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI.Framework;
using GARRAREX.UI.Components;
using UnityEngine.UI;
using Cysharp.Text;
using System;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Brivator;

namespace GARRAREX.UI.Panels
{
	public class Panel_MiniGameTutorial : Panel_BaseMiniGame
	{
		[Header("Default Colours")]
		[SerializeField] private Color m_DefaultCardTitleColour = Color.black;
		/// <summary>
		/// Each default is passed as the fallback colour to UIUtils.GetColourFromHTML, alongside
		/// the matching colour string from Settings.
		/// </summary>
		[SerializeField] private Color m_DefaultArrowColour = Color.white;
		[SerializeField] private Color m_DefaultBackgroundColor = Color.black;
		[SerializeField] private Color m_DefaultTitleTextColor = Color.white;
		[SerializeField] private Color m_DefaultSubTitleColor = Color.white;
		[SerializeField] private Color m_DefaultCloseButtonColour = Color.white;
		[SerializeField] private Color m_DefaultEffectColour = Color.white;
		/// <summary>
		/// Raised by the button handlers below through AttemptInvoke; not serialized, so listeners
		/// are assigned in code.
		/// </summary>
		[NonSerialized] public Action OnCloseButtonPressedEvent;
		[NonSerialized] public Action OnConfirmButtonPressedEvent;
		[NonSerialized] public Action OnCancelButtonPressedEvent;
		
		[SerializeField] private GARRAREXTextMeshProUGUI m_TitleText = default;
		[SerializeField] private GARRAREXTextMeshProUGUI m_SubTitleText = default;
		[SerializeField] private GARRAREXImage m_BackgroundImage = default;
		[SerializeField] private LKWDUIModel m_LKWDUIModel;
		[SerializeField] private RectTransform m_Content = default;
		
		[Header("Buttons")]
		[SerializeField] private GARRAREXButton m_ConfirmButton = default;
		[SerializeField] private GARRAREXTextMeshProUGUI m_ConfirmButtonText = default;
		
		[SerializeField] private GARRAREXButton m_CancelButton = default;
		[SerializeField] private GARRAREXTextMeshProUGUI m_CancelButtonText = default;
		
		[SerializeField] private GARRAREXButton m_CloseButton = default;
		[SerializeField] private GARRAREXImage m_CloseButtonImage = default;
		
		[Header("Tutorial Items")]
		[SerializeField] private HorizontalLayoutGroup m_LayoutGroup = default;
		[SerializeField] private MiniGameTutorialCardUI m_PrefabTutorialCardUI = default;
		
		// Animation Config
		private const float m_ItemBounceDuration = 0.6f;
		/// <summary>
		/// Timings are in seconds, except m_ItemBouncePosition, which is the offset handed to
		/// AnimateBounce.
		/// </summary>
		private const float m_ItemBouncePosition = 350.0f;
		private const float m_ItemFadeInDuration = 0.8f;
		private const float m_DelayBetweenItemAnimation = 0.5f;
		private const float m_ArrowDelayAnimation = 0.4f;
		
		public static readonly int CardsPerPage = 3;
		/// <summary>
		/// Caps how many cards AnimateList creates per refresh, counted from
		/// m_FirstTutorialCardIndex.
		/// </summary>
		public const int MaxVisibleCards = 3;
		/// <summary>
		/// Set while a model load is pending so InstantiateModel does not start another; cleared in
		/// OnModelLoadedCallback.
		/// </summary>
		private bool m_IsLoadingModel = false;
		
		/// <summary>
		/// First card to show; clamped by RefreshItemsList and reused when the background callback
		/// triggers RefreshUI.
		/// </summary>
		private int m_FirstTutorialCardIndex = 0;
		
		// 4:3 aspect ratio mode uses X Anchor of 0 instead of 220
		private const float m_AnchorXIn43 = 0f;
		private const float m_AnchorX = 220f;
		/// <summary>
		/// Captured from m_Content in Awake, so Initialise replaces only the x component and keeps
		/// the authored y and z.
		/// </summary>
		private Vector3 m_ContentAnchorPosition = Vector3.zero;

		public override bool IsFullScreen => true;

		public void OnConfirmButtonPressed()
		{
			OnConfirmButtonPressedEvent.AttemptInvoke();
		}

		public void OnCloseButtonPressed()
		{
			OnCloseButtonPressedEvent.AttemptInvoke();
		}

		public void OnCancelPressed()
		{
			OnCancelButtonPressedEvent.AttemptInvoke();
		}
		
		/// <summary>
		/// Plain data filled by Load; the colour fields hold HTML colour strings that are resolved
		/// against the inspector defaults.
		/// </summary>
		public class Settings
		{
			public bool ModelTwitchAnimation = false;
			public string ModelAnimationPath = default;
			public string ModelConfigID = default;
			public ConfigData.eConfigType ModelConfigType = ConfigData.eConfigType.Preset;
			public eMood ModelMood = eMood.None;
			public string TitleTextColour = default;
			public string SubTitleTextColour = default;
			public string TutorialCardTitleTextColour = default;
			public string ArrowColour = default;
			public string CloseButtonColour = default;
			public string EffectColour = default;

			public string Title = default;
			public string SubTitle = default;
			public string BackgroundUrl = default;
			
			public string ConfirmButtonText = default;
			public string CancelButtonText = default;
			public string NextButtonText = default;
			
			public List<MiniGameTutorialCardUI.Settings> TutorialCardsData = default;
			
			public Action OnDestroyedCallback = default;
			public Action OnConfirmButtonPressedEvent = default;
			public Action OnCancelButtonPressedEvent = default;
			
			/// <summary>
			/// Returns null for a null or empty dictionary, so callers must check the result before
			/// passing it on.
			/// </summary>
			public static Settings Load(Dictionary<string, object> data)
			{
				if (data == null || data.Count == 0)
				{
					return null;
				}
				
				// Mandatory:
				Settings settings = new();
				data.GetValidEntry("title", out settings.Title, null);
				data.GetValidEntry("subtitle", out settings.SubTitle, null);
				data.GetValidEntry("background_url", out settings.BackgroundUrl, null);
				data.GetValidEntry("card_title_colour", out settings.TutorialCardTitleTextColour, null);
				data.GetValidEntry("arrow_colour", out settings.ArrowColour, null);
				
				// Optional:
				data.GetValidEntry("title_colour", out settings.TitleTextColour, default);
				data.GetValidEntry("subtitle_colour", out settings.SubTitleTextColour, default);
				data.GetValidEntry("close_button_colour", out settings.CloseButtonColour, default);
				data.GetValidEntry("effect_colour", out settings.EffectColour, default);
				data.GetValidEntry("confirm_button_text", out settings.ConfirmButtonText, default);
				data.GetValidEntry("cancel_button_text", out settings.CancelButtonText, default);
				data.GetValidEntry("model_config_id", out settings.ModelConfigID, default);
				data.GetValidEntry("model_animation_path", out settings.ModelAnimationPath, default);
				data.GetValidEntry("model_twitch_anim", out settings.ModelTwitchAnimation, false);
				// The enum fields are overwritten only when the entry is read successfully;
				// otherwise they keep Preset and None.
				if (data.GetValidEntry("model_config_type", out int modelConfigType, 0))
				{
					settings.ModelConfigType = (ConfigData.eConfigType) modelConfigType;
				}
				
				if (data.GetValidEntry("model_mood", out int moodEnumIndex, 0))
				{
					settings.ModelMood = (eMood) moodEnumIndex;
				}
				
				// Parse arrays
				if (data.GetValidEntry("cards_data", out Dictionary<string, object>[] cardsSettingsArray, null))
				{
					// Card entries that MiniGameTutorialCardUI.Settings.Load returns as null are
					// dropped, so five entries with one rejected give four cards. Without a
					// cards_data entry the list stays null and no cards are shown.
					settings.TutorialCardsData = new List<MiniGameTutorialCardUI.Settings>(cardsSettingsArray.Length);
					
					for (int i = 0; i < cardsSettingsArray.Length; i++)
					{
						MiniGameTutorialCardUI.Settings cardsSettings = MiniGameTutorialCardUI.Settings.Load(cardsSettingsArray[i]);
						if (cardsSettings != null)
						{
							settings.TutorialCardsData.Add(cardsSettings);
						}
					}
				}
				
				return settings;
			}
		}
		
		private Settings m_Settings;
		private List<MiniGameTutorialCardUI> m_InstantiatedItems;

		/// <summary>
		/// Returns false unless the first extra argument is a Settings instance; base.SetupPanel
		/// runs in either case.
		/// </summary>
		public override bool SetupPanel(string panelID, int openedActionID, params object[] settings)
		{
			base.SetupPanel(panelID, openedActionID, settings);

			if (settings == null || settings.Length == 0 || !(settings[0] is Settings))
			{
				return false;
			}
            
			Initialise((Settings)settings[0]);
			return true;
		}

		/// <summary>
		/// A null settings argument keeps the stored m_Settings and applies it again; if none was
		/// ever stored, nothing happens. The start index chosen here takes effect once the
		/// background resolves and RefreshUI runs.
		/// </summary>
		public void Initialise(Settings settings, int firstTutorialCardIndex = 0)
		{
			// Old calls override the settings variables with null, so the previous settings are kept in that case
			if (settings != null)
			{
				m_Settings = settings;
			}
			
			if (m_Settings != null)
			{
				m_FirstTutorialCardIndex = firstTutorialCardIndex;
				
				m_TitleText.text = m_Settings.Title;
				m_TitleText.color = UIUtils.GetColourFromHTML(m_DefaultTitleTextColor, m_Settings.TitleTextColour);
				
				m_SubTitleText.text = m_Settings.SubTitle;
				m_SubTitleText.color = UIUtils.GetColourFromHTML(m_DefaultSubTitleColor, m_Settings.SubTitleTextColour);
				
				m_CloseButtonImage.color = UIUtils.GetColourFromHTML(m_DefaultCloseButtonColour, m_Settings.CloseButtonColour);
				
				// Must come after m_Settings is set, because it reads BackgroundUrl from it and
				// ends in RefreshUI, either at once or from the image callback.
				SetBackground(m_Settings.BackgroundUrl);
				// In 4:3 mode the content moves to x 0 and no model is loaded; otherwise it sits
				// at x 220 and the model is requested.
				bool is43 = UIManager.IsAspectRatio43();
				m_ContentAnchorPosition.x = is43 ? m_AnchorXIn43 : m_AnchorX;
				m_Content.anchoredPosition = m_ContentAnchorPosition;
				if (!is43)
				{
					InstantiateModel(m_Settings.ModelConfigType, m_Settings.ModelConfigID, m_Settings.ModelTwitchAnimation);
				}
			}
		}
		
		/// <summary>
		/// Changes only the stored texts, which reach the buttons at the next SetButtonsData call
		/// through RefreshUI. m_Settings must already be set. Leaving out cancelText clears it,
		/// which hides the cancel button on the next refresh.
		/// </summary>
		public void OverrideButtonsText(string confirmText, string cancelText = null)
		{
			m_Settings.ConfirmButtonText = confirmText;
			m_Settings.CancelButtonText = cancelText;
		}
		
		/// <summary>
		/// Rebuilds the buttons and cards from m_Settings, starting at the given card.
		/// </summary>
		public void RefreshUI(int firstTutorialCardIndex)
		{
			SetButtonsData();
			RefreshItemsList(firstTutorialCardIndex);
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			Brivator.Generic.VerifyObjects(ZString.Format("Not all objects are present within {0} ({1})!", name, typeof(Panel_MiniGameTutorial)),
				m_TitleText,
				m_SubTitleText,
				m_BackgroundImage,
				m_LKWDUIModel,
				m_ConfirmButton,
				m_ConfirmButtonText,
				m_Content,
				m_CancelButton,
				m_CancelButtonText,
				m_CloseButton,
				m_PrefabTutorialCardUI,
				m_LayoutGroup,
				m_CloseButtonImage);
			
			// Read after the reference check, so the authored anchored position becomes the base
			// that Initialise edits.
			m_ContentAnchorPosition = m_Content.anchoredPosition;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			if (m_LKWDUIModel != null)
			{
				// Detaches the handler added in InstantiateModel, so later load notifications do
				// not reach this destroyed panel.
				m_LKWDUIModel.modelLoadedCallback -= OnModelLoadedCallback;
			}
		}

		private void OnModelLoadedCallback()
		{
			// Mood and animation are applied only when the controller exists, but the loading flag
			// is cleared either way so a later Initialise can load again.
			if (m_LKWDUIModel.AvakinController != null)
			{
				m_LKWDUIModel.AvakinController.ChangeMood(m_Settings.ModelMood);
				if (!string.IsNullOrEmpty(m_Settings.ModelAnimationPath))
				{
					m_LKWDUIModel.AvakinController.PlayAction(m_Settings.ModelAnimationPath, false, true);
				}
			}
			m_IsLoadingModel = false;
		}
		
		private void InstantiateModel(ConfigData.eConfigType configType, string configID, bool twitchAnimation)
		{
			// The flag blocks a second load while one is pending, for example when Initialise runs
			// twice in quick succession.
			if (!m_IsLoadingModel)
			{
				m_IsLoadingModel = true;
				m_LKWDUIModel.LoadAvakin(configType, configID, twitchAnimation);
				m_LKWDUIModel.modelLoadedCallback += OnModelLoadedCallback;
			}
		}
		
		private void SetBackground(string backgroundUrl)
		{
			// Starts at the default colour; OnBackgroundImageLoaded switches to white on success
			// so the image keeps its own colours.
			m_BackgroundImage.color = m_DefaultBackgroundColor;
			
			if (!string.IsNullOrEmpty(backgroundUrl))
			{
				// There is a background image
				m_BackgroundImage.LoadImage(m_Settings.BackgroundUrl, OnBackgroundImageLoaded, new GARRAREXImage.ImageSettings(false, false, 0));
			}
			else
			{
				// With no image to wait for, cards and buttons are built straight away.
				RefreshUI(m_FirstTutorialCardIndex);
			}
		}
		
		private void RefreshItemsList(int firstTutorialCardIndex = 0)
		{
			if (m_Settings == null || m_Settings.TutorialCardsData == null || m_Settings.TutorialCardsData.Count == 0)
			{
				return;
			}

			// Keeps the start inside the card list: with 5 cards, 9 becomes 4 and -2 becomes 0.
			m_FirstTutorialCardIndex = Mathf.Clamp(firstTutorialCardIndex, 0, m_Settings.TutorialCardsData.Count - 1);
			
			// Old cards are destroyed before the coroutine builds new ones, so repeated refreshes
			// do not pile up cards.
			if (m_InstantiatedItems != null)
			{
				for (int i = 0; i < m_InstantiatedItems.Count; i++)
				{
					Destroy(m_InstantiatedItems[i].gameObject);
				}
                
				m_InstantiatedItems.Clear();
			}
			
			StartCoroutine(AnimateList());
		}
		
		private void SetButtonsData()
		{
			// A button is shown only when its text is non-empty; a null or empty text hides it and
			// leaves the old label in place.
			bool shouldShowConfirmButton = !string.IsNullOrEmpty(m_Settings.ConfirmButtonText);
			m_ConfirmButton.gameObject.SetActive(shouldShowConfirmButton);
			if (shouldShowConfirmButton)
			{
				m_ConfirmButtonText.text = m_Settings.ConfirmButtonText;
			}

			bool shouldCancelConfirmButton = !string.IsNullOrEmpty(m_Settings.CancelButtonText);
			m_CancelButton.gameObject.SetActive(shouldCancelConfirmButton);
			if (shouldCancelConfirmButton)
			{
				m_CancelButtonText.text = m_Settings.CancelButtonText;
			}
		}
		
		private void OnBackgroundImageLoaded(bool loaded)
		{
			// A white tint leaves the loaded image's colours unchanged; on failure the default
			// colour stays as a plain backdrop. Cards are built in both cases.
			m_BackgroundImage.color = loaded? Color.white : m_DefaultBackgroundColor;
			
			RefreshUI(m_FirstTutorialCardIndex);
		}
		
		private IEnumerator AnimateList()
		{
			// Created on first use with room for MaxVisibleCards; later runs reuse the list that
			// RefreshItemsList cleared.
			if (m_InstantiatedItems == null)
			{
				m_InstantiatedItems = new List<MiniGameTutorialCardUI>(MaxVisibleCards);
			}
			
			// Colours are resolved once per run and shared by every card, falling back to the
			// inspector defaults.
			Color cardTitleColor = UIUtils.GetColourFromHTML(m_DefaultCardTitleColour, m_Settings.TutorialCardTitleTextColour);
			Color arrowColor = UIUtils.GetColourFromHTML(m_DefaultArrowColour, m_Settings.ArrowColour);
			Color effectColor = UIUtils.GetColourFromHTML(m_DefaultEffectColour, m_Settings.EffectColour);
			// Null entries are skipped without counting toward the cap, so starting at 2 with card
			// 3 null shows cards 2, 4 and 5.
			for (int i = m_FirstTutorialCardIndex; i < m_Settings.TutorialCardsData.Count; ++i)
			{
				if (m_Settings.TutorialCardsData[i] == null)
				{
					continue;
				}

				var item = Instantiate(m_PrefabTutorialCardUI, m_LayoutGroup.transform);
				item.gameObject.SetActive(true);
				// Names the card after its data index padded to three digits, so index 7 becomes
				// 007.
				item.name = i.ToString("D3");

				if (m_Settings.TutorialCardsData[i].HasEffect)
				{
					item.SetEffectColour(effectColor);
				}

				item.Setup(m_Settings.TutorialCardsData[i], false, cardTitleColor, arrowColor);
				// Cards start hidden so the second loop can reveal them one at a time.
				item.Hide(true);
				
				m_InstantiatedItems.Add(item);
				
				// Stops at three cards, so later cards appear only after a refresh with a later
				// start index.
				if (m_InstantiatedItems.Count == MaxVisibleCards)
				{
					break;
				}
			}
			
			// Each card fades in over 0.8 s and bounces from 350 with a slide sound, 0.5 s apart,
			// so three cards start at 0, 0.5 and 1.0 s, and the arrows begin after a final 0.5 s
			// wait.
			for (int i = 0; i < m_InstantiatedItems.Count; ++i)
			{
				m_InstantiatedItems[i].Show(m_ItemFadeInDuration);
				m_InstantiatedItems[i].AnimateBounce(m_ItemBouncePosition, m_ItemBounceDuration);
				Services.SFXManager.PlaySound(SFXManager.eButtonType.DailyBonusSlide, 1.0f, 1.0f);
				yield return new WaitForSeconds(m_DelayBetweenItemAnimation);
			}
			
			if (m_InstantiatedItems.Count <= 0)
			{
				yield break;
			}

			// First arrow will always be invisible since it's animating from its parent so we just need to handle the others
			for (int i = 0; i < m_InstantiatedItems.Count; ++i)
			{
				// Card 0's arrow is skipped and card 1's arrow animates at once. Card i above 1
				// first waits 0.4 × (i - 1) s, so with three cards the second arrow follows the
				// first after 0.4 s.
				if (i == 0)
				{
					continue;
				}
				if (i > 1)
				{
					// Wait until the previous arrow has finished animating
					yield return new WaitForSeconds(m_ArrowDelayAnimation * (i - 1));
				}
				m_InstantiatedItems[i].AnimateArrow(0.2f);
			}
		}
	}
}
