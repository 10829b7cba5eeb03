/*
 * Shows a gated space's title, description, image and a scrollable list of entry requirements, and
 * enables the enter button once every non-null requirement reports Completed. SetupPanel stores
 * the params and Initialise fills the text; PopulateRequirements then reloads the scroller,
 * recounts completion and sets the button and hint text. UpdatePanel can later close the panel,
 * change the target area or replace the rules. Clicking a requirement opens the item picker on the
 * front-end avatar, and its next button leads through an optional purchase and a save-changes
 * prompt. Every route out ends in CloseItemPicker, which pops the picker states, revalidates each
 * rule and repopulates the list.
 */
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using GARRAREX.UI.Components;
using GARRAREX.UI.Travel;
using GARRAREX.Utils.Extensions;
using States.ItemPicker;
using Inventory.Interfaces;
using Cysharp.Threading.Tasks;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Brivator;
using ZString = Cysharp.Text.ZString;

namespace GARRAREX.UI.Panels
{
	public class Panel_GatedSpaceRequirements : Panel_BaseMiniGame
	{

		// Root text and controls
		[Header("Space Info")]
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TextTitle;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TextDescription;

		[SerializeField]
		private GARRAREXImage m_ImageSpace;

		// Requirements controls
		[Header("Requirements")]
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TextRequirements;

		[SerializeField]
		private GameObject m_InfoIcon;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TextSelectRequirement;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TextRequirementsCount;

		[SerializeField]
		private GARRAREXEnhancedScroller m_ScrollerRequirements;

		// Enter button controls
		[Header("Enter Button")]
		[SerializeField]
		private GARRAREXButton m_ButtonEnterSpace;

		[SerializeField]
		private Image m_ButtonEnterBackground;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_ButtonEnterText;

		[SerializeField]
		private Color m_ButtonEnterEnabledColour = Color.white;

		[SerializeField]
		private Color m_ButtonEnterDisabledColour = Color.white;

		[SerializeField]
		private Color m_ButtonEnterTextEnabledColour = Color.black;

		[SerializeField]
		private Color m_ButtonEnterTextDisabledColour = Color.white;

		/// <summary>
		/// Set only by UpdatePanel from "automatically_join_scene", defaulting to false. When true
		/// and an area is known, meeting the requirements starts travel instead of enabling the
		/// button.
		/// </summary>
		private bool							m_AutomaticallyJoinPartyOnRequirementsMet;
		private GatedSpaceRequirementsPanelParams   m_Settings;
		private EditableAvakin						m_EditableAvakin;
		private AvakinConfig						m_AvatarConfig;
		/// <summary>
		/// Snapshot cloned from the live avatar config when the picker opens. It is restored into
		/// the editable avatar on back, or when the user declines to save.
		/// </summary>
		private AvakinConfig						m_InitialCachedConfig;
		/// <summary>
		/// Config handed over by the picker's next button. It is compared with m_AvatarConfig to
		/// decide whether the save prompt is needed.
		/// </summary>
		private AvakinConfig						m_CachedSelectedConfig;
		/// <summary>
		/// Last item pressed in the picker. Null means nothing was chosen, so next just closes the
		/// picker and CloseItemPicker skips rule revalidation.
		/// </summary>
		private IItemPickerItem						_cachedItem;
		/// <summary>
		/// Held only while the purchase confirmation panel is pushed; both purchase handlers pop it
		/// and clear it.
		/// </summary>
		private Panel_ItemPickerPurchase			m_PurchasePanel;

		/// <summary>
		/// These localisation keys are the fallbacks used whenever the matching text in the params
		/// is null or empty.
		/// </summary>
		private const string m_PartyRequirementTextKey			= "GatedScene_RequirementsMet";
		private const string m_SelectRequirementTextKey			= "GatedScene_SelectRequirement";
		private const string m_RequirementsNotMetTextKey		= "GatedScene_RequirementsNotMet";
		private const string m_EnterButtonLocaText				= "Enter";
		private const string m_NextButtonContinueLocaKey		= "UIConfirmContinue";
		private const string m_WarningLocaKey					= "Warning";
		private const string m_SaveChangesQuestionLocaKey		= "SaveChangesQuestion";
		private const string m_ConfirmPurchaseLocaKey			= "ItemPicker_ConfirmBuy";

