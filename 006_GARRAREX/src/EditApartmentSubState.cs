/*
 * Drives the apartment-editing sub-states: it sets up the cameras, colliders and panel layout, the
 * category and item drawer, the text search, the side buttons and the room fill bar. AttachData
 * must be called before OnEnter, because nearly every method reads the shared StateData it stores.
 * When a category is chosen, ChangeCategoryAsync calls GenerateItemListAsync, which calls
 * GetItemsForCategory and then GenerateItemListHandler, and the category and item scrollers are
 * refreshed from the rebuilt cell lists. Subclasses supply Properties and ShouldAllowItem and fill
 * in the empty input hooks. OnEnter subscribes the panel, search and local-asset handlers, and
 * OnExit removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Edit;
using Cinemachine;
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using Inventory.Interfaces;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using States;
using States.ItemPicker;
using UnityEngine;
using UnityEngine.EventSystems;
using Input = UnityEngine.Input;

/// <summary>
/// Base for each editing mode. A subclass changes behaviour mainly through Properties,
/// ShouldAllowItem, the side-button switches and the hook methods, and leaves the list and scroller
/// plumbing here.
/// </summary>
public abstract class EditApartmentSubState : State
{
	/// <summary>
	/// Scene and UI switches that RefreshApartment and EnableDefaultLayout apply on every entry and
	/// camera change. The default value has every flag false.
	/// </summary>
	protected struct EditModeCommonStateProperties
	{
		public bool EnablePlacementCamera;
		public bool EnableWallhangingCamera;
		public bool ShowPlacementGrid;
		public bool ShowPlacementInstruction;
		public bool EnableWallHangings;
		public bool ShowFillBar;
		public bool PausePlacementSystem;
		public bool EnableThumbsticks;
		public bool EnablePaintingCollider;
		public bool EnableWallhangingCollider;
		public bool EnableFurnitureRenderers;
		public bool ShowUserObjects;
	}

	/// <summary>
	/// Mutable holder passed in through AttachData. It is a reference type, so any sub-state given
	/// the same instance sees the room index, selected category, search results and cell lists that
	/// another sub-state left.
	/// </summary>
	public class StateData
	{
		/// <summary>
		/// Starts true. OnEnter clears it when the scene has no valid legacy camera, and
		/// SetCameraControl overwrites it on each camera switch.
		/// </summary>
		public bool m_LegacyCameraMode = true;
		public Panel_EditApartment m_Panel;
		public PlacementCamera m_PlacementCamera;
		public Camera m_CameraPlacing;
		public Camera m_CameraWallHanging;

		public SwagSE.SearchResult m_SearchResults;

		/// <summary>
		/// Index into m_ActiveWallNodes. EnterRoom resets it to 0, or to the position of
		/// m_LastWallNode when that node is in the new room.
		/// </summary>
		public int m_ActiveNodeIndex;
		public WallNode m_LastWallNode;
		public List<WallNode> m_ActiveWallNodes;
		/// <summary>
		/// -1 means no room has been entered yet. OnEnter enters m_InitialRoomIndex only while
		/// m_CurrentRoomIndex is still -1, so later sub-states keep the current room.
		/// </summary>
		public int m_InitialRoomIndex = -1;
		public int m_CurrentRoomIndex = -1;
		/// <summary>
		/// Position of the single "get more" cell in m_ItemScrollerCellData, or -1 when the list
		/// has none. Cells after it are hidden while ShowUnowned is false.
		/// </summary>
		public int m_GetMoreCellIdx = -1;

		public BaseItemPickerDataHolder m_DataHolder;
		public ItemPickerCategory m_Category;
		public ItemPickerCategory m_SelectedCategory;
		/// <summary>
		/// Category that EnterCategory prefers over the first category cell. It is cleared once a
		/// category change finishes building its list.
		/// </summary>
		public ItemPickerCategory m_StateChangingCategory;

		public List<ShopItem> m_PlacedItemsList;

		public List<EditApartmentCategoryCell.CellData> m_CategoryScrollerCellData = 
			new();
		public List<EditApartmentItemCell.CellData> m_ItemScrollerCellData = 
			new();

		/// <summary>
		/// Display order of the side buttons. Each entry's enabled, interactable and press handler
		/// fields are filled by RefreshSideButtonList, and the labels are localised once, when the
		/// holder is constructed.
		/// </summary>
		public List<EditApartmentSideButton.CellData> m_SideButtonData = new()
		{
			new EditApartmentSideButton.CellData
			{
				m_Id = "next_room",
				m_Label = Brivator.Localisation.GetText("SpaceEditNextRoom"),
				m_Color = EditApartmentSideButton.s_ColorPurple
			},
			new EditApartmentSideButton.CellData
			{
				m_Id = "edit",
				m_Label = Brivator.Localisation.GetText("Edit"),
				m_Color = EditApartmentSideButton.s_ColorBlue
			},
			new EditApartmentSideButton.CellData
			{
				m_Id = "paint",
				m_Label = Brivator.Localisation.GetText("PaintMode"),
				m_Color = EditApartmentSideButton.s_ColorBlue
			},
			new EditApartmentSideButton.CellData
			{
				m_Id = "save",
				m_Label = Brivator.Localisation.GetText("Save"),
				m_Color = EditApartmentSideButton.s_ColorGreen
			},
			new EditApartmentSideButton.CellData
			{
				m_Id = "delete_item",
				m_Label = Brivator.Localisation.GetText("DeleteItem"),
				m_Color = EditApartmentSideButton.s_ColorRed
			},
			new EditApartmentSideButton.CellData
			{
				m_Id = "delete_zone",
				m_Label = Brivator.Localisation.GetText("DeleteZone"),
				m_Color = EditApartmentSideButton.s_ColorRed
			},
			new EditApartmentSideButton.CellData
			{
				m_Id = "delete_all",
				m_Label = Brivator.Localisation.GetText("DeleteAll"),
				m_Color = EditApartmentSideButton.s_ColorRed
			},
		};

		private bool m_ShowUnowned;

		/// <summary>
		/// True if the user expanded the unowned items or a search forced them open. Setting it
		/// clears ShowUnownedSearch, so a manual toggle replaces the search's choice. For example,
		/// a search that sets ShowUnownedSearch makes this true, and a click on the get-more cell
		/// then sets it to !true, leaving both flags false.
		/// </summary>
		public bool ShowUnowned
		{
			get => m_ShowUnowned || ShowUnownedSearch;
			set
			{
				m_ShowUnowned = value;

				ShowUnownedSearch = false;
			}
		}
		/// <summary>
		/// Set by GenerateItemListHandler when a search result list starts with the get-more cell,
		/// meaning no owned item precedes it. The unowned results are then shown at once.
		/// </summary>
		public bool ShowUnownedSearch { get; set; }

		/// <summary>
		/// Raised through AttemptInvoke by the paint and edit side buttons. m_OnDoneEvent is raised
		/// by the save button and by the physical back button.
		/// </summary>
		public Action<State_EditApartment.eEditMode> m_ChangeModeEvent;
		public Action m_OnDoneEvent;
	}

	/// <summary>
	/// Category ids compared against ItemPickerCategory.Id to pick the special item sources,
	/// visibility rules and button states below.
	/// </summary>
	protected const string DECORATE_WALLS_ITEMPICKER_ID = "EditApartmentDecorateWalls";
	protected const string DECORATE_FLOORS_ITEMPICKER_ID = "EditApartmentDecorateFloors";
	protected const string PETKIN_ITEMPICKER_ID = "EditApartmentFurniturePetkin";

	public const string RECENT_PURCHASED_ITEMPICKER_ID = "EditApartmentRecent";
	public const string INTERACTIVE_ITEMPICKER_ID = "EditApartmentFurnitureInteractive";
	public const string WIRE_ITEMPICKER_ID = "EditApartmentFurnitureWire";
	public const string PLACED_ITEMS_ITEMPICKER_ID = "EditApartmentPlaced";
	public const string SEARCHED_ITEMPICKER_ID = "EditApartmentSearched";
	public const string LOCAL_GOLEM_ITEMPICKER_ID = "EditApartmentGolem";

	public const string WALL_HANGING_ITEMPICKER_ID = "EditApartmentFurnitureWallHangings";

	private const float CAMERA_CONTROL_MAX_DISTANCE = 110;

	/// <summary>
	/// Lower and upper bounds of the lerp in GetMouseSensitivity.
	/// </summary>
	private const float MinCameraMouseMoveSensitivity = 0.001f;

	private const float MaxCameraMouseMoveSensitivity = 2.0f;

	protected StateData m_SubStateData;
	protected List<ShopItem> m_RecentPurchaseList;
	protected Panel_EditApartment m_Panel;

	protected bool m_ItemPurchased;

	/// <summary>
	/// Cached in OnEnter from SpaceEditingCameraOld.IsCameraValid. Every camera-switch side button
	/// is disabled while it is false.
	/// </summary>
	private bool LegacyCameraSupported { get; set; }

	/// <summary>
	/// Mouse orbiting in ScreenCameraControl happens only while this is true. Keyboard panning does
	/// not depend on it.
	/// </summary>
	private bool m_ScreenCameraControlEnabled;
	private Vector3 m_InitialMousePosition;

	/// <summary>
	/// Non-null while the "item not supported" popup is open, so repeated drag events during one
	/// gesture open only one popup. OnItemNotSupportedCallback clears it.
	/// </summary>
	private Panel_Popup m_NotSupportedPopup;

	/// <summary>
	/// Default value, so every flag is false unless a subclass overrides this.
	/// </summary>
	protected virtual EditModeCommonStateProperties Properties => default;

	protected virtual SwagSE.eSearchType SearchType => SwagSE.eSearchType.ApartmentEditingPlaceable;
	
	private const bool ForceEnableRoomColliders = true;

	public EditApartmentSubState()
	{
		// Uses the runtime type name, so each concrete sub-state gets a distinct Id without
		// setting one itself.
		Id = GetType().Name;
	}

	public override void AttachData(object obj)
	{
		// Any other object is ignored, and the previously attached data stays in place.
		if (obj is StateData data)
		{
			m_SubStateData = data;
			m_Panel = m_SubStateData.m_Panel;
		}
	}

	protected override void OnEnter()
	{
		// Evaluated on every entry, because the scene decides whether the legacy camera exists.
		LegacyCameraSupported = SpaceEditingCameraOld.IsCameraValid();

		// Falls back to the new camera once, and the cleared flag persists in the shared data for
		// later sub-states.
		if (m_SubStateData.m_LegacyCameraMode && !LegacyCameraSupported)
		{
			DebugAssert.Message("Legacy camera mode is not supported on this scene. Defaulting to new camera mode. Please inform Retail/Art of this issue.");
			m_SubStateData.m_LegacyCameraMode = false;
			m_SubStateData.m_PlacementCamera.DisableLegacyCamera();
		}
		
		// First entry only. Later sub-states sharing the data keep the current room, camera mode
		// and edit mode.
		if (m_SubStateData.m_CurrentRoomIndex < 0)
		{
			// The room is entered first so that SetCameraControl points the cameras at
			// m_CurrentRoomIndex, which EnterRoom has just written.
			EnterRoom(m_SubStateData.m_InitialRoomIndex);
			
			SetCameraControl(m_SubStateData.m_LegacyCameraMode);
			
			PlacementSystem.Instance.StartEditMode(true);
		}

		// The recent-purchase list is rebuilt on first use or after furniture purchases marked it
		// dirty. It must exist before GenerateCategoryList asks ShouldIncludeRecentPurchases.
		if (m_RecentPurchaseList == null || 
		    Services.PurchaseManager.RecentPurchases.IsDirty(RecentPurchases.eRecentType.Furniture))
		{
			RefreshRecentPurchaseList();
		}

		// Clears any search left from an earlier visit before the category list is rebuilt.
		ResetSearch();

		RefreshApartment();
		GenerateCategoryList();

		// Plain assignment replaces whatever handlers were set before. OnExit removes these same
		// methods with -=.
		m_Panel.ShopItemDrawer.OnExpandSearchPressedEvent = OnExpandSearchPressed;
		m_Panel.ShopItemDrawer.OnSearchIFValueChangedEvent = OnSearchInputChanged;
		m_Panel.ShopItemDrawer.OnSearchIFEndEditEvent = OnSearchInputSubmit;

		m_Panel.OnLookThumbstickValueChangedEvent = RotatePlacementCamera;
		m_Panel.OnMoveThumbstickValueChangedEvent = TranslatePlacementCamera2D;
		m_Panel.OnHitAreaPointerDownEvent = OnHitAreaPointerDown;
		m_Panel.OnHitAreaPointerUpEvent = OnHitAreaPointerUp;
		m_Panel.OnHitAreaClickedEvent = OnHitAreaClicked;
		m_Panel.OnHitAreaDragEvent = OnHitAreaDrag;

		Services.LocalGolemShopInjector.LocalGolemAssetsRefreshed += OnLocalGolemAssetsRefreshed;
		Services.LocalGolemShopInjector.LocalGolemAssetsRefreshFailed += OnLocalGolemAssetsRefreshFailed;

		// The physical back button routes to OnPhysicalBackPressed while this panel is registered.
		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnPhysicalBackPressed, true);

		// Sends the edit-begin metric on each entry, including re-entries within the same session.
		new SpacesApartmentEditFurnitureBegin(Services.Apartment.ShortName, Services.Apartment.AreaId).Send();
	}

	protected override void OnExit()
	{
		// Reverses the subscriptions made in OnEnter so that a sub-state that is no longer active
		// stops receiving panel and asset events.
		m_Panel.ShopItemDrawer.OnExpandSearchPressedEvent -= OnExpandSearchPressed;
		m_Panel.ShopItemDrawer.OnSearchIFValueChangedEvent -= OnSearchInputChanged;
		m_Panel.ShopItemDrawer.OnSearchIFEndEditEvent -= OnSearchInputSubmit;

		m_Panel.OnLookThumbstickValueChangedEvent -= RotatePlacementCamera;
		m_Panel.OnMoveThumbstickValueChangedEvent -= TranslatePlacementCamera2D;
		m_Panel.OnHitAreaPointerDownEvent -= OnHitAreaPointerDown;
		m_Panel.OnHitAreaPointerUpEvent -= OnHitAreaPointerUp;
		m_Panel.OnHitAreaClickedEvent -= OnHitAreaClicked;
		m_Panel.OnHitAreaDragEvent -= OnHitAreaDrag;

		Services.LocalGolemShopInjector.LocalGolemAssetsRefreshed -= OnLocalGolemAssetsRefreshed;
		Services.LocalGolemShopInjector.LocalGolemAssetsRefreshFailed -= OnLocalGolemAssetsRefreshFailed;

		Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);
	}

	protected override void OnResume()
	{
		// Runs on returning from the pushed item-picker state. A furniture purchase marks recent
		// purchases dirty, so the lists are rebuilt and the selected category is reloaded with
		// force.
		if (Services.PurchaseManager.RecentPurchases.IsDirty(RecentPurchases
			    .eRecentType.Furniture))
		{
			// While this flag is set, RefreshCategoryScroller is told not to keep its position.
			// The completion callback clears it, but that callback only runs if the selected
			// category is non-null.
			m_ItemPurchased = true;
			RefreshRecentPurchaseList();

			GenerateCategoryList();

			ChangeCategoryAsync(m_SubStateData.m_SelectedCategory, true, () =>
			{
				m_ItemPurchased = false;
			});
		}
	}

	protected override void OnReset()
	{
		OnResume();
	}

	protected override void ActiveUpdate()
	{
		// Mouse and keyboard camera control runs only when the touch camera is off. Touch input
		// reaches the camera through the thumbstick events instead.
		if (!Valmetix.TouchCamera.On)
		{
			ScreenCameraControl();
		}
	}

	/// <summary>
	/// Switches the apartment to the room, regenerates its editable objects, rescans path finding
	/// after those objects exist, and then moves the placement system, wall nodes and placement
	/// camera to the new room.
	/// </summary>
	protected virtual void EnterRoom(int newRoomIndex, bool fadeOut = true)
	{
		m_SubStateData.m_CurrentRoomIndex = newRoomIndex;
		Services.Apartment.SetRoom(newRoomIndex);
		Services.Apartment.GenerateEditableGolemObjects();

		if (fadeOut)
		{
			Panel_ScreenBlend.ScreenBlend(Panel_ScreenBlend.eFadeType.Out, 1,
				!Services.UIManager.IsActive<Panel_ScreenBlend>());
		}

		Services.Apartment.RunPathFindingScan();

		if (PlacementSystem.Instance != null)
		{
			PlacementSystem.Instance.ChangeRoom();
		}

		m_SubStateData.m_ActiveNodeIndex = 0;
		// Nodes are sorted by name so that m_ActiveNodeIndex refers to a fixed order. The last
		// used node is kept only when it belongs to this room.
		m_SubStateData.m_ActiveWallNodes = WallHangingSystem.GetRoomWallNodes(Services.Apartment.RoomIndex);
		if (m_SubStateData.m_ActiveWallNodes != null && m_SubStateData.m_ActiveWallNodes.Count > 0)
		{
			m_SubStateData.m_ActiveWallNodes = m_SubStateData.m_ActiveWallNodes
															 .OrderBy(lNode => lNode.name).ToList();
			if (m_SubStateData.m_LastWallNode != null && m_SubStateData.m_ActiveWallNodes.Contains(m_SubStateData.m_LastWallNode))
			{
				m_SubStateData.m_ActiveNodeIndex = m_SubStateData.m_ActiveWallNodes.IndexOf(m_SubStateData.m_LastWallNode);
			}
		}

		if (m_SubStateData.m_PlacementCamera != null)
		{
			m_SubStateData.m_PlacementCamera.EnterRoom(Services.Apartment.RoomIndex);
		}
	}

	/// <summary>
	/// Does nothing for a null category, or for the already selected one unless force is set.
	/// Leaving the search category cancels the search first, and the scrollers are refreshed only
	/// after the item list is rebuilt.
	/// </summary>
	protected virtual void ChangeCategoryAsync(ItemPickerCategory category, bool force = false, Action callback = null)
	{
		if (category != null && (category != m_SubStateData.m_SelectedCategory || force))
		{
			if (m_SubStateData.m_SelectedCategory != null && m_SubStateData.m_SelectedCategory.Id == SEARCHED_ITEMPICKER_ID)
			{
				m_Panel.ShopItemDrawer.ExpandSearchButton(false);
				m_Panel.ShopItemDrawer.ShowNoItemText(false);

				CancelSearch();
			}

			m_SubStateData.m_SelectedCategory = category;

			if (m_SubStateData.m_SelectedCategory.Id == SEARCHED_ITEMPICKER_ID)
			{
				// The "no items" text appears only when a search has returned results and they are
				// empty. With no search yet it stays hidden.
				m_Panel.ShopItemDrawer.ShowNoItemText(m_SubStateData.m_SearchResults != null && m_SubStateData.m_SearchResults.Count == 0);
				m_Panel.ShopItemDrawer.ExpandSearchButton(true);
			}

			GenerateItemListAsync(() =>
			{
				RefreshCategoryScroller(!m_ItemPurchased);
				RefreshItemScroller(false);

				// The pending category is cleared only after the load completes, so EnterCategory
				// can still see it while a load is running.
				m_SubStateData.m_StateChangingCategory = null;
				callback.AttemptInvoke();
			});
		}
	}

	/// <summary>
	/// Camera buttons show the mode that can be switched to: orbit and touch while the new camera
	/// is active, pan and thumbsticks while the legacy one is. Both need the legacy camera to
	/// exist. Unknown ids return false, so the base class shows only save and next room.
	/// </summary>
	protected virtual bool IsSideButtonEnabled(string id)
	{
		switch (id)
		{
			case "orbit":
			case "touch":
				return LegacyCameraSupported && !m_SubStateData.m_LegacyCameraMode;
			case "pan":
			case "thumbsticks":
				return LegacyCameraSupported && m_SubStateData.m_LegacyCameraMode;
			case "save":
			case "next_room":
				return true;
		}

		return false;
	}

	/// <summary>
	/// Next room needs at least two rooms, and paint needs a paintable apartment. Every other id is
	/// interactable.
	/// </summary>
	protected virtual bool IsSideButtonInteractable(string id)
	{
		switch (id)
		{
			case "next_room":
				return Services.Apartment.GetRoomCount() > 1;
			case "paint":
				return Services.Apartment.IsPaintableApartment();
		}

		return true;
	}

	protected virtual void OnSideButtonClicked(string id)
	{
		switch (id)
		{
			case "orbit":
			case "touch":
				// The camera switch runs inside the callback given to the 0.75 screen blend rather
				// than immediately.
				Panel_ScreenBlend.ScreenBlend(Panel_ScreenBlend.eFadeType.Out, 0.75f, true, null, () =>
				{
					SetCameraControl(true);
				});
				break;
			case "pan":
			case "thumbsticks":
				Panel_ScreenBlend.ScreenBlend(Panel_ScreenBlend.eFadeType.Out, 0.75f, true, null, () =>
				{
					SetCameraControl(false);
				});
				break;
			case "next_room":

				var ap = Services.Apartment;

				// Does nothing when the apartment has no room containers. Otherwise the current
				// room's editable objects are destroyed before the switch, and EnterRoom generates
				// those of the next room.
				if (ap.HasRoomContainers())
				{
					ap.DestroyEditableGolemObjects();
					ap.SelectNextRoom();

					EnterRoom(ap.RoomIndex);
				}
				break;
			case "paint":
				m_SubStateData.m_ChangeModeEvent.AttemptInvoke(State_EditApartment.eEditMode.Paint);
				break;
			case "edit":
				m_SubStateData.m_ChangeModeEvent.AttemptInvoke(State_EditApartment.eEditMode.Placing);
				break;
			case "save":
				m_SubStateData.m_OnDoneEvent.AttemptInvoke();
				break;
		}
	}

	/// <summary>
	/// Recent purchases appear only if at least one passes ShouldAllowItem. Interactive and wire
	/// categories appear only with a non-null, non-empty item list, and search only while search is
	/// enabled.
	/// </summary>
	protected virtual bool ShouldCategoryVisible(ItemPickerCategory category)
	{
		switch (category.Id)
		{
		case RECENT_PURCHASED_ITEMPICKER_ID:
			return ShouldIncludeRecentPurchases();
		case INTERACTIVE_ITEMPICKER_ID:
		case WIRE_ITEMPICKER_ID:
			return category.Items?.Count > 0;
		case SEARCHED_ITEMPICKER_ID:
			return SwagSE.IsEnabled;
		default:
			return true;
		}
	}

	/// <summary>
	/// Returns false for missing data or an empty list, and true as soon as one placed item passes
	/// ShouldAllowItem.
	/// </summary>
	protected bool ShouldIncludePlacedItems()
	{
		if (m_SubStateData?.m_PlacedItemsList == null || m_SubStateData.m_PlacedItemsList.Count == 0)
		{
			return false;
		}

		for (int i = 0; i < m_SubStateData.m_PlacedItemsList.Count; ++i)
		{
			if (ShouldAllowItem(m_SubStateData.m_PlacedItemsList[i]))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same rule as ShouldIncludePlacedItems, applied to the cached recent-purchase list.
	/// </summary>
	protected bool ShouldIncludeRecentPurchases()
	{
		if (m_RecentPurchaseList == null || m_RecentPurchaseList.Count == 0)
		{
			return false;
		}

		for (int i = 0; i < m_RecentPurchaseList.Count; ++i)
		{
			if (ShouldAllowItem(m_RecentPurchaseList[i]))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The base class allows nothing, so the recent-purchase list and every item list stay empty
	/// unless a subclass overrides this.
	/// </summary>
	protected virtual bool ShouldAllowItem(ShopItem item)
	{
		return false;
	}

	/// <summary>
	/// Back acts like the save button and reports completion.
	/// </summary>
	protected virtual void OnPhysicalBackPressed()
	{
		m_SubStateData.m_OnDoneEvent.AttemptInvoke();
	}

	/// <summary>
	/// Called by OnItemCellDrag when an owned, supported shop item is dragged out of the drawer
	/// onto the scene.
	/// </summary>
	protected virtual void OnItemDraggedOnScene(ShopItem item, PointerEventData pointerData)
	{
	}

	protected virtual void OnOwnedItemClicked(ShopItem item)
	{
	}

	protected virtual void OnHitAreaPointerDown(BaseEventData eventData)
	{
	}

	protected virtual void OnHitAreaPointerUp(BaseEventData eventData)
	{
	}

	protected virtual void OnHitAreaClicked(BaseEventData eventData)
	{
	}

	protected virtual void OnHitAreaDrag(BaseEventData eventData)
	{
	}

	/// <summary>
	/// Requires either a pending state-changing category or at least one category cell, because the
	/// fallback reads index 0.
	/// </summary>
	protected void EnterCategory()
	{
		var category =
			m_SubStateData.m_StateChangingCategory ??
			m_SubStateData.m_CategoryScrollerCellData[0].m_Category;
		ChangeCategoryAsync(category, true);
	}

	/// <summary>
	/// Applies this sub-state's Properties to the cameras, placement system, colliders, furniture
	/// renderers and user objects, then resets the panel layout without tweening.
	/// </summary>
	protected void RefreshApartment()
	{
		m_SubStateData.m_CameraPlacing.gameObject.SetActive(Properties.EnablePlacementCamera);
		m_SubStateData.m_CameraWallHanging.gameObject.SetActive(Properties.EnableWallhangingCamera);

		PlacementSystem.Instance.SetPlacementGridVisiblity(Properties.ShowPlacementGrid);
		PlacementSystem.Instance.Pause(Properties.PausePlacementSystem);

		Services.Apartment.EnableSceneMeshCollider(Properties.EnableThumbsticks && !m_SubStateData.m_LegacyCameraMode ? true : true);
		Services.Apartment.EnablePaintableSurfaceCollider(Properties.EnablePaintingCollider);
		Services.Apartment.EnableWallHangingCollider(Properties.EnableWallhangingCollider);
		Services.Apartment.EnableFurnitureRenderers(Properties.EnableFurnitureRenderers);
		Services.Main.m_UserObjectsContainer.SetActive(Properties.ShowUserObjects);

		EnableDefaultLayout(false);
	}

	protected void EnableDefaultLayout(bool tween)
	{
		// Thumbsticks need touch input, the sub-state flag and the new camera mode. The fill bar
		// also needs a current placement zone.
		m_Panel.ShowThumbsticks(Valmetix.TouchCamera.On && Properties.EnableThumbsticks && !m_SubStateData.m_LegacyCameraMode);
		m_Panel.ShowWallHangingUI(Properties.EnableWallHangings);
		m_Panel.ShowFillBar(Properties.ShowFillBar && PlacementSystem.Instance.GetPlacementZone() != null);
		m_Panel.ShowBackButton(false);
		m_Panel.ShowShopItemDrawer(true);
		m_Panel.ShowSideButtons(true);
		m_Panel.SetSideButtonSize(false);
		m_Panel.ShowControlInstruction(false);
		m_Panel.ShowColourScroller(false);
		m_Panel.ShowPaintScaleSlider(false);
		m_Panel.ShowClearButton(false);

		RefreshSideButtonList();

		if (tween)
		{
			m_Panel.TweenInSideButton();
			m_Panel.TweenInShopItemDrawer();
		}
	}

	/// <summary>
	/// Rebuilds the category cells from the children of m_Category, skipping null and hidden
	/// categories. The Petkin category gets a label that includes its spawn count.
	/// </summary>
	protected void GenerateCategoryList()
	{
		m_SubStateData.m_CategoryScrollerCellData.Clear();
		for (int i = 0; i < m_SubStateData.m_Category.ChildrenCategories.Count; ++i)
		{
			var category = m_SubStateData.m_Category.ChildrenCategories[i];

			if (category != null && ShouldCategoryVisible(category))
			{
				var categoryCell =
					new EditApartmentCategoryCell.CellData
					{
						m_Category = category,
						m_Label = category.Id == PETKIN_ITEMPICKER_ID ?
							GetPetkinCategoryLabel() : category.GetLocalisedText(),
						m_OnPressedEvent = OnItemPickerCategoryCellClicked
					};
				m_SubStateData.m_CategoryScrollerCellData.Add(categoryCell);
			}
		}
	}

	/// <summary>
	/// Resolves each recent furniture id synchronously and drops ids that resolve to null or fail
	/// ShouldAllowItem.
	/// </summary>
	private void RefreshRecentPurchaseList()
	{
		m_RecentPurchaseList = new List<ShopItem>();

		var itemIds = Services.PurchaseManager.RecentPurchases
							  .GetItemIds(RecentPurchases.eRecentType.Furniture);
		for (int i = 0; i < itemIds.Count; i++)
		{
			var item = Services.Shop.GetItemSync(itemIds[i]);
			if (item != null && ShouldAllowItem(item))
			{
				m_RecentPurchaseList.Add(item);
			}
		}
	}

	/// <summary>
	/// Selection is matched by reference against m_SelectedCategory. The scroller jumps to the
	/// selected cell only when one matches.
	/// </summary>
	protected void RefreshCategoryScroller(bool keepPos)
	{
		int selectedIndex = -1;
		for (int i = 0; i < m_SubStateData.m_CategoryScrollerCellData.Count; ++i)
		{
			bool isSelected = m_SubStateData.m_CategoryScrollerCellData[i].m_Category ==
							  m_SubStateData.m_SelectedCategory;
			m_SubStateData.m_CategoryScrollerCellData[i].m_Selected = isSelected;
			if (isSelected) selectedIndex = i;
		}

		m_Panel.ShopItemDrawer.PopulateCategoryScroller(CategoryCellHandling,
			m_SubStateData.m_CategoryScrollerCellData.Count, keepPos);
		if (selectedIndex > -1)
		{
			m_Panel.ShopItemDrawer.CategoryScrollerJumpToIndex(selectedIndex);
		}
	}

	private void CategoryCellHandling(EnhancedScrollerCellView cellView, int index)
	{
		if (cellView is EditApartmentCategoryCell categoryCell)
		{
			var categoryCellData = m_SubStateData.m_CategoryScrollerCellData[index];

			// The Petkin label is recomputed each time its cell is shown, so the count follows the
			// current room.
			if (categoryCellData.m_Category is {Id: PETKIN_ITEMPICKER_ID})
			{
				categoryCellData.m_Label = GetPetkinCategoryLabel();
			}

			categoryCell.Setup(categoryCellData);
		}
	}

	private void OnItemPickerCategoryCellClicked(ItemPickerCategory category)
	{
		if (category != null)
		{
			ChangeCategoryAsync(category);
		}
	}

	protected static string GetPetkinCategoryLabel()
	{
		// Produces "<localised Petkin> (n/1)", where n is the spawn count for the current room and
		// the second number is always 1. For example, one spawned Petkin gives "(1/1)".
		return ZString.Format("{0} ({1}/{2})", LocalisationKeys.Petkin.Localise(),
			PetkinManager.GetPetkinSpawnCount(Services.Apartment.RoomIndex), 1);
	}

	protected void GenerateItemListAsync(Action callback)
	{
		// The cells and the get-more index are cleared first. When no category is selected, the
		// callback is never invoked.
		m_SubStateData.m_ItemScrollerCellData.Clear();
		m_SubStateData.m_GetMoreCellIdx = -1;
		if (m_SubStateData.m_SelectedCategory != null)
		{
			GetItemsForCategory(m_SubStateData.m_SelectedCategory, (itemList) =>
			{
				GenerateItemListHandler(itemList, callback);
			});
		}
	}

	/// <summary>
	/// Supplies items for the special category ids from their own sources, and from the data holder
	/// for every other id. The result may be null.
	/// </summary>
	private void GetItemsForCategory(ItemPickerCategory category, Action<IEnumerable<IItemPickerItem>> callback)
	{
		switch (category.Id)
		{
			case SEARCHED_ITEMPICKER_ID:
			{
				if (m_SubStateData.m_SearchResults != null && m_SubStateData.m_SearchResults.Count > 0)
				{
					// Resolved search results are sorted with ItemPickerSort.CompareOwned before
					// use. A search with no results passes null, which the handler treats as an
					// empty list.
					Services.Shop.GetItemListByIDsAsync(m_SubStateData.m_SearchResults.Items, true, true, null, false, ( (future) =>
					{
						var shopItems = future.Get();
						shopItems.Sort(ItemPickerSort.CompareOwned);
						callback.AttemptInvoke(shopItems);
					}));
					return;
				}

				callback.AttemptInvoke(null);

				return;
			}
			case RECENT_PURCHASED_ITEMPICKER_ID:
			{
				callback.AttemptInvoke(m_RecentPurchaseList);
				return;
			}
			case PLACED_ITEMS_ITEMPICKER_ID:
			{
				// Refills the shared placed-item list in place, so ShouldIncludePlacedItems sees
				// the same contents.
				Services.Apartment.GetAllShopItemsInScene(ref m_SubStateData.m_PlacedItemsList);
				callback.AttemptInvoke(m_SubStateData.m_PlacedItemsList);

				return;
			}
			case LOCAL_GOLEM_ITEMPICKER_ID:
			{
				List<ShopItem> localShopItems = Services.LocalGolemShopInjector.LocalShopItems;
				if (localShopItems is {Count: > 0})
				{
					// List.Sort reorders the injector's own list in place, so owned items come
					// first, ordered by name.
					localShopItems.Sort(ShopItemComparison);
				}

				callback.AttemptInvoke(localShopItems);
				break;
			}
			default:
			{
				// Adds a route for the category to the data holder before reading its items.
				m_SubStateData.m_DataHolder.AddRoute(category);

				callback.AttemptInvoke(m_SubStateData.m_DataHolder.GetItems(true, false));
				return;
			}
		}
	}

	private void GenerateItemListHandler(IEnumerable<IItemPickerItem> itemList, Action callback)
	{
		// For null or empty input, the callback runs with the cell list already cleared by
		// GenerateItemListAsync.
		if (itemList == null || !itemList.Any())
		{
			callback.AttemptInvoke();
			return;
		}

		bool isLocal = m_SubStateData.m_SelectedCategory.Id == LOCAL_GOLEM_ITEMPICKER_ID;
		// Reset for every list. It is set again only if this list is a search that opens on the
		// get-more cell.
		m_SubStateData.ShowUnownedSearch = false;

		foreach (var item in itemList)
		{
			if (item == null)
			{
				continue;
			}

			var shopItem = item as ShopItem;
			if (shopItem == null)
			{
				LogService.LogError(
					$"Edit apartment item list requires shop item: {item.ID}");
				continue;
			}

			if (ShouldAllowItem(shopItem))
			{
				// One get-more cell is inserted before the first unowned allowed item, except in
				// the recent, placed and local categories, which list unowned items without it.
				// For example, owned A, owned B, unowned C and unowned D give the cells A, B,
				// get-more, C, D, with m_GetMoreCellIdx set to 2.
				if (!Services.User.IsItemOwned(item) &&
				    m_SubStateData.m_GetMoreCellIdx < 0)
				{
					switch (m_SubStateData.m_SelectedCategory.Id)
					{
						case RECENT_PURCHASED_ITEMPICKER_ID:
						case PLACED_ITEMS_ITEMPICKER_ID:
						case LOCAL_GOLEM_ITEMPICKER_ID:
							break;
						default:
							m_SubStateData.m_ItemScrollerCellData.Add(
								new EditApartmentItemCell.CellData
								{
									m_IsGetMore = true,
									OnBeginDragEvent = OnItemCellBeginDrag,
									OnDragEvent = OnItemCellDrag,
									OnEndDragEvent = OnItemCellEndDrag,
									OnClickEvent = OnItemClicked
								});
							m_SubStateData.m_GetMoreCellIdx = m_SubStateData.m_ItemScrollerCellData.Count - 1;

							// Index 0 means no owned item was found first, so a search opens with
							// the unowned results visible.
							if (m_SubStateData.m_GetMoreCellIdx == 0 &&
							    m_SubStateData.m_SelectedCategory.Id == SEARCHED_ITEMPICKER_ID)
							{
								m_SubStateData.ShowUnownedSearch = true;
							}

							break;
					}
				}

				var cellData = new EditApartmentItemCell.CellData
				{
					Item = item,
					m_IsLocal = isLocal,
					OnBeginDragEvent = OnItemCellBeginDrag,
					OnDragEvent = OnItemCellDrag,
					OnEndDragEvent = OnItemCellEndDrag,
					OnClickEvent = OnItemClicked
				};
				m_SubStateData.m_ItemScrollerCellData.Add(cellData);
			}
		}

		callback.AttemptInvoke();
	}

	/// <summary>
	/// While collapsed, the scroller gets only the cells up to and including the get-more cell, and
	/// that cell shows its arrow. In the A, B, get-more, C, D example that is 3 cells collapsed and
	/// 5 expanded.
	/// </summary>
	private void RefreshItemScroller(bool keepPos)
	{
		if (m_SubStateData.m_ItemScrollerCellData == null) return;
		if (m_SubStateData.m_GetMoreCellIdx > -1)
		{
			var data = m_SubStateData.m_ItemScrollerCellData[
				m_SubStateData.m_GetMoreCellIdx];
			if (data != null)
			{
				data.m_ShowArrow = !m_SubStateData.ShowUnowned;
			}
		}

		m_Panel.ShopItemDrawer.PopulateItemScroller(ItemCellHandling,
			!m_SubStateData.ShowUnowned && m_SubStateData.m_GetMoreCellIdx > -1
				? m_SubStateData.m_GetMoreCellIdx + 1 : m_SubStateData.m_ItemScrollerCellData.Count,
			keepPos);
	}

	private void ItemCellHandling(EnhancedScrollerCellView cellView, int index)
	{
		if (cellView is EditApartmentItemCell itemCell)
		{
			itemCell.Setup(m_SubStateData.m_ItemScrollerCellData[index]);
		}
	}

	private void OnItemCellBeginDrag(IItemPickerItem item, PointerEventData data)
	{
		m_Panel.ShopItemDrawer.ItemScrollRectOnBeginDrag(data);
	}

	/// <summary>
	/// Dragging an owned item outside the drawer's bottom bar hands it to the scene, or opens the
	/// popup if its feature requirements are not met. In both cases the scroller drag is ended. Any
	/// other drag scrolls the drawer.
	/// </summary>
	private void OnItemCellDrag(IItemPickerItem item, PointerEventData data)
	{
		if (item != null && Services.User.IsItemOwned(item) && 
		    !m_Panel.ShopItemDrawer.IsDraggedWithinBottomBar(data))
		{
			LogService.Log("Item Dragged Over Bottom Bar");

			if (item.AreFeatureRequirementsMet())
			{
				if (item is ShopItem shopItem)
				{
					OnItemDraggedOnScene(shopItem, data);
				}
				else
				{
					LogService.LogError(
						$"Edit apartment requires a shop item: {item.ID}");
				}
			}
			else if (m_NotSupportedPopup == null)
			{
				m_NotSupportedPopup = PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm,
					string.Empty,
					Brivator.Localisation.GetText("ItemNotSupported_Message"),
					OnItemNotSupportedCallback);
			}

			OnItemCellEndDrag(item, data);
		}
		else
		{
			m_Panel.ShopItemDrawer.ItemScrollRectOnDrag(data);
		}
	}

	private void OnItemNotSupportedCallback()
	{
		m_NotSupportedPopup = null;
	}

	private void OnItemCellEndDrag(IItemPickerItem item, PointerEventData data)
	{
		m_Panel.ShopItemDrawer.ItemScrollRectOnEndDrag(data);
	}

	/// <summary>
	/// An unowned item that is not hidden opens the item picker over every cell after the get-more
	/// cell, or over the whole list when there is none. An owned item goes to the subclass hook.
	/// The get-more cell has no shop item, so clicking it toggles the unowned section.
	/// </summary>
	private void OnItemClicked(IItemPickerItem iItem)
	{
		if (iItem is ShopItem shopItem)
		{
			if (!Services.User.IsItemOwned(shopItem))
			{
				if (shopItem.Hidden)
				{
					return;
				}

				int startIndex = m_SubStateData.m_GetMoreCellIdx + 1;
				List<ShopItem> listOfShopItems =
					new(m_SubStateData.m_ItemScrollerCellData.Count - startIndex);
				for (; startIndex < m_SubStateData.m_ItemScrollerCellData.Count; startIndex++)
				{
					if (m_SubStateData.m_ItemScrollerCellData[startIndex].Item is ShopItem nextShopItem)
					{
						listOfShopItems.Add(nextShopItem);
					}
				}

				Services.PurchaseManager.SetMetricData(PurchaseManager.eScope.EditApartment);
				var itemPicker = ShopMultiItemViewItemPickerGenerator.GenerateShopData(listOfShopItems, null, true);

				// don't show the item picker button top bar, we'll return anyway
				Services.UIManager.TopBarManager.ToggleVisiblity("IP", false);

				// Preselects the clicked item in the picker. OnResume refreshes the lists after
				// the picker state is popped.
				ItemPickerExternalHandler.SetSelected(new List<string> { shopItem.ID });

				// Suspend current state and push new state.
				Services.GameStateManager.Push<State_ItemPicker>(itemPicker);
			}
			else
			{
				OnOwnedItemClicked(shopItem);
			}
		}
		else
		{
			m_SubStateData.ShowUnowned = !m_SubStateData.ShowUnowned;
			RefreshItemScroller(true);
		}
	}

	/// <summary>
	/// Owned items sort before unowned ones, and owned items sort by name, ignoring case. Two
	/// unowned items compare as equal, so their relative order after List.Sort is not fixed.
	/// </summary>
	private static int ShopItemComparison(ShopItem item1, ShopItem item2)
	{
		bool item1IsOwned = Services.User.IsItemOwned(item1);
		bool item2IsOwned = Services.User.IsItemOwned(item2);
		if (item1IsOwned == item2IsOwned)
		{
			return item1IsOwned
				? string.Compare(item1.Name, item2.Name, StringComparison.OrdinalIgnoreCase) : 0;
		}

		return item1IsOwned ? -1 : 1;
	}

	/// <summary>
	/// With the search field open, this closes it. Otherwise it opens the field if the search
	/// category is already selected, or switches to the search category when that category is
	/// listed.
	/// </summary>
	private void OnExpandSearchPressed()
	{
		if (m_SubStateData.m_Panel.ShopItemDrawer.SearchExpanded)
		{
			m_Panel.ShopItemDrawer.ExpandSearchButton(false);
		}
		else
		{
			if (m_SubStateData.m_SelectedCategory.Id == SEARCHED_ITEMPICKER_ID)
			{
				m_Panel.ShopItemDrawer.ExpandSearchButton(true);
			}
			else
			{
				var category = m_SubStateData.m_CategoryScrollerCellData.Find(x => x.m_Category.Id == SEARCHED_ITEMPICKER_ID);
				if (category != null)
				{
					ChangeCategoryAsync(category.m_Category);
				}
			}
		}
	}

	private void Search(string queryString)
	{
		// Trims the query and searches only when validation against the previous results reports
		// NoFailure.
		queryString = SwagSE.TrimSearchTerm(queryString);
		if (SwagSE.ValidateSearch(queryString, m_SubStateData.m_SearchResults) == SwagSE.eDenialType.NoFailure)
		{
			SwagSE.SwagSearch(queryString, OnSearchFinished, SearchType);
		}
	}

	private void OnSearchFinished(SwagSE.SearchResult results)
	{
		// search may have been truned off while searching was still in progress
		if (!SwagSE.IsEnabled)
		{
			// If search was switched off mid-query, the search UI is closed and the category list
			// is rebuilt without the search category. The method then continues on to handle the
			// results.
			if (m_Panel.ShopItemDrawer.SearchExpanded)
			{
				m_Panel.ShopItemDrawer.ExpandSearchButton(false);
				GenerateCategoryList();
				EnterCategory();
			}
			m_Panel.ShopItemDrawer.ShowSearchOption(false);
		}
		// this is in case a blank search is submitted after success
		// search will cancel, but we don't want to show a failure message
		else if (SwagSE.SearchCancelled || SwagSE.SearchInProgress)
		{
			return;
		}

		// A valid result replaces the stored one and rebuilds the item list. The "no items" text
		// shows when the count is 0, and any invalid or null result shows the failure message.
		if (results != null && results.IsValid)
		{
			m_SubStateData.m_SearchResults = results;
			m_Panel.ShopItemDrawer.ExpandSearchButton(false);

			GenerateItemListAsync(() =>
			{
				RefreshItemScroller(false);
				m_Panel.ShopItemDrawer.ShowNoItemText(results.Count == 0);
			});
		}
		else
		{
			SwagSE.DisplaySearchFailure();
		}
	}

	private void CancelSearch()
	{
		SwagSE.CancelSwagSearch();
		m_Panel.ShopItemDrawer.ExpandSearchButton(false);
	}

	/// <summary>
	/// Clears the stored results and resets the search UI. If the search category is selected, its
	/// list is rebuilt, and with no results it becomes empty.
	/// </summary>
	private void ResetSearch()
	{
		// Reset Search when Entering Apartment
		CancelSearch();
		m_Panel.ShopItemDrawer.ResetSearchInputField();
		m_Panel.ShopItemDrawer.ShowNoItemText(false);
		m_SubStateData.m_SearchResults = null;
		if (m_SubStateData.m_SelectedCategory != null && 
		    m_SubStateData.m_SelectedCategory.Id == SEARCHED_ITEMPICKER_ID)
		{
			GenerateItemListAsync(() =>
			{
				RefreshItemScroller(false);
			});
		}
	}

	private void OnSearchInputSubmit(string text)
	{
		Search(text);
	}

	private void OnSearchInputChanged(string text)
	{
		var denial = ValidSearchQuery(text);
		// The search button stays active for a new query and for a repeat of the last matched
		// query. It is disabled for empty or whitespace-only text.
		m_Panel.ShopItemDrawer.SetSearchButtonInteractable(denial is SwagSE.eDenialType.NoFailure or SwagSE.eDenialType.MatchedSearch);
	}
	
	private SwagSE.eDenialType ValidSearchQuery(string query)
	{
		query = query.Trim();

		if (string.IsNullOrEmpty(query))
		{
			return SwagSE.eDenialType.EmptyField;
		}

		if (m_SubStateData.m_SearchResults != null && m_SubStateData.m_SearchResults.IsSearchMatch(query))
		{
			return SwagSE.eDenialType.MatchedSearch;
		}

		return SwagSE.eDenialType.NoFailure;
	}

	/// <summary>
	/// The bar is hidden when there is no zone or the zone's room has no budget. When adding, the
	/// bar goes from the current percent to the percent with the object. When removing, it goes to
	/// the current percent from the percent without the object, or without the whole zone when no
	/// object is given. For example, current 60 and a zone share of 20 give 40 to 60.
	/// </summary>
	protected void UpdateFillBar(ApartmentZone zone, PlacementObject placementObject, bool isAdding)
	{
		if (zone == null)
		{
			m_Panel.ShowFillBar(false);
			return;
		}

		var zoneBudget = Services.Apartment.GetRoomBudget(zone.GetRoomIndex());
		if (zoneBudget == null)
		{
			m_Panel.ShowFillBar(false);
			return;
		}

		m_Panel.ShowFillBar(true);

		var currentPercent = zoneBudget.GetCurrentBudgetPercent();
		var resultPercent = zoneBudget.GetBudgetPercentWithObject(placementObject);

		var fromPercent = currentPercent;
		var toPercent = resultPercent;

		if (isAdding)
		{
			// An object that already belongs to this zone sets the target to 0.
			if (placementObject != null && zone == placementObject.m_PlacementZone)
			{
				toPercent = 0;
			}
		}
		else
		{
			toPercent = currentPercent;

			if (placementObject == null)
			{
				var zoneCurrentPercent = zone.GetZoneCurrentBudgetPercent();
				fromPercent = currentPercent - zoneCurrentPercent;
			}
			else
			{
				fromPercent = zoneBudget.GetBudgetPercentWithoutObject(placementObject);
			}
		}

		m_Panel.UpdateFillBar(fromPercent, toPercent);
	}

	/// <summary>
	/// Stores the mode and reapplies RefreshApartment, because the thumbsticks depend on the mode.
	/// It then switches the placement camera's controls, re-enters the current room and activates
	/// the matching live camera.
	/// </summary>
	private void SetCameraControl(bool legacy)
	{
		m_SubStateData.m_LegacyCameraMode = legacy;

		RefreshApartment();

		m_SubStateData.m_PlacementCamera.EnableLegacyControls(m_SubStateData.m_LegacyCameraMode);
		m_SubStateData.m_PlacementCamera.EnterRoom(m_SubStateData.m_CurrentRoomIndex);

		if (m_SubStateData.m_LegacyCameraMode)
		{
			Services.CameraManager.SetLiveSpaceEditingOldCamera(m_SubStateData.m_CurrentRoomIndex);
		}
		else
		{
			Services.CameraManager.SetLiveSpaceEditingCamera(m_SubStateData.m_CurrentRoomIndex);
		}
	}

	protected void EnableScreenCameraControl(bool state)
	{
		m_ScreenCameraControlEnabled = state;

		if (state)
		{
			// Records the mouse position at the moment control is enabled.
			m_InitialMousePosition = Input.mousePosition;
		}
	}

	/// <summary>
	/// Runs each frame. Mouse deltas are scaled by frame time and by (1 + orbit sensitivity), and
	/// clamped to unit length. Keyboard panning is applied every frame, and orbiting only while a
	/// mouse button is held and screen control is enabled.
	/// </summary>
	private void ScreenCameraControl()
	{
		bool left = Input.GetMouseButton(0);
		bool right = Input.GetMouseButton(1);

		// Mouse movement (Unity splits the mouse movement delta to two axis' as opposed to having just one 
		// value, so get the appropriate variable)
		float mouseMoveX = Input.GetAxis("Mouse X") * Time.deltaTime;
		float mouseMoveY = Input.GetAxis("Mouse Y") * Time.deltaTime;

		// Mouse sensitivity
		GetMouseSensitivity();

		// For example, an axis value of 2 at a deltaTime of 0.02 with sensitivity 0.5 gives 0.04 ×
		// 1.5 = 0.06 on that axis.
		Vector2 look = new Vector2(
			mouseMoveX + mouseMoveX * LifeSettings.MouseOrbitSensitivity,
			mouseMoveY + mouseMoveY * LifeSettings.MouseOrbitSensitivity);

		// If the mouse move is larger than a single pixel, make the move constant by normalizing it
		if (look.sqrMagnitude > 1)
		{
			look = look.normalized;
		}

		var kbdPan = GetKeyboardMovement();
		// Scales the pan by (1 + 1000 × sensitivity). For example, a sensitivity of 0.001 doubles
		// the movement.
		kbdPan += kbdPan * 1000 * LifeSettings.KbdPanSensitivity;

		TranslatePlacementCamera(kbdPan);

		// Orbit mode
		if ((left || right) && m_ScreenCameraControlEnabled)
		{
			RotatePlacementCamera(look);
		}
	}

	private static float GetMouseSensitivity()
	{
		// Maps the setting to t = (s + 1) × 0.1. Mathf.Lerp clamps t to the range 0 to 1, so s = 4
		// gives 1.0005 and any s of 9 or more gives 2.
		float effectiveMouseSensitivity = (LifeSettings.MouseOrbitSensitivity + 1) * 0.1f; 
		return Mathf.Lerp(MinCameraMouseMoveSensitivity, MaxCameraMouseMoveSensitivity,
			effectiveMouseSensitivity);
	}

	private void TranslatePlacementCamera(Vector3 delta)
	{
		m_SubStateData.m_PlacementCamera.Translate(delta);
	}

	private void TranslatePlacementCamera2D(Vector2 delta)
	{
		// Thumbstick y becomes forward movement on z, with no vertical component.
		m_SubStateData.m_PlacementCamera.Translate(new Vector3(delta.x, 0, delta.y));
	}

	private void RotatePlacementCamera(Vector2 delta)
	{
		m_SubStateData.m_PlacementCamera.Rotate(delta);
	}

	/// <summary>
	/// If the local category is not listed yet, the category list is rebuilt and redrawn in place,
	/// and the method returns. If the category is listed and selected, its items are reloaded.
	/// </summary>
	protected virtual void OnLocalGolemAssetsRefreshed(List<ShopItem> shopItems)
	{
		var localCat = m_SubStateData.m_CategoryScrollerCellData.Find(x => 
		                                                                   x.m_Category.Id == LOCAL_GOLEM_ITEMPICKER_ID);
		if (localCat == null)
		{
			GenerateCategoryList();
			RefreshCategoryScroller(true);
			return;
		}

		if (m_SubStateData.m_SelectedCategory.Id == LOCAL_GOLEM_ITEMPICKER_ID)
		{
			GenerateItemListAsync(() =>
			{
				RefreshItemScroller(true);
			});
		}
	}

	protected virtual void OnLocalGolemAssetsRefreshFailed()
	{
		// After a failed refresh, the selected local category is reloaded from whatever items the
		// injector still holds.
		if (m_SubStateData.m_SelectedCategory.Id == LOCAL_GOLEM_ITEMPICKER_ID)
		{
			GenerateItemListAsync(() =>
			{
				RefreshItemScroller(true);
			});
		}
	}

	/// <summary>
	/// W, S, A and D move on the horizontal plane, Q moves up and E moves down. Opposite keys
	/// cancel, and the result is not normalised, so W with D gives a length of about 1.41. The
	/// result is zero while keyboard control is disabled.
	/// </summary>
	public static Vector3 GetKeyboardMovement()
	{
		Vector3 move = Vector3.zero;

		if (!Services.CameraManager.KeyboardEnabled)
		{
			return move;
		}

		if (UnityEngine.Input.GetKey(KeyCode.W))
		{
			move += Vector3.forward;
		}

		if (UnityEngine.Input.GetKey(KeyCode.S))
		{
			move += Vector3.back;
		}

		if (UnityEngine.Input.GetKey(KeyCode.A))
		{
			move += Vector3.left;
		}

		if (UnityEngine.Input.GetKey(KeyCode.D))
		{
			move += Vector3.right;
		}

		if (UnityEngine.Input.GetKey(KeyCode.Q))
		{
			move += Vector3.up;
		}

		if (UnityEngine.Input.GetKey(KeyCode.E))
		{
			move += Vector3.down;
		}

		return move;
	}

	/// <summary>
	/// Recomputes each button's state on the shared cell data before handing the list to the panel,
	/// so overrides take effect on every layout refresh.
	/// </summary>
	protected void RefreshSideButtonList()
	{
		var sideButtons = m_SubStateData.m_SideButtonData;
		for (int i = 0; i < sideButtons.Count; ++i)
		{
			sideButtons[i].m_Enabled = IsSideButtonEnabled(sideButtons[i].m_Id);
			sideButtons[i].m_Interactable = IsSideButtonInteractable(sideButtons[i].m_Id);
			sideButtons[i].m_OnPressedEvent = OnSideButtonClicked;
		}

		m_Panel.PopulateSideButtons(sideButtons);
	}

	/// <summary>
	/// The item-picker button is disabled for the Petkin, search, wall-hanging, wall and floor
	/// decoration, and local categories, and enabled for all others.
	/// </summary>
	protected void SetItemPickerCategoryButton(ItemPickerCategory category)
	{
		switch (category.Id)
		{
			case PETKIN_ITEMPICKER_ID:
			case SEARCHED_ITEMPICKER_ID:
			case WALL_HANGING_ITEMPICKER_ID:
			case DECORATE_WALLS_ITEMPICKER_ID:
			case DECORATE_FLOORS_ITEMPICKER_ID:
			case LOCAL_GOLEM_ITEMPICKER_ID:
				m_SubStateData.m_Panel.SetItemPickerButtonInteractable(false);
				break;

			default:
				m_SubStateData.m_Panel.SetItemPickerButtonInteractable(true);
				break;
		}
	}
}
