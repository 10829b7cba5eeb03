/*
 * Runs the item picker as a game state that owns a nested state machine of picker sub-states. The
 * static setup must be attached through AttachData before OnEnter, which dereferences it. OnEnter
 * then starts the asynchronous Setup. Setup builds an ItemPickerDataHolder, enters the picker
 * camera, shows the panel and, for most styles, re-equips worn items. It then registers events and
 * a repeating two-second timer. Panel buttons pass through AttemptToLeave or OnChangeArea, which
 * offer a purchase for an unowned current item before continuing, and HandleFilterComplete chooses
 * which sub-state to push after filtering. OnExit releases the camera, events, panel, timer and
 * hub lock, and clears the static setup.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using CameraSystem2;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Inventory;
using Inventory.Interfaces;
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using States.ItemPicker;
using Ugc.Core;
using UnityEngine;
using static GARRAREX.Services;
using Main = GARRAREX.Main;

public class State_ItemPicker : GameStateWithStateMachine
{
	/// <summary>
	/// Title-bar modes carried by picker data. Normal and Backout share values with None and Back,
	/// so they compare equal to them.
	/// </summary>
	public enum TitleState
	{
		None,
		Info,
		Back,
		BackAndInfo,
		Exit,
		ExitAndInfo,
		// The names the marketplace also uses.
		Normal = None,
		Backout = Back
	}

	private const string IdKey = "State_ItemPicker";

	private const float CameraResetDelay = 2f;

	private ItemPickerDataHolder m_DataHolder;

	/// <summary>
	/// Static, so RequiresDressingRoom and other static readers see the same setup. AttachData sets
	/// it and OnExit clears it.
	/// </summary>
	private static ItemPickerSetupData m_Setup;

	/// <summary>
	/// Pending deep-link data, used once by OnResetSuccess and nulled there on every deep-link
	/// path.
	/// </summary>
	private ItemPickerData m_DeepLinkInfo;

	/// <summary>
	/// Replaced every two seconds by OnScreenRecheck; OnExit stops and removes whichever timer is
	/// current.
	/// </summary>
	private Timer m_Timer;

	private Panel_ItemPicker m_Panel;

	/// <summary>
	/// Static item being shown, shared beyond this instance. Cleared on enter, then read by the
	/// leave checks, the purchase flow and the item-removal callbacks.
	/// </summary>
	public static IItemPickerItem CurrentItem;

	/// <summary>
	/// Continuation held while a purchase panel or UGC prompt interrupts an action. It runs after a
	/// successful purchase, a declined purchase or an item removal. It is cleared after it runs or
	/// when the UGC prompt is cancelled.
	/// </summary>
	private Action m_OnAttemptLeaveContinue;

	private Panel_ItemPickerPurchase m_PurchasePanel;

	public static Action<PurchaseManager.ePurchaseState, IEnumerable<IItemPickerItem>> OnPurchaseComplete;

	/// <summary>
	/// Called with the current item, its type and WaitForItemRemoval, without a null check, so it
	/// must be assigned before the leave or UGC-confirm paths run.
	/// </summary>
	public static Action<IItemPickerItem, BaseItemPickerData.PickerType, Action> OnItemRemove;

	/// <summary>
	/// Pointed at SpawnPurchasePanel in OnEnter so code outside this state can open the purchase
	/// panel.
	/// </summary>
	public static Action<Panel_ItemPickerPurchase.State, Action> CreatePurchasePanel;

	/// <summary>
	/// Picker type the item camera was last set for. OnItemSelected compares against it to skip
	/// camera work when the type is unchanged, and OnExit resets it to None.
	/// </summary>
	private BaseItemPickerData.PickerType m_CameraPickerType;

	/// <summary>
	/// Passed by ref into EnterItemPickerCamera, which can replace this default. Every later camera
	/// call uses the resulting value.
	/// </summary>
	private CameraSystem2.eCameraType m_CameraType = CameraSystem2.eCameraType.Frontend;

	/// <summary>
	/// False when no setup is attached.
	/// </summary>
	public static bool RequiresDressingRoom => State_ItemPicker.m_Setup?.RequiresDressingRoom ?? false;

	public override void AttachData(object obj)
	{
		// Null input is ignored, and objects of any other type are dropped without effect.
		if (obj == null)
		{
			return;
		}
		if (obj is ItemPickerSetupData itemPickerSetupData)
		{
			State_ItemPicker.m_Setup = itemPickerSetupData;
		}
		else if (obj is ItemPickerData deepLinkInfo)
		{
			m_DeepLinkInfo = deepLinkInfo;
		}
	}

	public State_ItemPicker()
	{
		base.Id = "State_ItemPicker";
	}

	protected override void OnEnter()
	{
		// Hooked first so outside code can open purchase panels through this instance.
		State_ItemPicker.CreatePurchasePanel = SpawnPurchasePanel;
		ToggleHubLock(state: true);
		base.OnEnter();
		State_ItemPicker.CurrentItem = null;
		// Fire-and-forget. Setup runs synchronously only up to its first await, so the lines below
		// can run before the panel, equip list and timer exist.
		Setup().Forget();
		// Requires m_Setup to be attached; a null setup throws here.
		ActionExtension.AttemptInvoke(State_ItemPicker.m_Setup.OnCameraReady);
		if (State_ItemPicker.m_Setup.SnapCamera)
		{
			Services.CameraManager.GetActiveExclusiveCamera().Snap();
		}
	}

	protected override void OnExit()
	{
		// With a setup, HandleCameraExit decides whether the camera is released; without one it is
		// always released.
		if (State_ItemPicker.m_Setup != null)
		{
			if (State_ItemPicker.m_Setup.HandleCameraExit)
			{
				Services.CameraManager.ExitItemPickerCamera(m_CameraType);
			}
			if (!State_ItemPicker.m_Setup.RequiresDressingRoom)
			{
				// Wiggle live state is re-enabled only for setups that did not need the dressing
				// room.
				PlayerLocationHandler.WiggleLiveState = true;
			}
			// Runs before the static setup is cleared, because InitBackButtonOverride reads
			// m_Setup.
			InitBackButtonOverride(addListener: false);
			State_ItemPicker.m_Setup = null;
		}
		else
		{
			Services.CameraManager.ExitItemPickerCamera(m_CameraType);
		}
		m_CameraPickerType = BaseItemPickerData.PickerType.None;
		// Unregistered while m_Panel is still set, since both methods use the panel reference to
		// remove its handlers.
		AdjustableEvents(register: false);
		OneShotEvents(register: false);
		if (m_Panel != null)
		{
			UIManager.Pop(m_Panel, immediate: true);
		}
		if (m_Timer != null)
		{
			// Stops the self-rescheduling chain started in FinaliseSetup.
			m_Timer.Stop();
			m_Timer.Remove();
		}
		if (UIManager.TopBarManager != null)
		{
			UIManager.TopBarManager.ToggleVisiblity("IP", visible: true);
		}
		base.OnExit();
		// Removes filter handlers that may still be waiting on a pending filter pass.
		BaseItemPickerDataHolder.OnItemDataBeginFiltering -= HandleBeginFilter;
		BaseItemPickerDataHolder.OnItemDataFiltered -= HandleFilterComplete;
		ToggleHubLock(state: false);
		ItemPickerExternalHandler.Clear();
		ItemPickerExternalHandler.LastEnterState = false;
	}

	protected override void OnSuspend()
	{
		// While another state is on top, both panels are hidden and the screen and back-button
		// events are dropped. OneShotEvents stay registered until exit.
		ToggleHubLock(state: false);
		m_Panel.Hide(immediately: false, hideCats: false);
		AdjustableEvents(register: false);
		if (m_PurchasePanel != null)
		{
			m_PurchasePanel.Hide(immediately: false, hideCats: false);
		}
		base.OnSuspend();
	}

	protected override void OnResume()
	{
		// Mirrors OnSuspend. The camera focus and offset are reapplied before the item-viewer
		// camera resumes for the last selected picker type.
		ToggleHubLock(state: true);
		m_Panel.Show(immediately: false);
		AdjustableEvents(register: true);
		ResetCamera();
		if (m_PurchasePanel != null)
		{
			m_PurchasePanel.Show(immediately: false);
		}
		base.OnResume();
		Services.CameraManager.ResumeItemPickerCamera(m_CameraType, m_CameraPickerType);
	}

	protected override void OnReset()
	{
		// Goes through the leave check, so an unowned item can prompt a purchase before the data
		// is rebuilt.
		OnChangeArea(OnResetSuccess);
	}

	private void OnResetSuccess()
	{
		// Null when ContainsMoreThanOne finds nothing to drop. Example: a pending deep link with
		// Id "A" and a returned entry with Id "A" takes the early return, and the deep link is
		// simply discarded.
		ItemPickerData itemPickerData = m_DataHolder.ContainsMoreThanOne();
		if (m_DeepLinkInfo != null)
		{
			if (itemPickerData != null && m_DeepLinkInfo.Id == itemPickerData.Id)
			{
				m_DeepLinkInfo = null;
				return;
			}
			if (itemPickerData != null)
			{
				// The returned entry is removed and dirtied before the deep link is added. The
				// filter handlers are subscribed before SetCurrentData, so filter events raised
				// from then on reach this state.
				m_DataHolder.RemoveData(itemPickerData);
				m_DataHolder.DirtyNextData(itemPickerData);
				m_DataHolder.UpdateItemData();
			}
			BaseItemPickerDataHolder.OnItemDataBeginFiltering += HandleBeginFilter;
			BaseItemPickerDataHolder.OnItemDataFiltered += HandleFilterComplete;
			m_DataHolder.AddData(m_DeepLinkInfo);
			m_DataHolder.SetCurrentData(m_DeepLinkInfo.Id);
			m_DeepLinkInfo = null;
		}
		else if (itemPickerData != null)
		{
			m_DataHolder.RemoveData(itemPickerData);
			m_DataHolder.DirtyNextData(itemPickerData);
			m_DataHolder.UpdateItemData();
			BaseItemPickerDataHolder.OnItemDataBeginFiltering += HandleBeginFilter;
			BaseItemPickerDataHolder.OnItemDataFiltered += HandleFilterComplete;
			m_DataHolder.SetCurrentData();
			m_DeepLinkInfo = null;
		}
	}

	private void ToggleHubLock(bool state)
	{
		// Does nothing when Main does not exist. This state is passed as the lock owner.
		if (Ref.Main.Exists)
		{
			if (state)
			{
				Services.Main.LockHUB(this, true);
			}
			else
			{
				Services.Main.UnLockHUB(this, false);
			}
		}
	}

	private async UniTask Setup()
	{
		// Popped at the end of FinaliseSetup.
		UIManager.PushSpinner("PickerSetup");
		// The avatar is populated only when the setup does not already provide one, and it must
		// exist before the holder takes it below.
		if (m_Setup.EditableAvakin == null)
		{
			await m_Setup.PopulateEditableAvakin();
		}
		m_DataHolder = new ItemPickerDataHolder(m_Setup.ItemPickerState, OnItemSelected);
		m_DataHolder.PanelOverride = m_Setup.PanelOverride;
		m_DataHolder.OnAttemptLeave = AttemptToLeave;
		m_DataHolder.SortStyle = m_Setup.Sort;
		m_DataHolder.AddItemLockCheck(m_Setup.OnItemLockCheck);
		m_DataHolder.AddItemOverlayCheck(m_Setup.OnItemOverlayCheck);
		m_DataHolder.AddCategoryLockCheck(m_Setup.OnCategoryLockCheck);
		m_DataHolder.AddCategoryOverlayCheck(m_Setup.OnCategoryOverlayCheck);
		m_DataHolder.AddCategoryPressed(m_Setup.OnCategoryPressed);
		m_DataHolder.OnExtraReturnAction = m_Setup.OnExtraReturnAction;
		m_DataHolder.SetEditableAvakin(m_Setup.EditableAvakin);
		m_DataHolder.SetCamera(m_Setup.Camera);
		// Gender text is applied to the initial data before that data is added to the holder.
		m_Setup.InitialData.UpdateExtraInfo(m_Setup.EditableAvakin.AvakinGenderString);
		Transform transform = m_DataHolder.EditableAvakin.Controller.transform;
		// Places the picker camera at the avatar controller's position and yaw; m_CameraType may
		// change here.
		Services.CameraManager.EnterItemPickerCamera(ref m_CameraType, transform.position, transform.rotation.eulerAngles.y);
		ItemPickerExternalHandler.DataHolder = m_DataHolder;
		// Subscribed before AddData so the first filter pass pushes the first sub-state.
		BaseItemPickerDataHolder.OnItemDataFiltered += HandleFilterComplete;
		m_DataHolder.AddData(m_Setup.InitialData);
		InitPanel();
		InitBackButtonOverride(addListener: true);
		// Worn items are equipped before FinaliseSetup refreshes the underwear toggle and purchase
		// state.
		await ProcessEquipItems();
		FinaliseSetup();
	}

	public async UniTask ProcessEquipItems()
	{
		// Shop and Single pickers keep an empty equip list.
		if (m_Setup.ItemPickerState == ItemPickerState.Shop || m_Setup.ItemPickerState == ItemPickerState.Single)
		{
			return;
		}
		m_DataHolder.ResetEquipList();
		List<ItemDetails> detailsList = m_DataHolder.EditableAvakin.ModifiableConfig.GetDetails();
		List<UniTask<IItemPickerItem>> taskSet = new List<UniTask<IItemPickerItem>>();
		foreach (ItemDetails details in detailsList)
		{
			if (details.HasItem)
			{
				// All lookups are started before any is awaited, so they run concurrently. WhenAll
				// keeps their order, and missing items appear as nulls.
				UniTask<IItemPickerItem> itemTask = ItemManager.GetItem(details.ItemId);
				taskSet.Add(itemTask);
			}
		}
		IItemPickerItem[] equippedArray = await UniTask.WhenAll(taskSet);
		foreach (IItemPickerItem equippedItem in equippedArray)
		{
			// An item is equipped when it loaded and either prices are always shown or the user
			// owns it. Example: with a display type other than Always, an unowned worn item loads
			// but is not equipped.
			if (equippedItem != null && (m_Setup.InitialData.PriceDisplayType == ItemPickerData.PriceDisplay.Always || Services.User.IsItemOwned(equippedItem, true)))
			{
				m_DataHolder.Equip(forceEquip: true, equippedItem);
			}
		}
		// Receives the full array, including nulls and unequipped items, plus whether prices are
		// always shown.
		Valmetix.HandSlots.SplitHands(m_DataHolder.GetCurrent().Equipped, m_DataHolder.EditableAvakin.ModifiableConfig, equippedArray, m_Setup.InitialData.PriceDisplayType == ItemPickerData.PriceDisplay.Always);
	}

	private void InitPanel()
	{
		// Built only once per entry. An override panel from the setup is used as given instead of
		// being pushed.
		if (m_Panel == null)
		{
			m_Panel = ((m_Setup.PanelOverride != null) ? m_Setup.PanelOverride : UIManager.Push<Panel_ItemPicker>(null, eShowType.HIDE));
			m_Panel.OnBackPressed = OnBackPressed;
			m_Panel.OnNextPressed = OnNextPressed;
			m_Panel.ItemPanel.OnBuyPressed = OnBuyPressed;
			m_Panel.ItemPanel.OnEquipPressed = OnEquipPressed;
			m_Panel.ItemPanel.OnToggleUnderwearPressed = OnToggleUnderwear;
			m_Panel.OnRecentItemsPressed = OnRecentItemsPressed;
			m_Panel.OnFilterPressed = OnFilterPressed;
			m_Panel.OnInfoPressed = m_Setup.OnInfoPressed;
			m_Panel.Show(immediately: true);
		}
	}

	private void FinaliseSetup()
	{
		FinalisePanel();
		// Removing before adding leaves exactly one subscription of each handler, even if they
		// were already registered.
		AdjustableEvents(register: false);
		AdjustableEvents(register: true);
		// Starting info text is shown only when the setup provides a non-empty string.
		if (!string.IsNullOrEmpty(m_Setup.StartingInfoText))
		{
			m_Panel.UpdateInfo(true, m_Setup.StartingInfoText, new List<bool>());
			m_Panel.InfoText.ToggleView(state: true);
		}
		// The info text is interactable only when the setup supplies an info callback.
		m_Panel.InfoText.ToggleInteractable(m_Setup.OnInfoPressed != null);
		ResetCamera();
		// Starts the two-second recheck chain handled by OnScreenRecheck.
		m_Timer = new Timer(2f, OnScreenRecheck);
		m_Timer.Start();
		UIManager.PopSpinner("PickerSetup");
		// Registered last, after the panel exists, because OneShotEvents does nothing without
		// m_Panel.
		OneShotEvents(register: true);
	}

	private void ResetCamera()
	{
		// Clears any look-at so the focus setting below controls the camera.
		Services.CameraManager.GetCamera(m_CameraType).DisableLookAtComponentIfAttached();
		// Applies the settings entry named "_INVALID" only when one exists; otherwise focus is
		// left unchanged.
		EAConstants.ItemPickerSettings.Find((CameraFocusSetting x) => x.Name.Equals("_INVALID"))?.SetCameraFocus(m_CameraType, CameraFocusSetting.eFocus.ItemPicker);
		AdjustCameraOffsetScreenChangedCallback();
	}

	private void FinalisePanel()
	{
		ItemPickerData current = m_DataHolder.GetCurrent();
		// Empty next text hides the button. Otherwise it is shown, unless the data is controlled
		// externally, in which case it follows the last state reported by
		// ItemPickerExternalHandler.
		if (string.IsNullOrEmpty(current.NextButtonText))
		{
			m_Panel.ToggleNext(state: false);
		}
		else
		{
			if (!current.NextControlledExternally)
			{
				m_Panel.ToggleNext(state: true);
			}
			else
			{
				m_Panel.ToggleNext(ItemPickerExternalHandler.LastEnterState);
			}
			m_Panel.SetNextText(current.NextButtonText);
		}
		m_Panel.SetNextIcon(current.NextButtonIcon);
		m_Panel.SetPlayerCardVisibility(m_Setup.ShowPlayerCard);
		m_Panel.ItemPanel.HideAll();
		m_Panel.ItemPanel.SetButtonMask(current.ButtonsToHide);
		// Equip stays enabled unless the Equipped flag is set in ButtonsToHide. Example: a mask
		// that contains Equipped gives a non-zero result, so equip is disabled.
		m_Panel.ItemPanel.ToggleEquip((current.ButtonsToHide & ItemPickerData.ButtonTypes.Equipped) == 0);
		// The purchase state is refreshed only after the underwear toggle update completes.
		m_Panel.ItemPanel.UpdateUnderwearToggle(m_DataHolder.EditableAvakin).ContinueWith(delegate
		{
			m_Panel.ItemPanel.UpdatePurchaseState();
		});
	}

	private void AdjustableEvents(bool register)
	{
		// The two branches must stay symmetric. Subscriptions that use the panel are touched only
		// while a panel exists, including the back-button delegate on its game object.
		if (register)
		{
			ItemPickerResizeHelper.OnScreenSizeChanged += AdjustCameraOffsetScreenChangedCallback;
			UIManager.OnScreenSizeChanged += OnScreenSizeChanged;
			if (m_Panel != null)
			{
				ItemPickerResizeHelper.OnScreenSizeChanged += m_Panel.OnScreenSizeChanged;
				Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed, true);
			}
		}
		else
		{
			ItemPickerResizeHelper.OnScreenSizeChanged -= AdjustCameraOffsetScreenChangedCallback;
			UIManager.OnScreenSizeChanged -= OnScreenSizeChanged;
			if (m_Panel != null)
			{
				ItemPickerResizeHelper.OnScreenSizeChanged -= m_Panel.OnScreenSizeChanged;
				Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);
			}
		}
	}

	private void OneShotEvents(bool register)
	{
		// These route ItemPickerExternalHandler events straight to the panel. They survive suspend
		// and are removed only in OnExit.
		if (!(m_Panel == null))
		{
			if (register)
			{
				ItemPickerExternalHandler.OnEnterChanged += m_Panel.ToggleNext;
				ItemPickerExternalHandler.OnUpdateEnterText += m_Panel.UpdateNextText;
				ItemPickerExternalHandler.OnToggleInfo += m_Panel.InfoText.ToggleView;
				ItemPickerExternalHandler.OnUpdateInfo += m_Panel.UpdateInfo;
			}
			else
			{
				ItemPickerExternalHandler.OnEnterChanged -= m_Panel.ToggleNext;
				ItemPickerExternalHandler.OnUpdateEnterText -= m_Panel.UpdateNextText;
				ItemPickerExternalHandler.OnToggleInfo -= m_Panel.InfoText.ToggleView;
				ItemPickerExternalHandler.OnUpdateInfo -= m_Panel.UpdateInfo;
			}
		}
	}

	private void OnScreenRecheck(Timer timer)
	{
		// Each tick reads the screen size, stops and removes the firing timer, then starts a fresh
		// two-second timer. The chain continues until OnExit stops m_Timer.
		_ = UIManager.ScreenSize;
		if (timer != null)
		{
			timer.Stop();
			timer.Remove();
		}
		m_Timer = new Timer(2f, OnScreenRecheck);
		m_Timer.Start();
	}

	private void OnScreenSizeChanged()
	{
		ItemPickerResizeHelper.ScreenSizeChanged();
	}

	private void AdjustCameraOffsetScreenChangedCallback()
	{
		// The offset comes from the resize helper. ForceRefreshOffset makes the camera apply the
		// new target value.
		float manualOffset = ItemPickerResizeHelper.ResizeHelperCalculateAvatarSizeOffset();
		ICameraBase camera = Services.CameraManager.GetCamera(m_CameraType);
		camera.TargetCameraSettings.Offset = manualOffset;
		camera.ForceRefreshOffset = true;
	}

	public static BaseItemPickerData.PickerType GetItemType(IItemPickerItem item)
	{
		// Null yields None, while an item matching no rule yields Unknown.
		if (item != null)
		{
			// Checked first, so any golem item with a golem object is Golem whatever its Type.
			if (item is IGolemItem golemItem && golemItem.GolemObject)
			{
				return BaseItemPickerData.PickerType.Golem;
			}
			// Within this type, equipment wins. Then subcategory "set" gives AnimationSet, the
			// three interaction subcategories give AnimationGroup, and anything else is Animation.
			if (item.Type == ShopItemIndex.AvakinType.Index())
			{
				if (item is IEquipmentItem { IsEquipment: not false })
				{
					return BaseItemPickerData.PickerType.Avakin;
				}
				if (item.SubcategoryAsString == "set")
				{
					return BaseItemPickerData.PickerType.AnimationSet;
				}
				if (item.SubcategoryAsString.Equals("interaction") || item.SubcategoryAsString.Equals("interdance") || item.SubcategoryAsString.Equals("interpose"))
				{
					return BaseItemPickerData.PickerType.AnimationGroup;
				}
				return BaseItemPickerData.PickerType.Animation;
			}
			if (item.Type == ShopItemIndex.FurnitureType.Index())
			{
				// Furniture in the Petkins category is a Petkin; all other furniture is Furniture.
				if (item.Category != ShopItemIndex.PetkinsCategory.Index())
				{
					return BaseItemPickerData.PickerType.Furniture;
				}
				return BaseItemPickerData.PickerType.Petkin;
			}
			if (item.Type == ShopItemIndex.AreaType.Index())
			{
				return BaseItemPickerData.PickerType.Area;
			}
			// Virtual items outside the badge and background categories that are not bundles fall
			// through to Unknown.
			if (item.Type == ShopItemIndex.VirtualType.Index())
			{
				if (item.Category == ShopItemIndex.BadgeCategory.Index())
				{
					return BaseItemPickerData.PickerType.Badge;
				}
				if (item.Category == ShopItemIndex.BackgroundCategory.Index())
				{
					return BaseItemPickerData.PickerType.Background;
				}
				if (item is ShopItem { IsBundle: not false })
				{
					return BaseItemPickerData.PickerType.Bundle;
				}
			}
			return BaseItemPickerData.PickerType.Unknown;
		}
		return BaseItemPickerData.PickerType.None;
	}

	private void InitBackButtonOverride(bool addListener)
	{
		// Does nothing without a setup or an override button. Adding attaches the panel's back
		// handler, and removing resets all listeners on that button.
		if (m_Setup != null && !(m_Setup.BackButtonOverride == null))
		{
			if (addListener)
			{
				m_Setup.BackButtonOverride.AddPersistentListener(m_Panel.OnBtnBack);
			}
			else
			{
				m_Setup.BackButtonOverride.ResetButtonListener();
			}
		}
	}

	private bool AttemptToLeave()
	{
		// Leaving is allowed when nothing is selected or prices are never shown.
		if (CurrentItem == null)
		{
			return true;
		}
		if (m_DataHolder.PriceDisplayType == ItemPickerData.PriceDisplay.Never)
		{
			return true;
		}
		// Avakin items pass when the holder reports them as equipped. The listed types pass only
		// when owned, and every other type, such as Area, Badge, Background, Bundle and Unknown,
		// never passes. Example: an unowned Furniture item returns false, and the caller opens the
		// purchase panel.
		return GetItemType(CurrentItem) switch
		{
			BaseItemPickerData.PickerType.Avakin => m_DataHolder.IsEquip(CurrentItem), 
			BaseItemPickerData.PickerType.Animation => Services.User.IsItemOwned(CurrentItem, true), 
			BaseItemPickerData.PickerType.Furniture => Services.User.IsItemOwned(CurrentItem, true), 
			BaseItemPickerData.PickerType.Petkin => Services.User.IsItemOwned(CurrentItem, true), 
			BaseItemPickerData.PickerType.AnimationSet => Services.User.IsItemOwned(CurrentItem, true), 
			BaseItemPickerData.PickerType.AnimationGroup => Services.User.IsItemOwned(CurrentItem, true), 
			BaseItemPickerData.PickerType.Golem => Services.User.IsItemOwned(CurrentItem, true), 
			_ => false, 
		};
	}

	private void SpawnPurchasePanel(Panel_ItemPickerPurchase.State state, Action onComplete)
	{
		// Only shop items get the purchase panel. UGC items get an exit confirmation because they
		// cannot be bought. Any other item is logged, and onComplete is dropped without being
		// stored or run.
		if (CurrentItem is ShopItem currentItem)
		{
			m_OnAttemptLeaveContinue = onComplete;
			m_PurchasePanel = UIManager.Push<Panel_ItemPickerPurchase>(null, eShowType.SHOW);
			m_PurchasePanel.OnBuyConfirmPressed = OnBuyConfirmPressed;
			m_PurchasePanel.OnLeaveConfirmPressed = OnLeaveConfirmPressed;
			m_PurchasePanel.Initialise(currentItem, state, Panel_ItemPickerPurchase.Pos.Center);
		}
		else if (CurrentItem is UgcItem)
		{
			m_OnAttemptLeaveContinue = onComplete;
			PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelOK, "UGC Item", "This item is not available for purchase. Do you still want to exit?", OnUgcConfirmOk, OnUgcConfirmCancel, false));
		}
		else
		{
			LogService.LogError(ZString.Concat("Item picker spawning purchase panel for non-shop item: ", CurrentItem.ID));
		}
	}

	private void OnBuyConfirmPressed(bool state)
	{
		// Analytics are skipped for NewAccount pickers.
		if (CurrentItem != null && m_DataHolder.Style != ItemPickerState.NewAccount)
		{
			new ItemPickerBuyConfirmPressed(m_DataHolder.Style.GetString(), state, Guid.NewGuid().ToString(), CurrentItem.ID).Send();
		}
		// The panel is popped before acting on the answer. Yes starts a purchase that
		// OnItemPurchased finishes, and no runs the saved continuation straight away.
		UIManager.Pop(m_PurchasePanel, immediate: true);
		m_PurchasePanel = null;
		if (state)
		{
			if (CurrentItem is ShopItem mItem)
			{
				Services.PurchaseManager.AttemptPurchase(new List<ShopItem> { mItem }, null, OnItemPurchased, false);
				return;
			}
			LogService.LogError(ZString.Concat("Item picker attempting purchase for non-shop item: ", CurrentItem?.ID));
		}
		else
		{
			ActionExtension.AttemptInvoke(m_OnAttemptLeaveContinue);
			m_OnAttemptLeaveContinue = null;
		}
	}

	private void OnLeaveConfirmPressed(bool state)
	{
		// Yes attempts the purchase. No removes the item through OnItemRemove, and
		// WaitForItemRemoval then resumes the interrupted action.
		if (state)
		{
			UIManager.Pop(m_PurchasePanel, immediate: true);
			m_PurchasePanel = null;
			if (!(CurrentItem is ShopItem mItem))
			{
				LogService.LogError(ZString.Concat("Item picker attempting purchase for non-shop item: ", CurrentItem?.ID));
			}
			else
			{
				Services.PurchaseManager.AttemptPurchase(new List<ShopItem> { mItem }, null, OnItemPurchased, false);
			}
			return;
		}
		UIManager.Pop(m_PurchasePanel, immediate: true);
		m_PurchasePanel = null;
		BaseItemPickerData.PickerType itemType = GetItemType(CurrentItem);
		OnItemRemove(CurrentItem, itemType, WaitForItemRemoval);
	}

	private void OnUgcConfirmOk()
	{
		// Confirming exit for a UGC item takes the same removal path as declining a purchase.
		BaseItemPickerData.PickerType itemType = GetItemType(CurrentItem);
		OnItemRemove(CurrentItem, itemType, WaitForItemRemoval);
	}

	private void OnUgcConfirmCancel()
	{
		// Dropping the continuation means the interrupted action never resumes.
		m_OnAttemptLeaveContinue = null;
	}

	private void WaitForItemRemoval()
	{
		// The type is read before reselection, and the item panel is updated with it after the
		// underwear toggle refresh. The saved continuation runs last and is then cleared.
		BaseItemPickerData.PickerType itemType = GetItemType(CurrentItem);
		m_DataHolder.OnItemSelected.AttemptInvoke(CurrentItem, ItemPickerExternalHandler.Selected);
		m_Panel.ItemPanel.UpdateUnderwearToggle(m_DataHolder.EditableAvakin).ContinueWith(delegate
		{
			m_Panel.ItemPanel.UpdateWithItem(itemType, CurrentItem);
			ActionExtension.AttemptInvoke(m_OnAttemptLeaveContinue);
			m_OnAttemptLeaveContinue = null;
		});
	}

	private void OnItemPurchased(PurchaseManager.ePurchaseState state, List<ShopItem> items)
	{
		// Only Success is handled. For any other state the continuation stays stored and nothing
		// resumes.
		if (state == PurchaseManager.ePurchaseState.Success)
		{
			m_Panel.ItemPanel.UpdatePurchaseState();
			UIManager.ShowFeedback(Localisation.GetText("Feedback_Purchased"), m_Panel.ItemPanel.ItemNameRect, new Vector2(0f, 160f), 0.25f, 0.25f, 1f);
			ActionExtension.AttemptInvoke(OnPurchaseComplete, state, items);
			ActionExtension.AttemptInvoke(m_OnAttemptLeaveContinue);
			m_OnAttemptLeaveContinue = null;
		}
	}

	private void OnNextPressed()
	{
		// Proceeds when the item check passes or the current data skips item checks on next.
		if (AttemptToLeave() || !m_DataHolder.GetCurrent().NextActionHasItemChecks)
		{
			ActionExtension.AttemptInvoke(m_Setup?.OnNextPressed, m_DataHolder.EditableAvakin.Controller.m_AvakinConfig, OnExitConfirm);
			return;
		}
		// Subscription shop items open the VIP state, and all others open Leaving. OnNextPressed
		// is passed as the continuation, so the check is re-evaluated after buying or removing the
		// item.
		if (CurrentItem is ShopItem { Subscription: not false })
		{
			SpawnPurchasePanel(Panel_ItemPickerPurchase.State.VIP, OnNextPressed);
		}
		else
		{
			SpawnPurchasePanel(Panel_ItemPickerPurchase.State.Leaving, OnNextPressed);
		}
		LogService.LogError("Leaving with unowned item");
	}

	private void OnBackPressed()
	{
		// When not on the last layer, back steps to the previous data through the leave check.
		if (!m_DataHolder.IsOnLastLayer())
		{
			OnChangeArea(OnReturnSuccess);
		}
		else if (m_DataHolder.GetCurrent().ExitHasItemChecks)
		{
			if (AttemptToLeave())
			{
				ActionExtension.AttemptInvoke(m_Setup?.OnBackPressed, m_DataHolder.EditableAvakin.ModifiableConfig, OnExitConfirm);
				return;
			}
			LogService.LogWarning("Leaving with unowned item");
			SpawnPurchasePanel(Panel_ItemPickerPurchase.State.Leaving, OnBackPressed);
		}
		else
		{
			ActionExtension.AttemptInvoke(m_Setup?.OnBackPressed, m_DataHolder.EditableAvakin.ModifiableConfig, OnExitConfirm);
		}
	}

	private void OnChangeArea(Action callback)
	{
		// On failure, this method is re-queued as the continuation, so the check repeats after
		// each purchase or removal until it passes or the user cancels.
		if (AttemptToLeave())
		{
			ActionExtension.AttemptInvoke(callback);
			return;
		}
		SpawnPurchasePanel(Panel_ItemPickerPurchase.State.Leaving, delegate
		{
			OnChangeArea(callback);
		});
		LogService.LogWarning("Leaving with unowned item");
	}

	private void OnReturnSuccess()
	{
		m_DataHolder.OnExtraReturnAction.AttemptInvoke();
		// Subscribed before popping so filter events from PopLastCheckingData reach this state.
		// When it returns false, they are removed and the sub-state is refreshed directly.
		BaseItemPickerDataHolder.OnItemDataBeginFiltering += HandleBeginFilter;
		BaseItemPickerDataHolder.OnItemDataFiltered += HandleFilterComplete;
		if (!m_DataHolder.PopLastCheckingData())
		{
			BaseItemPickerDataHolder.OnItemDataBeginFiltering -= HandleBeginFilter;
			BaseItemPickerDataHolder.OnItemDataFiltered -= HandleFilterComplete;
			HandleFilterComplete();
		}
	}

	private void HandleBeginFilter()
	{
		UIManager.PushSpinner("Filter");
		// Unsubscribes itself, so each subscription pushes the spinner at most once.
		BaseItemPickerDataHolder.OnItemDataBeginFiltering -= HandleBeginFilter;
	}

	private void HandleFilterComplete()
	{
		ItemPickerData current = m_DataHolder.GetCurrent();
		ItemPickerCategory last = current.GetLast();
		bool hadFilterState = false;
		// A filter sub-state on top is popped first, and the flag records that it was popped.
		if (m_StateMachine.GetCurrentState() is State_ItemPickerFilter)
		{
			hadFilterState = true;
			m_StateMachine.Pop();
		}
		// The items view is used when there are override items, no last category, no visible
		// children under it, or any brands. The style then picks the Avakin or Items sub-state,
		// and styles not listed push nothing.
		if (current.HasOverrideItems || last == null || !last.HasVisibleChildren(current) || m_DataHolder.GetBrands().Count > 0)
		{
			switch (m_DataHolder.Style)
			{
			case ItemPickerState.Edit:
			case ItemPickerState.Inspect:
			case ItemPickerState.NewAccount:
			case ItemPickerState.Fashion:
				m_StateMachine.Push<State_ItemPickerAvakin>(m_DataHolder);
				break;
			case ItemPickerState.Shop:
			case ItemPickerState.Single:
				m_StateMachine.Push<State_ItemPickerItems>(m_DataHolder);
				break;
			}
		}
		else
		{
			// Pops an item sub-state before pushing categories, but not when a filter state was
			// just popped.
			if (!hadFilterState && m_StateMachine.GetCurrentState() is State_ItemPickerItemBase)
			{
				m_StateMachine.Pop();
			}
			m_StateMachine.Push<State_ItemPickerCategories>(m_DataHolder);
		}
		UIManager.PopSpinner("Filter");
		BaseItemPickerDataHolder.OnItemDataFiltered -= HandleFilterComplete;
	}

	private void OnExitConfirm(bool state)
	{
		if (state)
		{
			// A confirmed exit pops this state from its owning manager immediately.
			m_OwningManager.Pop(true, immediately: true);
		}
	}

	private void OnItemSelected(IItemPickerItem item, List<string> items)
	{
		// Selection is ignored once the setup has been cleared.
		if (m_Setup == null)
		{
			return;
		}
		m_Setup.OnItemPressed.AttemptInvoke(item, items);
		if (item != null)
		{
			BaseItemPickerData.PickerType itemType = GetItemType(item);
			// The camera is retargeted only when the picker type changes. Example: going from
			// Avakin to Furniture sets the viewer camera and offset, while a second Furniture item
			// skips both.
			if (m_CameraPickerType != itemType)
			{
				m_CameraPickerType = itemType;
				CameraSystem2.CameraManager cameraManager = Services.CameraManager;
				cameraManager.SetItemViewerCamera(m_CameraType, itemType);
				float offset = ItemPickerResizeHelper.ResizeHelperCalculateCameraOffset();
				cameraManager.SetItemViewerCameraOffset(m_CameraType, itemType, offset);
			}
		}
	}

	private void OnBuyPressed()
	{
		if (CurrentItem != null && m_DataHolder.Style != ItemPickerState.NewAccount)
		{
			// Analytics are skipped for NewAccount pickers. The Confirm panel opens with no
			// continuation.
			new ItemPickerBuyPressed(m_DataHolder.Style.GetString(), Guid.NewGuid().ToString(), CurrentItem.ID).Send();
		}
		SpawnPurchasePanel(Panel_ItemPickerPurchase.State.Confirm, null);
	}

	private void OnEquipPressed()
	{
		// One click id is shared by the events for every equipped item from this press.
		string clickId = Guid.NewGuid().ToString();
		GetEquippedItems().ContinueWith(delegate(List<IItemPickerItem> items)
		{
			if (m_DataHolder.Style != ItemPickerState.NewAccount)
			{
				foreach (IItemPickerItem item in items)
				{
					new ItemPickerEquipped(m_DataHolder.Style.GetString(), clickId, item.ID).Send();
				}
			}
			OnChangeArea(OnEquipSuccess);
		});
	}

	private void OnEquipSuccess()
	{
		// When the removable entry is already the Equipped view, nothing changes.
		ItemPickerData itemPickerData = m_DataHolder.ContainsMoreThanOne();
		if (itemPickerData != null)
		{
			if (itemPickerData.Id == "Equipped")
			{
				return;
			}
			m_DataHolder.RemoveData(itemPickerData);
			m_DataHolder.DirtyNextData(itemPickerData);
		}
		// A one-shot clone titled for equipped items. Its override items load asynchronously, and
		// only then is it added, made current and shown through HandleFilterComplete.
		ItemPickerData data = m_DataHolder.GetCurrent().Clone("Equipped");
		data.IsOneShot = true;
		data.OverrideTitle = Localisation.GetText("ItemPicker_EquippedItems");
		GetEquippedItems().ContinueWith(delegate(List<IItemPickerItem> items)
		{
			data.AddOverrideItems(items);
			data.Snap = ItemPickerData.SnapType.None;
			data.TitleState = TitleState.Exit;
			m_DataHolder.AddData(data);
			m_DataHolder.SetCurrentData(data.Id);
			HandleFilterComplete();
		});
	}

	private async UniTask<List<IItemPickerItem>> GetEquippedItems()
	{
		// Items are loaded one at a time in detail order. Missing items and default items are
		// skipped.
		List<IItemPickerItem> items = new List<IItemPickerItem>();
		List<ItemDetails> itemDetails = m_DataHolder.EditableAvakin.ModifiableConfig.GetDetails();
		foreach (ItemDetails details in itemDetails)
		{
			if (details.HasItem)
			{
				IItemPickerItem item = await ItemManager.GetItem(details.ItemId);
				if (item != null && !item.IsDefaultItem)
				{
					items.Add(item);
				}
			}
		}
		return items;
	}

	private void OnToggleUnderwear()
	{
		m_DataHolder.EditableAvakin.ToggleUnderwear();
		// The setup's refresh callback runs only after the toggle display is updated.
		m_Panel.ItemPanel.UpdateUnderwearToggle(m_DataHolder.EditableAvakin).ContinueWith(delegate
		{
			ActionExtension.AttemptInvoke(m_Setup.OnRequireContinueRefresh);
		});
	}

	private void OnRecentItemsPressed()
	{
		OnChangeArea(OnRecentSuccess);
	}

	private void OnRecentSuccess()
	{
		// Unlike the equipped view, an existing recent view is replaced instead of kept.
		ItemPickerData itemPickerData = m_DataHolder.ContainsMoreThanOne();
		if (itemPickerData != null)
		{
			m_DataHolder.RemoveData(itemPickerData);
			m_DataHolder.DirtyNextData(itemPickerData);
		}
		// A one-shot clone filled with the holder's recent items, made current and shown
		// synchronously.
		ItemPickerData itemPickerData2 = m_DataHolder.GetCurrent().Clone("Recent");
		itemPickerData2.IsOneShot = true;
		itemPickerData2.OverrideTitle = Localisation.GetText("ItemPicker_RecentItems");
		itemPickerData2.AddOverrideItems(m_DataHolder.GetRecent());
		itemPickerData2.Snap = ItemPickerData.SnapType.None;
		itemPickerData2.TitleState = TitleState.Exit;
		m_DataHolder.AddData(itemPickerData2);
		m_DataHolder.SetCurrentData(itemPickerData2.Id);
		HandleFilterComplete();
	}

	private void OnFilterPressed()
	{
		if (m_DataHolder.Style != ItemPickerState.NewAccount)
		{
			// Analytics are skipped for NewAccount pickers and include the current filter hash.
			new ItemPickerFilterPressed(m_DataHolder.Style.GetString(), m_DataHolder.GetCurrent().FilterHash).Send();
		}
		OnChangeArea(OnFilterSuccess);
	}

	private void OnFilterSuccess()
	{
		ItemPickerData itemPickerData = m_DataHolder.ContainsMoreThanOne();
		if (itemPickerData != null)
		{
			m_DataHolder.RemoveData(itemPickerData);
			m_DataHolder.DirtyNextData(itemPickerData);
		}
		// A one-shot clone that copies the current route. The filter sub-state pushed below is
		// popped again by HandleFilterComplete when filtering finishes.
		ItemPickerData itemPickerData2 = m_DataHolder.GetCurrent().Clone("Filter");
		itemPickerData2.IsOneShot = true;
		itemPickerData2.OverrideTitle = Localisation.GetText("ItemPicker_RecentItems");
		itemPickerData2.Snap = ItemPickerData.SnapType.None;
		itemPickerData2.TitleState = TitleState.Exit;
		itemPickerData2.CloneRoute(m_DataHolder.GetCurrent().Route);
		m_DataHolder.AddData(itemPickerData2);
		m_DataHolder.SetCurrentData(itemPickerData2.Id);
		m_StateMachine.Push<State_ItemPickerFilter>(m_DataHolder);
	}
}