		public override eBackgroundFaderType BackgroundFaderType { get { return eBackgroundFaderType.Black; } }
		
		// The party panel will be unique. Only one can exist at once.
		public override bool IsUnique { get { return true; } }

		public override ePanelLocation PanelLocation => ePanelLocation.Game;

		public override bool SetupPanel(string panelID, int openedActionID, params object[] settings)
		{
			base.SetupPanel(panelID, openedActionID, settings);

			// Reset runs before validation, so even a rejected setup leaves the enter button
			// disabled and any leftover picker closed.
			Reset();
			
			if (settings == null || settings.Length == 0)
			{
				LogService.LogError("Invalid settings parameters passed.");
				return false;
			}

			// Settings can be null, but the ones that are set must be valid.
			if (!(settings[0] is GatedSpaceRequirementsPanelParams))
			{
				LogService.LogError("Invalid first settings parameter. Expected GatedSpaceRequirementsPanelParams.");
				return false;
			}

			// The back button uses the same handler as the close button; it is deregistered again
			// on close, on enter and before destroy.
			Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnCloseButtonClickedEvent);
			m_Settings = (GatedSpaceRequirementsPanelParams)settings[0];
			// Initialise reads the text from m_Settings, so m_Settings has to be assigned on the
			// line above first.
			Initialise(m_Settings);
			return true;
		}
		
		public override bool UpdatePanel(Dictionary<string, object> settings)
		{
			// Returns false if the panel was never set up, since there is no params object to
			// update.
			if (m_Settings == null || settings == null)
			{
				return false;
			}

			// Close the panel if it is being asked for:
			settings.GetValidEntry("automatically_close", out bool autoClose);

			// When "automatically_close" is true, the panel is popped straight away and nothing
			// else in the update is applied.
			if (autoClose)
			{
				Services.UIManager.Pop(this, true);
				return true;
			}

			// Get the Scene Join Data.
			m_Settings.NextSceneAreaId = GatedSpaceRequirementsPanelParams.GetNextSceneData(settings);

			// Get the Scene Rules.
			List<TravelSceneRequirements> newData = GatedSpaceRequirementsPanelParams.GetSceneEntryRulesData(settings);

			// If the rule data is null, the new area id has already been stored, but the rules and
			// the auto-join flag keep their old values and the list is not refreshed.
			if (newData == null)
			{
				return false;
			}

			m_Settings.SceneEntryRules = newData;

			// Determine if we are automatically joining the party if the rules are met.
			settings.GetValidEntry("automatically_join_scene", out m_AutomaticallyJoinPartyOnRequirementsMet, false);

			// Populate the requirements.
			PopulateRequirements();

			return true;
		}

		public void Initialise(GatedSpaceRequirementsPanelParams settings)
		{
			// All default setup first - make nothing unsafe at all.
			m_TextTitle.text			= m_Settings.Title;
			m_TextDescription.text		= m_Settings.Description;
			// Title and description are copied as they are, while empty button and requirements
			// text fall back to localised keys.
			m_ButtonEnterText.text		= string.IsNullOrEmpty(m_Settings.ButtonText) ? Brivator.Localisation.GetText(m_EnterButtonLocaText) : m_Settings.ButtonText;
			m_TextRequirements.text		= string.IsNullOrEmpty(m_Settings.RequirementsText) ? Brivator.Localisation.GetText(m_RequirementsNotMetTextKey) : m_Settings.RequirementsText;

			// Image load
			m_ImageSpace.LoadImage(m_Settings.SpaceImageUrl);

			// Scroller Setup
			m_ScrollerRequirements.CellHandling = RequirementsCellHandling;

			// CellHandling is set above before this reload, so every cell the scroller builds is
			// filled by RequirementsCellHandling.
			PopulateRequirements();
		}

