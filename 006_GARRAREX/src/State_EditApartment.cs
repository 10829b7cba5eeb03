/*
 * Runs apartment edit mode as a state with its own sub-state machine. On entry it builds one
 * shared StateData bundle (mode-change and done callbacks, cameras, starting room, placed items)
 * that every mode sub-state receives. It then loads the item-picker category tree and starts
 * filtering an item-picker data holder. The panel is pushed and Placing mode entered only once
 * filtering reports back through OnInitialFilter, which waits for OnResume if the state is
 * suspended at that moment. The Shop/Room picker choice is static, so switching pickers rebuilds
 * the category tree, pops the current mode and starts again with the other holder.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Valmetix;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using JsonFx.Json;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;

public class State_EditApartment : GameStateWithStateMachine
{
	/// <summary>
	/// Invoked by OnInitialFilter after setup, and again on each resume and reset; being static,
	/// its subscribers hear from any instance of this state.
	/// </summary>
	public static Action m_OnEnabledEvent = null;

	private const string CategoryNameItemPickerShop = "EditApartmentFurniture";

	private const string CategoryNameItemPickerRoom = "EditApartmentRoom";

	private Panel_EditApartment m_Panel;

	/// <summary>
	/// The same object is passed to every mode sub-state on push, so its cameras, data holder,
	/// category, panel and placed-item list are shared by all modes and by this state.
	/// </summary>
	private EditApartmentSubState.StateData m_SubStateData;

	/// <summary>
	/// One holder is kept per picker type, so switching back reuses the holder through
	/// SetDataHolderDelay instead of building and filtering a new one.
	/// </summary>
	private States.ItemPicker.BaseItemPickerDataHolder HolderShop;

	private States.ItemPicker.BaseItemPickerDataHolder HolderRoom;

	/// <summary>
	/// Static, so the last choice made through OnSwitchItemPickerEvent is the picker used the next
	/// time this state is entered.
	/// </summary>
	private static State_EditApartment.eItemPickerType m_Default = State_EditApartment.eItemPickerType.Shop;

	/// <summary>
	/// Reset to EditApartment and then overridden by the config's SortState entry on every
	/// DeserializeEditApartmentItemPickerData call; new holders copy it as their SortStyle.
	/// </summary>
	private static States.ItemPicker.SortState m_SortState = States.ItemPicker.SortState.EditApartment;

	/// <summary>
	/// Set when OnInitialFilter runs while suspended; OnResume clears it and replays the setup one
	/// frame later.
	/// </summary>
	private bool m_FilteredWhileSuspended;

	public enum eEditMode
	{
		/// <summary>
		/// EnterMode falls through its default branch for this value and pushes nothing.
		/// </summary>
		Null = -1,
		Placing,
		WallHanging,
		Paint
	}

	public enum eItemPickerType
	{
		Shop,
		Room
	}

	public State_EditApartment()
	{
		base.Id = base.GetType().Name;
	}

	protected override void OnEnter()
	{
		base.OnEnter();
		Services.UIManager.UseVirtualJoystick(false);
		// EnterMode and Done are the callbacks sub-states use to switch mode or finish, and the
		// room index is captured here so Done can return to it.
		this.m_SubStateData = new EditApartmentSubState.StateData
		{
			m_ChangeModeEvent = new Action<State_EditApartment.eEditMode>(this.EnterMode),
			m_InitialRoomIndex = Services.Apartment.RoomIndex,
			m_OnDoneEvent = new Action(this.Done),
			m_LegacyCameraMode = State_EditApartment.IsLegacyCameraMode(),
			m_CameraPlacing = PlacementSystem.Instance.Camera,
			m_PlacementCamera = PlacementSystem.Instance.PlacementCamera,
			m_CameraWallHanging = WallHangingSystem.Instance.WallHangingCamera
		};
		this.m_SubStateData.m_CameraPlacing.gameObject.SetActive(false);
		this.m_SubStateData.m_CameraWallHanging.gameObject.SetActive(false);
		// The list is filled by ref straight into the shared data, so every sub-state sees the
		// same placed-item list.
		Services.Apartment.GetAllShopItemsInScene(ref this.m_SubStateData.m_PlacedItemsList);
		// The category tree must exist before InitialiseItemPicker looks the category up by name.
		State_EditApartment.DeserializeEditApartmentItemPickerData();
		this.InitialiseItemPicker();
	}

	protected override void OnExit()
	{
		base.OnExit();
		// Both filter handlers normally remove themselves after firing; removing them here covers
		// an exit before filtering ever completed.
		States.ItemPicker.BaseItemPickerDataHolder.OnItemDataBeginFiltering -= this.PushSpinner;
		States.ItemPicker.BaseItemPickerDataHolder.OnItemDataFiltered -= this.OnInitialFilter;
		Services.Main.m_UserObjectsContainer.SetActive(true);
		Services.Apartment.EnableFurnitureRenderers(true, false);
		if (this.m_Panel != null)
		{
			Services.UIManager.Pop(this.m_Panel, true);
			this.m_Panel = null;
		}
		// Stored so IsLegacyCameraMode can fall back to it on a later entry when configuration has
		// no SpaceEditing entry.
		PlayerPrefManager.Set(PlayerPrefKeys.LegacyCameraEnabled, this.m_SubStateData.m_LegacyCameraMode ? 1 : 0, false);
		Services.CameraManager.SetLiveThirdPersonCamera(true);
	}

	protected override void OnResume()
	{
		if (this.m_Panel != null)
		{
			this.m_Panel.Show(true);
		}
		base.OnResume();
		State_EditApartment.m_OnEnabledEvent.AttemptInvoke();
		// The deferred setup runs through SetDataHolderDelay, which waits until the end of the
		// frame, by which point the state is no longer suspended.
		if (this.m_FilteredWhileSuspended)
		{
			this.m_FilteredWhileSuspended = false;
			this.SetDataHolderDelay(this.m_SubStateData.m_DataHolder).Forget();
		}
	}

	protected override void OnSuspend()
	{
		if (this.m_Panel != null)
		{
			this.m_Panel.Hide(false, false);
		}
		base.OnSuspend();
		// A filter that finishes while suspended is held by OnInitialFilter until OnResume, so it
		// cannot push the panel or enter Placing mode behind another state.
		States.ItemPicker.BaseItemPickerDataHolder.OnItemDataBeginFiltering -= this.PushSpinner;
	}

	protected override void OnReset()
	{
		base.OnReset();
		State_EditApartment.m_OnEnabledEvent.AttemptInvoke();
	}

	private static bool IsLegacyCameraMode()
	{
		// Touch camera forces legacy mode off. Otherwise a SpaceEditing config entry decides, and
		// only without one is the stored preference read: a stored 1 gives true, while 0 or a
		// missing key gives false.
		if (TouchCamera.On)
		{
			return false;
		}
		GARRAREX.ConfigurationClasses.SpaceEditing spaceEditing;
		Services.Configuration.GetValue<GARRAREX.ConfigurationClasses.SpaceEditing>("SpaceEditing", out spaceEditing);
		if (spaceEditing != null)
		{
			return spaceEditing.LegacyControlModeEnabled;
		}
		return PlayerPrefManager.HasKey(PlayerPrefKeys.LegacyCameraEnabled) && PlayerPrefManager.GetInt(PlayerPrefKeys.LegacyCameraEnabled, 0) == 1;
	}

	private void EnterMode(State_EditApartment.eEditMode newMode)
	{
		// Each mode gets the same shared StateData and is pushed with UniqueKeepSubstates.
		switch (newMode)
		{
		case State_EditApartment.eEditMode.Placing:
			this.m_StateMachine.Push<EditApartmentSubState_Placing>(this.m_SubStateData, StateMachine.PushState.UniqueKeepSubstates);
			return;
		case State_EditApartment.eEditMode.WallHanging:
			this.m_StateMachine.Push<EditApartmentSubState_WallHanging>(this.m_SubStateData, StateMachine.PushState.UniqueKeepSubstates);
			return;
		case State_EditApartment.eEditMode.Paint:
			this.m_StateMachine.Push<EditApartmentSubState_Paint>(this.m_SubStateData, StateMachine.PushState.UniqueKeepSubstates);
			return;
		default:
			return;
		}
	}

	private void Done()
	{
		// With more than one room and a known starting room, the apartment returns to the room
		// that was current when editing began.
		if (!Services.Apartment.HasOnlyOneRoom() && this.m_SubStateData.m_InitialRoomIndex > -1 && !Services.Apartment.HasOnlyOneRoom() && this.m_SubStateData.m_InitialRoomIndex > -1)
		{
			Services.Apartment.SetRoom(this.m_SubStateData.m_InitialRoomIndex);
		}
		// If the placement system refuses to finish, an overlap message is shown and editing
		// continues; only on success does the app switch to live mode and open the Edit_Done NUX
		// step. The joystick setting is restored in both cases.
		if (!PlacementSystem.Instance.AttemptFinishEditMode())
		{
			PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, Localisation.GetText("Invalid"), Localisation.GetText("EditOverlap"), null, null, false);
		}
		else
		{
			Services.Main.EditApartmentToLiveMode();
			Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Edit_Done, null, null, false, null);
		}
		Services.UIManager.UseVirtualJoystick(VirtualJoystickHandler.ShouldUse());
	}

	/// <summary>
	/// Config comes from the EditApartment configuration entry, or from the bundled JSON when that
	/// entry is missing or empty. If the target category already exists it is reused, with only
	/// LocalGolemCategory added; otherwise the chosen sub-config is deserialised and Search, Placed
	/// Items and Recent Items children are attached.
	/// </summary>
	public static void DeserializeEditApartmentItemPickerData()
	{
		Dictionary<string, object> config;
		Services.Configuration.GetValue<Dictionary<string, object>>("EditApartment", out config);
		if (config == null || config.Count == 0)
		{
			TextAsset textAsset = Resources.Load<TextAsset>("UI/Overhaul/JSON/EditApartmentItemPicker");
			config = JsonReader.Deserialize<Dictionary<string, object>>(textAsset.text);
			Resources.UnloadAsset(textAsset);
		}
		State_EditApartment.m_SortState = States.ItemPicker.SortState.EditApartment;
		string sortStateName;
		if (config.GetValidEntry<string>("SortState", out sortStateName, null))
		{
			States.ItemPicker.SortState sortState;
			if (Enum.TryParse<States.ItemPicker.SortState>(sortStateName, out sortState))
			{
				State_EditApartment.m_SortState = sortState;
			}
		}
		string pickerKey;
		string categoryName;
		// The Room picker always reads ItemPickerRoom; the Shop picker reads ItemPickerNew or
		// ItemPickerOld according to IsNewType, which defaults to false and so to Old.
		if (State_EditApartment.m_Default == State_EditApartment.eItemPickerType.Room)
		{
			pickerKey = "ItemPickerRoom";
			categoryName = "EditApartmentRoom";
		}
		else
		{
			bool isNewType;
			config.GetValidEntry<bool>("IsNewType", out isNewType, false);
			pickerKey = (isNewType ? "ItemPickerNew" : "ItemPickerOld");
			categoryName = "EditApartmentFurniture";
		}
		ItemPickerCategory category = ItemPickerCategoryData.GetCategory(categoryName);
		// Returning here means the fixed children below are added only the first time each
		// category is built.
		if (category != null)
		{
			InsertLocalGolemCategory(category);
			return;
		}
		Dictionary<string, object> pickerConfig;
		if (config.GetValidEntry<Dictionary<string, object>>(pickerKey, out pickerConfig, null))
		{
			ItemPickerCategoryData.Deserialise(pickerConfig);
			ItemPickerCategory builtCategory = ItemPickerCategoryData.GetCategory(categoryName);
			InsertLocalGolemCategory(builtCategory);
			// Search is appended at the end, then PlacedItems and RecentItems are each inserted at
			// index 0, so the finished list starts with RecentItems, then PlacedItems.
			builtCategory.AddChild(new SearchItemPickerCategory(new List<string>())
			{
				Id = "EditApartmentSearched",
				Key = "Search",
				LocalisationOverride = "ItemPicker_Search"
			}, false);
			builtCategory.InsertChild(new ItemIdsItemPickerCategory(new List<string>())
			{
				Id = "EditApartmentPlaced",
				Key = "PlacedItems",
				LocalisationOverride = "ItemPicker_PlacedItems"
			}, 0, false);
			builtCategory.InsertChild(new ItemIdsItemPickerCategory(new List<string>())
			{
				Id = "EditApartmentRecent",
				Key = "RecentItems",
				LocalisationOverride = "ItemPicker_RecentItems"
			}, 0, false);
			return;
		}
		// Reached only when the category does not exist yet and the config has no entry for the
		// picker key.
		LogService.LogError(ZString.Format<string>("Error : State_EditApartment - unknown item picker type:{0}", pickerKey), null, null);

		// Adds the shared LocalGolemCategory at most once, skipping a null target, a null category
		// or one that is already a child.
		void InsertLocalGolemCategory(ItemPickerCategory editCategory)
		{
			if (editCategory != null && Services.LocalGolemShopInjector.LocalGolemCategory != null && !editCategory.ChildrenCategories.Contains(Services.LocalGolemShopInjector.LocalGolemCategory))
			{
				editCategory.AddChild(Services.LocalGolemShopInjector.LocalGolemCategory, false);
			}
		}
	}

	/// <summary>
	/// A cached holder for the active type is reused through SetDataHolderDelay. Otherwise a new
	/// holder is created and given an EditApartment route to the category, and both filter events
	/// are hooked before AddData.
	/// </summary>
	private void InitialiseItemPicker()
	{
		// OnSwitchItemPickerEvent clears m_DataHolder before calling here, so this guard lets a
		// switch through.
		if (this.m_SubStateData.m_DataHolder != null)
		{
			return;
		}
		string categoryName;
		if (State_EditApartment.m_Default == State_EditApartment.eItemPickerType.Room)
		{
			if (this.HolderRoom != null)
			{
				this.SetDataHolderDelay(this.HolderRoom).Forget();
				return;
			}
			this.HolderRoom = new States.ItemPicker.BaseItemPickerDataHolder(null)
			{
				SortStyle = State_EditApartment.m_SortState
			};
			this.m_SubStateData.m_DataHolder = this.HolderRoom;
			categoryName = "EditApartmentRoom";
		}
		else
		{
			if (this.HolderShop != null)
			{
				this.SetDataHolderDelay(this.HolderShop).Forget();
				return;
			}
			this.HolderShop = new States.ItemPicker.BaseItemPickerDataHolder(null)
			{
				SortStyle = State_EditApartment.m_SortState
			};
			this.m_SubStateData.m_DataHolder = this.HolderShop;
			categoryName = "EditApartmentFurniture";
		}
		// No prices are shown and every ownership state is listed; hidden items are allowed but
		// level-locked items are not.
		ItemPickerData itemPickerData = new ItemPickerData("EditApartment")
		{
			PriceDisplayType = ItemPickerData.PriceDisplay.Never,
			AllowLevelLockedItems = false,
			OwnershipCheck = BaseItemPickerData.OwnedState.All,
			AllowHiddenItems = true,
			IgnoreHiddenForOwnershipCheck = false,
			RemoveAllIfOnlyChild = false
		};
		ItemPickerCategory category = ItemPickerCategoryData.GetCategory(categoryName);
		itemPickerData.AddRoute(category);
		// Hooked before AddData so both handlers are in place whenever filtering begins.
		States.ItemPicker.BaseItemPickerDataHolder.OnItemDataBeginFiltering += this.PushSpinner;
		States.ItemPicker.BaseItemPickerDataHolder.OnItemDataFiltered += this.OnInitialFilter;
		this.m_SubStateData.m_DataHolder.AddData(itemPickerData);
	}

	/// <summary>
	/// Makes the holder current and waits for the end of the frame before running OnInitialFilter;
	/// used both for cached holders and for replaying a filter that finished while suspended.
	/// </summary>
	private async UniTask SetDataHolderDelay(States.ItemPicker.BaseItemPickerDataHolder holder)
	{
		this.m_SubStateData.m_DataHolder = holder;
		await UniTask.WaitForEndOfFrame(default(CancellationToken));
		this.OnInitialFilter();
	}

	/// <summary>
	/// While suspended it only records that filtering finished. Otherwise it pops the Load spinner,
	/// takes the first category, pushes the panel if needed, sets the picker icon, enters Placing
	/// mode and passes the starting room to the placement system. A null current data returns
	/// before the self-unsubscribe, so the handler stays hooked for the next filter.
	/// </summary>
	private void OnInitialFilter()
	{
		if (this.Internal == InternalState.Suspended)
		{
			this.m_FilteredWhileSuspended = true;
			return;
		}
		Services.UIManager.PopSpinner("Load");
		ItemPickerData itemPickerData = this.m_SubStateData.m_DataHolder?.GetCurrent();
		if (itemPickerData == null)
		{
			return;
		}
		this.m_SubStateData.m_Category = itemPickerData.GetFirst();
		// The panel is pushed once per entry; a picker switch keeps it and only updates the icon.
		if (this.m_Panel == null)
		{
			this.m_Panel = Services.UIManager.Push<Panel_EditApartment>(null, eShowType.SHOW, eLetterboxStyle.NONE, "", false);
			this.m_Panel.OnSwitchItemPickerEvent = new Action(this.OnSwitchItemPickerEvent);
			this.m_SubStateData.m_Panel = this.m_Panel;
		}
		this.m_Panel.SetItemPickerIcon(State_EditApartment.m_Default);
		this.EnterMode(State_EditApartment.eEditMode.Placing);
		PlacementSystem.Instance.SetInitialRoomIndex(this.m_SubStateData.m_InitialRoomIndex);
		State_EditApartment.m_OnEnabledEvent.AttemptInvoke();
		States.ItemPicker.BaseItemPickerDataHolder.OnItemDataFiltered -= this.OnInitialFilter;
	}

	/// <summary>
	/// Toggles between Shop and Room, rebuilds the category tree for the new type, pops the top
	/// mode sub-state and clears the holder so InitialiseItemPicker sets up the new type.
	/// </summary>
	private void OnSwitchItemPickerEvent()
	{
		switch (State_EditApartment.m_Default)
		{
		case State_EditApartment.eItemPickerType.Shop:
			State_EditApartment.m_Default = State_EditApartment.eItemPickerType.Room;
			break;
		case State_EditApartment.eItemPickerType.Room:
			State_EditApartment.m_Default = State_EditApartment.eItemPickerType.Shop;
			break;
		default:
			State_EditApartment.m_Default = State_EditApartment.eItemPickerType.Shop;
			break;
		}
		State_EditApartment.DeserializeEditApartmentItemPickerData();
		this.m_StateMachine.Pop(null, true);
		this.m_SubStateData.m_DataHolder = null;
		this.InitialiseItemPicker();
	}

	/// <summary>
	/// Unsubscribes itself, so only the first begin-filtering event after InitialiseItemPicker
	/// pushes the spinner that OnInitialFilter pops.
	/// </summary>
	private void PushSpinner()
	{
		Services.UIManager.PushSpinner("Load", "", null);
		States.ItemPicker.BaseItemPickerDataHolder.OnItemDataBeginFiltering -= this.PushSpinner;
	}
}