		public void OnCloseButtonClickedEvent()
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
			Services.UIManager.Pop(this);
		}

		public void OnEnterButtonClickedEvent()
		{
			// The choice is recorded on the shared params object on both paths: a plain pop, and
			// travel.
			m_Settings.EnterSelected = true;

			Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);

			// An area id of -1 means there is no scene to go to, so enter only closes the panel.
			if (m_Settings.NextSceneAreaId == -1)
			{
				Services.UIManager.Pop(this);
				return;
			}

			GoToPartyScene();
		}

		private void GoToPartyScene()
		{
			// Joins the area as a public space with no owner, tagged with the gated-space travel
			// context for metrics.
			State_BeginTraveling.PushNew(new State_BeginTraveling.SceneJoinData
			{
				AreaId					= m_Settings.NextSceneAreaId,
				OwnerId					= null,
				SpaceType				= AreaData.Types.eSpaceType.Public,
				IgnoreInSceneCheck		= true,
				TravelIntentContext		= GARRAREX.Metrics.TravelIntentUtils.Context.gated_space
			});
		}

		protected override void Awake()
		{
			// Always do base function first.
			base.Awake();

			// All eleven serialized object references (not the colours) are passed, along with a
			// message naming this object and its type.
			Brivator.Generic.VerifyObjects(ZString.Format("Not all objects are present within {0} ({1})!", name, typeof(Panel_GatedSpaceRequirements)),
				m_TextTitle,m_TextDescription, m_ImageSpace, m_TextRequirements, m_TextSelectRequirement, m_ScrollerRequirements,
				m_ButtonEnterSpace, m_TextRequirementsCount, m_ButtonEnterBackground, m_InfoIcon, m_ButtonEnterText);
		}

		protected override void OnBeforeDestroy()
		{
			base.OnBeforeDestroy();
			// Reset also closes any picker states still on the stack while the panel is being
			// destroyed.
			Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
			Reset();

		}

		private void Reset()
		{
			// Clearing the item before CloseItemPicker makes it skip revalidation, which would
			// read m_Settings.SceneEntryRules before SetupPanel has assigned m_Settings.
			_cachedItem = null;
			CloseItemPicker();
			SetEnterButtonEnabled(false);
		}

		private void PopulateRequirements()
		{
			// Reload the scroller.
			m_ScrollerRequirements.Reload(m_Settings.SceneEntryRules != null ? m_Settings.SceneEntryRules.Count : 0);

			// Check the requirements state, and success.
			if (CheckRequirementsAreMet())
			{
				// Auto-join returns before the button is enabled, because the panel is leaving for
				// the next scene.
				if (m_AutomaticallyJoinPartyOnRequirementsMet && m_Settings.NextSceneAreaId != -1)
				{
					GoToPartyScene();
					return;
				}

				m_TextRequirements.gameObject.SetActive(false);
				m_InfoIcon.gameObject.SetActive(false);
				m_TextSelectRequirement.text = string.IsNullOrEmpty(m_Settings.RequirementsMetText) ? Brivator.Localisation.GetText(m_PartyRequirementTextKey) : m_Settings.RequirementsMetText;

				SetEnterButtonEnabled(true);
			}
			else
			{
				m_InfoIcon.gameObject.SetActive(true);
				m_TextRequirements.gameObject.SetActive(true);
				m_TextSelectRequirement.text = string.IsNullOrEmpty(m_Settings.SelectRequirementsText) ? Brivator.Localisation.GetText(m_SelectRequirementTextKey) : m_Settings.SelectRequirementsText;
			}
		}

		private void SetEnterButtonEnabled(bool enabled)
		{
			// Only the button component is toggled, so the button stays visible, and its
			// background and label colours are swapped to show the state.
			m_ButtonEnterSpace.enabled      = enabled;
			m_ButtonEnterBackground.color   = enabled ? m_ButtonEnterEnabledColour : m_ButtonEnterDisabledColour;
			m_ButtonEnterText.color         = enabled ? m_ButtonEnterTextEnabledColour : m_ButtonEnterTextDisabledColour;
		}
		
		private bool CheckRequirementsAreMet()
		{
			m_TextRequirementsCount.text = string.Empty;
			// A null or empty rule list counts as met and leaves the counter text blank.
			if (m_Settings == null || m_Settings.SceneEntryRules == null || m_Settings.SceneEntryRules.Count == 0)
			{
				return true;
			}

			int reqCellCount = 0;
			int reqCompleteCellCount = 0;
			for (int i = 0; i < m_Settings.SceneEntryRules.Count; i++)
			{
				// Get the Requirements
				TravelSceneRequirements requirements = m_Settings.SceneEntryRules[i];

				// Null entries count as neither required nor complete. For example, [done, null,
				// pending] shows "1/2" and returns false; [done, null] shows "1/1" and returns
				// true; an all-null list shows "0/0" and returns true.
				if (requirements != null)
				{
					reqCellCount += 1;
				}

				if (requirements != null && requirements.Completed)
				{
					reqCompleteCellCount += 1;
				}
			}

			// Set text
			m_TextRequirementsCount.text = ZString.Format("{0}/{1}", reqCompleteCellCount, reqCellCount);

			return reqCompleteCellCount == reqCellCount;
		}
		
		private void RequirementsCellHandling(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell, int index)
		{
			// The cast assumes the scroller's cell prefab is a TravelRequirementCell.
			TravelRequirementCell requirementCell = (TravelRequirementCell)cell;

			// Cell indices past the end of the rule list are hidden instead of filled.
			if (m_Settings == null || m_Settings.SceneEntryRules == null || index >= m_Settings.SceneEntryRules.Count)
			{
				requirementCell.gameObject.SetActive(false);
				return;
			}

			requirementCell.gameObject.SetActive(true);
			requirementCell.Initialise(m_Settings.SceneEntryRules[index], HandleOnRequirementCellClicked, m_Settings.RuleTickColours);
		}
		
		private void HandleOnRequirementCellClicked(TravelSceneRequirements requirements)
		{
			// The picker setup yields on async shop lookups, so it runs as a coroutine task.
			new UnityCoroutineTask<TravelSceneRequirements>(OpenItemPicker, requirements).Begin();
		}

		private bool IsItemClothing(IItemPickerItem item)
		{
			return item.TypeAsString == ShopItem.eType.Avakin.ToString();
		}

		private IEnumerator OpenItemPicker(UnityCoroutineTask<TravelSceneRequirements>.Context context)
		{
			TravelSceneRequirements requirements = context.Arg;
			// Requirements with no picker items finish the task at once and open nothing.
			if (requirements == null || !requirements.HasItemPickerItems())
			{
				context.Complete();
				yield break;
			}

			Services.UIManager.ChangeLocation(ePanelLocation.Menu);
			// These are only per scene picker states so we do only need to do these once.
			Services.UIManager.TopBarManager.ToggleVisiblity("GatedSpaceItemPicker", false);

			// Create new avatar for picker
			m_AvatarConfig			= FrontendController.FrontEndAvatar.Avakin.m_AvakinConfig;
			// m_AvatarConfig is the live front-end config that the picker edits; the clone keeps
			// the state from before the picker for reverting.
			m_InitialCachedConfig   = m_AvatarConfig.Clone();

			// Setup avatar
			var avatarController = FrontendController.FrontEndAvatar.Avakin;
			avatarController.AvakinChange(m_AvatarConfig, "Change");

			// Setup initial Picker Data
			var initialData = new ItemPickerData(ShopItem.eType.Avakin.ToString());
			// Any gender string that contains "female" picks the female catalogue; everything else
			// picks male.
			initialData.ChangeGender(m_AvatarConfig.Gender.Contains("female") ? ShopItem.eGender.female : ShopItem.eGender.male);
            _cachedItem = null;
            m_CachedSelectedConfig = null;

			bool nonWearableItems = false;
			// Items are fetched one after another, with the coroutine waiting on each future.
			// Missing items are skipped, and any non-Avakin item switches the picker to
			// FilteredNoSwitchRequirements.
			for (int i = 0; i < requirements.ItemPickerItems.Count; i++)
			{
				var id = requirements.ItemPickerItems[i];
				var itemFuture = Services.Shop.GetItemAsync(id);
				yield return itemFuture;
				var shopItem = itemFuture.Get();
				if (shopItem != null)
				{
					initialData.AddOverrideItem(shopItem);

					if (shopItem.TypeAsString != ShopItem.eType.Avakin.ToString())
					{
						nonWearableItems = true;
					}
				}
			}

			// Setup the data
			initialData.OverrideTitle = requirements.Text;
			initialData.NextButtonText = Localisation.GetText(m_NextButtonContinueLocaKey);
			initialData.TitleState = State_ItemPicker.TitleState.None;
			initialData.ExitHasItemChecks = true;
			initialData.NextActionHasItemChecks = true;
			initialData.Snap = ItemPickerData.SnapType.SelectFirst;
			initialData.IsOneShot = true;
			initialData.NextControlledExternally = true;
			initialData.PriceDisplayType = ItemPickerData.PriceDisplay.Shop;
			// The complement of Confirm, ANDed with the complement of Back, sets every flag except
			// those two, so only Confirm and Back stay visible.
			initialData.ButtonsToHide = ~ItemPickerData.ButtonTypes.Confirm & ~ItemPickerData.ButtonTypes.Back;
			// Seeded with whether this requirement is already complete; OnItemPressed then reports
			// whether an item is selected.
			ItemPickerExternalHandler.LastEnterState = requirements.Completed;

			// Show the item picker.
			var data = new ItemPickerSetupData
			{
				InitialData         = initialData,
				ItemPickerState		= nonWearableItems ? ItemPickerState.FilteredNoSwitchRequirements : ItemPickerState.FilteredNoSwitch,
				Sort                = SortState.OwnedToTop,
				OnBackPressed       = (a, b) => { m_EditableAvakin.ChangeAvakin(m_InitialCachedConfig, false); CloseItemPicker(); },
				OnItemPressed       = (itemPickerItem, ids) => { _cachedItem = itemPickerItem; ItemPickerExternalHandler.EnterChanged(itemPickerItem != null); },
				OnNextPressed       = OnItemPickerNextButtonClicked,
				Camera              = Services.CameraManager.GetCamera(CameraSystem2.eCameraType.Frontend),
				AvakinController    = avatarController,
				ConfigHolder        = m_AvatarConfig,
				OnPopulateEditableAvakin = (avakin) =>
				{
					m_EditableAvakin = avakin;
					m_EditableAvakin.SetOriginalHolder(Services.User.CurrentConfig);
				}
			};

			Services.PurchaseManager.SetMetricData(PurchaseManager.eScope.GatedSpaces, ShopUtils.GetScenePath());
			Services.GameStateManager.Push<State_ItemPicker>(data);

			// The task completes right after the push; from then on the picker is driven only by
			// the callbacks above.
			context.Complete();
		}

		private void PromptEquipClothingIfChanged()
		{
			// The save prompt appears only for Avakin-type items whose selected config differs
			// from m_AvatarConfig with the same gender. In every other case the picker closes
			// without saving.
			if (IsItemClothing(_cachedItem) && !m_CachedSelectedConfig.Equals(m_AvatarConfig) && m_CachedSelectedConfig.Gender == m_AvatarConfig.Gender)
			{
				PopupController.ShowMessage(PopupDataFactory.eButtonType.NoYes, Localisation.GetText(m_WarningLocaKey),
					Localisation.GetText(m_SaveChangesQuestionLocaKey),
					() => OnSaveAvakinConfigConfirm(true),
					() => OnSaveAvakinConfigConfirm(false));
			}
			else
			{
				CloseItemPicker();
			}
		}

		private void OnItemPickerNextButtonClicked(AvakinConfig config, Action<bool> callback)
		{
			// Pressing next with nothing picked just closes the picker.
			if (_cachedItem == null)
			{
				CloseItemPicker();
				return;
			}

			m_CachedSelectedConfig = config;

			var isOwned = Services.User.IsItemOwned(_cachedItem, false);

			if (!isOwned)
			{
				// An unowned ShopItem opens the purchase confirmation and stops here. Owned items,
				// and unowned items that are not ShopItems, go straight to the save prompt.
				if (_cachedItem is ShopItem item)
				{
					m_PurchasePanel = Services.UIManager.Push<Panel_ItemPickerPurchase>();
					m_PurchasePanel.OnLeaveConfirmPressed = HandleOnPurchaseCancelled;
					m_PurchasePanel.OnBuyConfirmPressed = HandleOnPurchaseConfirmed;
					m_PurchasePanel.Initialise(item, Panel_ItemPickerPurchase.State.Confirm, Panel_ItemPickerPurchase.Pos.Center, Localisation.GetText(m_ConfirmPurchaseLocaKey));
					return;
				}
			}

			PromptEquipClothingIfChanged();
		}

		private void HandleOnPurchaseConfirmed(bool state)
		{
			// The confirmation panel is popped whatever was chosen. A purchase is attempted only
			// for true, and its result arrives in OnItemPurchased.
			Services.UIManager.Pop(m_PurchasePanel);
			m_PurchasePanel = null;
			if (state)
			{
				if (_cachedItem is ShopItem shopItem)
				{
					Services.PurchaseManager.AttemptPurchase(new List<ShopItem>() { shopItem }, null, OnItemPurchased, false, PurchaseManager.eScope.GatedSpaces, ShopUtils.GetScenePath());
				}
			}
		}
		
		private void HandleOnPurchaseCancelled(bool state)
		{
			Services.UIManager.Pop(m_PurchasePanel);
			m_PurchasePanel = null;
		}
		
		private void OnItemPurchased(PurchaseManager.ePurchaseState state, List<ShopItem> lShopItem)
		{
			// Only a successful purchase moves on to the save prompt; any other state leaves the
			// picker open.
			if (state == PurchaseManager.ePurchaseState.Success)
			{
				PromptEquipClothingIfChanged();
			}
		}

		private void OnSaveAvakinConfigConfirm(bool confirmed, Action<bool> callback = null)
		{
			if (confirmed)
			{
				SaveAvakin(callback).Forget();
			}
			else
			{
				// Put the camera back to where it was, and the avakin settings:

				m_EditableAvakin.ChangeAvakin(m_InitialCachedConfig, false);
				CloseItemPicker();
			}
		}

		private async UniTask SaveAvakin(Action<bool> callback)
		{
			// The spinner is popped after the await whatever the result, and a failed save is only
			// logged before the flow carries on as on success.
			Services.UIManager.PushSpinner("Saving", "PleaseWait");

			var result = await m_EditableAvakin.SaveAvakinAsync();
			if (result != EditableAvakin.SaveResults.Success)
			{
				LogService.LogError("Problem trying to save modified avakin.");
			}
			Services.UIManager.PopSpinner("Saving");

			// we must construct a new config here, because CurrentConfig and EditableAvakin.ModifiableConfig are the same instance.
			// we need a separate instance in the backup slot to compare when the next item is selected.
			m_AvatarConfig = m_EditableAvakin.ModifiableConfig.Clone();

			// Put the curated avakin back to where it was before.
			m_EditableAvakin.Reset();
			callback.AttemptInvoke(true);

			CloseItemPicker();
		}

		private void CloseItemPicker()
		{
			// The mystery box and earn coins states are popped before the picker itself, and only
			// when a picker state is present.
			if (Services.GameStateManager.HasState<State_ItemPicker>())
			{
				Services.GameStateManager.PopExact<State_MysteryBox>();
				Services.GameStateManager.PopExact<State_EarnCoins>();
				Services.GameStateManager.PopExact<State_ItemPicker>();
			}

			Services.UIManager.TopBarManager.ToggleVisiblity("GatedSpaceItemPicker", true);
			if (_cachedItem != null)
			{
				// The rules are revalidated only when an item was chosen, so the count, hint text
				// and enter button reflect a purchase or equip.
				for (int i = 0; i < m_Settings.SceneEntryRules.Count; i++)
				{
					m_Settings.SceneEntryRules[i]?.Validate();
				}
				PopulateRequirements();

			}
		}
	}
}
