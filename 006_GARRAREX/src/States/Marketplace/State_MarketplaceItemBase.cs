/*
 * Runs a paged marketplace item listing for the editable avatar held by an attached
 * MarketplaceDataHolder: it pushes the items panel, fetches pages of MarketplaceItem records by
 * tag, sort and offset, and equips or removes items when a cell is picked. AttachData must run
 * before OnEnter, which reads the holder's avatar at once. Equipped IDs are collected into
 * ItemPickerExternalHandler.Selected, which drives cell highlighting and which item a refresh
 * snaps to. Camera focus follows the selected item's subcategory through named focus settings,
 * unless the user has zoomed out by hand. The last applied focus is static, so it is shared by
 * every instance of this state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AvakinBody;
using Castle.Core.Internal;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Inventory.Interfaces;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using States.ItemPicker;
using Ugc.Core;
using Ugc.Marketplace;
using Object = UnityEngine.Object;

namespace States.Marketplace
{
	public class State_MarketplaceItemBase : State
	{
		/// <summary>
		/// Fixed state Id assigned in the constructor.
		/// </summary>
		private const string IdKey = "State_MarketplaceItemBase";
		private const string InvalidCameraKey = "_INVALID";
		private const string FemaleTag = "GENDER_female";
		private const string MaleTag = "GENDER_male";

		/// <summary>
		/// Outer marketplace panel, fetched rather than pushed; this state never pops it.
		/// </summary>
		private UI.Overhaul.Panel.Marketplace.Panel_Marketplace _panelMarketplace;
		private UI.Overhaul.Panel.Marketplace.Panel_MarketplaceItems _panelMarketplaceItems;
		private ItemPickerItemWindow _itemWindow;
		private MarketplaceDataHolder _marketplaceDataHolder;
		/// <summary>
		/// Last focus setting applied, compared by reference so the same focus is not applied
		/// twice; null forces the next SetCameraMode to apply again.
		/// </summary>
		private static CameraFocusSetting m_LastFocus;
		/// <summary>
		/// Subcategory to focus on when zooming back in after a manual zoom out.
		/// </summary>
		private string m_CameraZoomLocation;
		private bool m_WasSuspended;
		private SortState _sortState;
		/// <summary>
		/// Offset of the first item on the current page, kept equal to (page - 1) * _itemLimit;
		/// with a limit of 100, page 3 uses offset 200.
		/// </summary>
		private int _itemOffset;
		private int _maxPages;
		private string _genderTag;
		private string _categoryTagName;
		private List<MarketplaceItem> _items = new List<MarketplaceItem>();
		/// <summary>
		/// Tags of the active filters, sent to the fetch together with the gender and category
		/// tags.
		/// </summary>
		private readonly HashSet<string> _filterNames = new HashSet<string>();
		/// <summary>
		/// Page size, replaced by the controller's limit in CreatePanel.
		/// </summary>
		private int _itemLimit = 100;
		private int _pageCounter = 1;
		/// <summary>
		/// Camera type passed to each focus setting, captured on entry from the active exclusive
		/// camera.
		/// </summary>
		private CameraSystem2.eCameraType m_CameraType = CameraSystem2.eCameraType.Frontend;

		public State_MarketplaceItemBase()
		{
			Id = IdKey;
		}

		/// <summary>
		/// Data that is not a MarketplaceDataHolder is ignored and leaves the previous holder in
		/// place.
		/// </summary>
		public override void AttachData(object obj)
		{
			if (obj != null)
			{
				if (obj is MarketplaceDataHolder dataHolder)
				{
					_marketplaceDataHolder = dataHolder;
				}
			}
		}

		protected override void OnEnter()
		{
			// The items panel must exist before SetupPanel, which initialises it and fills it with
			// fetched items.
			CreatePanel<UI.Overhaul.Panel.Marketplace.Panel_MarketplaceItems>();
			_panelMarketplace = UIManager.Get<UI.Overhaul.Panel.Marketplace.Panel_Marketplace>();

			// We don't overwrite the GARRAREX state as there should still be a frontend to return to
			m_CameraType = CameraManager.GetActiveExclusiveCameraType();
			// Picks the gender tag added to every fetch, so only items matching the avatar's
			// gender are listed.
			_genderTag = _marketplaceDataHolder.EditableAvakin.IsGenderFemale ? FemaleTag : MaleTag;

			// Sets _itemWindow, which InitialisePanel and the camera methods below depend on, so
			// this must run before them.
			SetupEvents();

			ItemPickerResizeHelper.OnScreenSizeChanged += OnScreenSizeChanged;

			// Cleared so the first SetCameraMode on entry applies its focus even if the same
			// setting was used before.
			m_LastFocus = null;

			InitialisePanel();
			SetupPanel();
		}
		
		protected override void OnExit()
		{
			// The screen-size handler is removed only when the items panel exists.
			if (_panelMarketplaceItems != null)
			{
				ItemPickerResizeHelper.OnScreenSizeChanged -= OnScreenSizeChanged;

				// Pop the panel
				UIManager.Pop(_panelMarketplaceItems);
			}

			//Clear _marketplaceDataHolder avakin
			Cleanup();
			ResetCameraFocusLocation();
			CleanupItemViewer();

			// When the last route still has visible children for the current data, the outer panel
			// goes back to its category menu: sorting is hidden, the item panel is cleared and the
			// camera focus is reset once the underwear toggle has updated.
			if (_marketplaceDataHolder.GetLastRoute() != null && _marketplaceDataHolder.GetLastRoute().HasVisibleChildren(this._marketplaceDataHolder.GetCurrent()))
			{
				// The last item was [head], so update/reset the left menu
				_panelMarketplace.ToggleSortFilter(false);
				_panelMarketplace.ItemPanel.HideAll();
				_panelMarketplace.ItemPanel.UpdateUnderwearToggle(_marketplaceDataHolder.EditableAvakin).ContinueWith(() =>
				{
					SetCameraMode(InvalidCameraKey);
				});
            }
		}

		/// <summary>
		/// Inside a features category the camera stays on the head with the zoom control
		/// unhighlighted; otherwise, or when forced, it resets focus and either refreshes the zoom
		/// control (forced inside features) or hides it.
		/// </summary>
		private void ResetCameraFocusLocation(bool ignoreFeaturesCheck = false)
		{
			var isFeaturesCategory = IsInsideFeaturesCategory();
			if (ignoreFeaturesCheck || !isFeaturesCategory)
			{
				SetCameraMode(InvalidCameraKey);

				if (isFeaturesCategory)
				{
					_itemWindow.UpdateZoomState();
				}
				else
				{
					_itemWindow.HideZoom();
				}
			}
			else
			{
				SetCameraMode(AvakinEnums.eSlots.head.ToString());
				_itemWindow.UpdateZoomState(false);
			}
		}

		/// <summary>
		/// Features is matched by substring of the last route's Id, and a "BodyMorph" Id counts
		/// only when asked; for example an Id containing both "Features" and "BodyMorph" gives
		/// false by default and true with includingBodyMorph.
		/// </summary>
		private bool IsInsideFeaturesCategory(bool includingBodyMorph = false)
		{
			if (_marketplaceDataHolder == null
			    || _marketplaceDataHolder.GetCurrent() == null
			    || _marketplaceDataHolder.GetCurrent().GetLast() == null)
			{
				return false;
			}

			if (!includingBodyMorph && _marketplaceDataHolder.GetCurrent().GetLast().Id.Contains("BodyMorph"))
			{
				return false;
			}

			return _marketplaceDataHolder.GetCurrent().GetLast().Id.Contains("Features");
		}

		protected override void OnResume()
		{
			// Only a resume after OnSuspend rebuilds events and panel; otherwise the flag is just
			// cleared.
			if(m_WasSuspended) 
			{
				ItemPickerResizeHelper.OnScreenSizeChanged += OnScreenSizeChanged;

				// Setup events
				SetupEvents();

				_panelMarketplaceItems.Show(false);
				
				// Clears the cached focus so the panel setup can re-apply it after returning from
				// another state.
				ResetFocus();
				// Resetup the panel
				SetupPanel(isResume:true);
			}
			m_WasSuspended = false;
		}

		protected override void OnSuspend()
		{
			// Resumes rely on this flag to know the handler and panel need restoring.
			m_WasSuspended = true;
			ItemPickerResizeHelper.OnScreenSizeChanged -= OnScreenSizeChanged;
			_panelMarketplaceItems.Hide(false, false);
		}

		protected override void OnReset()
		{
			// Resets the avatar, then rebuilds the panel; the refetch still happens only when no
			// filter is active.
			Cleanup();
			InitialisePanel();
			SetupPanel();
		}

		private void CreatePanel<T>() where T : UI.Overhaul.Panel.Marketplace.Panel_MarketplaceItems
		{
			// Create new Item Picker Panel
			_panelMarketplaceItems = UIManager.Push<T>();
			_panelMarketplaceItems.OnItemSelected = OnItemSelected;
			_panelMarketplaceItems.OnPrevPressed = OnPagePrev;
			_panelMarketplaceItems.OnNextPressed = OnPageNext;
			// Page size comes from the controller, so paging offsets always step by the server's
			// limit.
			_itemLimit = Services.UgcMarketplaceController.GetItemPageLimit();
		}

		private void SetupEvents()
		{
			_itemWindow = _panelMarketplace.ItemPanel;
			// Assigned on each setup because the window belongs to the outer panel, which other
			// states can also wire up.
			_itemWindow.OnZoom = OnZoom;
		}

		private void InitialisePanel()
		{
			_itemWindow.Initialise();
		}

		private void SetupPanel(bool isResume = false)
		{
			ItemPickerData currentMonad = _marketplaceDataHolder.GetCurrent();
			_panelMarketplaceItems.Initialise(_marketplaceDataHolder);
			// Falls back to the localised "ItemPicker_NoItems" text when the current data has no
			// text of its own.
			_panelMarketplaceItems.SetNoItemText(!string.IsNullOrEmpty(currentMonad.NoItemsText) ? currentMonad.NoItemsText : Localisation.GetText("ItemPicker_NoItems"));

			_panelMarketplace.ChangeTitleState(currentMonad.TitleState);

			//update cat selected id's based on what's currently selected in avakin
			//skip if selected set by external handler (like inventory)
			if (!currentMonad.SelectedSetExternally)
			{
				UpdateSelected();
			}
			// The external-selection flag is one-shot: it is cleared here so the next setup
			// recomputes the selection from the avatar.
			currentMonad.SelectedSetExternally = false; // update flag

			SetCurrentTitle();

			// Dont reset the filters when resuming from suspend
			if (!_filterNames.IsNullOrEmpty() | isResume)
			{
				return;
			}

			UIManager.PushSpinner("LoadingItems");
			// Category tag for the current route, kept for later page, sort and filter fetches.
			_categoryTagName = Services.UgcMarketplaceController.GetCategoryTagName(_marketplaceDataHolder.GetLastRoute());

			// Filter tags come first, then gender and category, so every query is narrowed by all
			// three.
			var tags = new List<string>(_filterNames)
			{
				_genderTag,
				_categoryTagName
			};
			
			Services.UgcMarketplaceController.FetchItems(tags, _sortState, _itemLimit, _itemOffset).ContinueWith(items =>
			{
				_items = items;
				GetItems(items);
				
				// Sort and filter controls are shown only when this first page returned items.
				if (items.Count > 0)
				{
					_panelMarketplace.ToggleSortFilter();
				}

				// Max pages is read after the fetch, so it reflects the query just made.
				_maxPages = Services.UgcMarketplaceController.GetMaxPages();
				_panelMarketplaceItems.UpdatePageCount(_pageCounter, _maxPages);
				
				UIManager.PopSpinner("LoadingItems");
			});
		}

		/// <summary>
		/// Priority follows the order of the selected IDs, not the listing order: with selected IDs
		/// ["b", "a"] and items [a, b], item b is returned. Returns null when nothing selected is
		/// on this page.
		/// </summary>
		private static MarketplaceItem GetFirstSelectedItem(List<MarketplaceItem> items)
		{
			if (ItemPickerExternalHandler.Selected is { Count: > 0 })
			{
				for (int i = 0; i < ItemPickerExternalHandler.Selected.Count; i++)
				{
					var selectedItem = items.Find(d => d.ID == ItemPickerExternalHandler.Selected[i]);
					if (selectedItem != null)
					{
						return selectedItem;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// The snap type of the current data decides what happens after the grid fills: focus on
		/// the first selected item, keep the current item, equip the first selected item, or just
		/// reset the camera.
		/// </summary>
		private void GetItems(List<MarketplaceItem> items)
		{
			_panelMarketplaceItems.RefreshItems(items, ItemPickerExternalHandler.Selected);

			switch (_marketplaceDataHolder.GetCurrent().Snap)
			{
				case ItemPickerData.SnapType.SnapToFirst:
				{
					// SnapToFirst makes the first selected listed item current, then focuses on it
					// and scrolls the grid to it.
					State_Marketplace.CurrentItem = GetFirstSelectedItem(items);
					if (State_Marketplace.CurrentItem != null)
					{
						UgcItemController.GetItem(State_Marketplace.CurrentItem.ID).ContinueWith(ugcItem =>
						{
							if (ugcItem is IEquipmentItem equipmentItem)
							{
								// With no manual zoom out the camera goes to the item's
								// subcategory; after one, outside features, the subcategory is
								// only stored and the camera stays zoomed out; inside features
								// only the zoom control changes.
								if (!ItemPickerExternalHandler.ManuallyZoomedOut)
								{
									OnZoom(equipmentItem.GetActualSubcategory());
								}
								else if (!IsInsideFeaturesCategory())
								{
									m_CameraZoomLocation = equipmentItem.GetActualSubcategory();
									OnZoom(false);
								}
								else
								{
									_itemWindow.UpdateZoomState(false);
								}

								_itemWindow.UpdateWithItem(State_Marketplace.GetItemType(), equipmentItem);
							}

							var index = items.IndexOf(State_Marketplace.CurrentItem);
							_panelMarketplaceItems.JumpToItem(index);
							_panelMarketplace.ToggleDetailsInfoBtn();
						});
					}
					else
					{
						ResetCameraFocusLocation();
					}
					break;
				}
				case ItemPickerData.SnapType.SelectFirst:
				{
					// SelectFirst keeps whatever current item is already set and only refreshes
					// the camera and item window for it.
					if (State_Marketplace.CurrentItem != null)
					{
						UgcItemController.GetItem(State_Marketplace.CurrentItem.ID).ContinueWith(ugcItem =>
						{
							if (ugcItem is IEquipmentItem equipmentItem)
							{
								if (!ItemPickerExternalHandler.ManuallyZoomedOut)
								{
									OnZoom(equipmentItem.GetActualSubcategory());
								}
								else if (!IsInsideFeaturesCategory())
								{
									m_CameraZoomLocation = equipmentItem.GetActualSubcategory();
									OnZoom(false);
								}
								else
								{
									_itemWindow.UpdateZoomState(false);
								}

								_itemWindow.UpdateWithItem(State_Marketplace.GetItemType(), equipmentItem);
							}

							_panelMarketplace.ToggleDetailsInfoBtn();
						});
					}
					else
					{
						ResetCameraFocusLocation();
					}
					break;
				}
				case ItemPickerData.SnapType.EquipFirst:
				{
					// EquipFirst clears the current item first, so OnItemSelected treats the first
					// selected item as a new pick and equips it.
					State_Marketplace.CurrentItem = null;

					var item = GetFirstSelectedItem(items);
					if (item != null)
					{
						UgcItemController.GetItem(item.ID).ContinueWith(ugcItem =>
						{
							if (ugcItem is IEquipmentItem equipmentItem)
							{
								if (!ItemPickerExternalHandler.ManuallyZoomedOut)
								{
									OnZoom(equipmentItem.GetActualSubcategory());
								}
								else if (!IsInsideFeaturesCategory())
								{
									m_CameraZoomLocation = equipmentItem.GetActualSubcategory();
									OnZoom(false);
								}
								else
								{
									_itemWindow.UpdateZoomState(false);
								}

								// Scrolling waits for the equip to finish so the grid jumps after
								// the cells have refreshed.
								OnItemSelected(item)
									.ContinueWith(() =>
									{
										var index = items.IndexOf(item);
										_panelMarketplaceItems.JumpToItem(index);
									});

								_panelMarketplace.ToggleDetailsInfoBtn();
							}
						});
					}
					else
					{
						ResetCameraFocusLocation();
					}
					break;
				}
				default: // none or snap even if no item found
					ResetCameraFocusLocation();
					break;
			}

		}

		private void OnScreenSizeChanged()
		{
			_panelMarketplaceItems.OnScreenSizeChanged();
		}

		private void CleanupItemViewer()
		{
			// Brings back and stills the avatar before the item viewer is cleared and hidden.
			_marketplaceDataHolder.EditableAvakin.Controller.gameObject.SetActive(true);
			_marketplaceDataHolder.EditableAvakin.Controller.StopActionAnimation();

			ResetItemViewer();
		}

		protected void Cleanup()
		{
			// Resets the avatar held by the data holder, then hides the item viewer only when the
			// Main service exists.
			_marketplaceDataHolder.EditableAvakin.Reset();
			if (GARRAREX.Services.Ref.Main.Exists)
			{
				GARRAREX.Services.Main.ItemViewer.Cleanup();
				GARRAREX.Services.Main.ItemViewer.gameObject.SetActive(false);
			}

			_marketplaceDataHolder.EditableAvakin.Controller.gameObject.SetActive(true);
			_marketplaceDataHolder.EditableAvakin.Controller.StopActionAnimation();
		}

		private void ResetItemViewer()
		{
			// Unlike Cleanup, the viewer is deactivated only when it is active in the hierarchy.
			if (GARRAREX.Services.Ref.Main.Exists)
			{
				GARRAREX.Services.Main.ItemViewer.Cleanup();
				if (GARRAREX.Services.Main.ItemViewer.gameObject.activeInHierarchy)
				{
					GARRAREX.Services.Main.ItemViewer.gameObject.SetActive(false);
				}
			}
		}


		/// <summary>
		/// Zooms to a named slot and clears the manual zoom-out flag, so later selections will
		/// focus on their subcategory again.
		/// </summary>
		private void OnZoom(string location)
		{
			ItemPickerExternalHandler.SetManuallyZoomedOut(false);
			m_CameraZoomLocation = location;
			SetCameraMode(location);
			_itemWindow.UpdateZoomState(false);
		}

		/// <summary>
		/// Zooming in stops the twitch animation and returns to the stored location. Zooming out
		/// plays it, sets the manual flag and clears the cached focus so the forced reset below
		/// always reapplies.
		/// </summary>
		private void OnZoom(bool zoomIn)
		{
			if (zoomIn)
			{
				_marketplaceDataHolder.EditableAvakin.Controller.ToggleTwitchPlaying(false);
				ItemPickerExternalHandler.SetManuallyZoomedOut(false);
				SetCameraMode(m_CameraZoomLocation);
			}
			else
			{
				_marketplaceDataHolder.EditableAvakin.Controller.ToggleTwitchPlaying(true);
				ItemPickerExternalHandler.SetManuallyZoomedOut(true);

				ResetFocus();
				ResetCameraFocusLocation(true);

				if (IsInsideFeaturesCategory())
				{
					// Inside features the next zoom in goes to the head instead of the last item's
					// slot.
					m_CameraZoomLocation = AvakinEnums.eSlots.head.ToString();
				}
			}
			_itemWindow.UpdateZoomState(!zoomIn);
		}

		/// <summary>
		/// Without a manual zoom out, a non-null item moves the camera to its subcategory and null
		/// resets the focus. With one, outside features, the subcategory is only stored for a later
		/// zoom in and the camera is reset; inside features nothing changes.
		/// </summary>
		private void SetCameraMode(IEquipmentItem item)
		{
			if (!ItemPickerExternalHandler.ManuallyZoomedOut)
			{
				if (item != null)
				{
					// The subcategory is stored as the zoom location and used as the focus setting
					// name.
					var subcat = m_CameraZoomLocation = item.GetActualSubcategory();
					_itemWindow.UpdateZoomState(false);
					SetCameraMode(subcat);
				}
				else
				{
					ResetCameraFocusLocation();
				}
			}
			else
			{
				if (!IsInsideFeaturesCategory())
				{
					if (item != null)
					{
						var subcat = item.GetActualSubcategory();
						m_CameraZoomLocation = subcat;
					}

					SetCameraMode(InvalidCameraKey);
					if (item != null)
					{
						_itemWindow.UpdateZoomState();
					}
					else
					{
						_itemWindow.HideZoom();
					}
				}
			}
		}

		private static void ResetFocus()
		{
			m_LastFocus = null;
		}

		private void SetCameraMode(string name)
		{
			// Focus settings are matched by exact name; a name with no match applies nothing and
			// just clears the cached focus.
			var newCamera = EAConstants.ItemPickerSettings.Find(x => x.Name.Equals(name));
			if (newCamera != null)
			{
				if (m_LastFocus == null || !ReferenceEquals(m_LastFocus, newCamera))
				{
					m_LastFocus = newCamera;
					newCamera.SetCameraFocus(m_CameraType, CameraFocusSetting.eFocus.ItemPicker);
				}
			}
			else
			{
				m_LastFocus = null;
			}
		}

		private void OnItemSelected(ItemPickerItemCell item)
		{
			// Fire-and-forget wrapper for the grid callback; only MarketplaceItem data is acted
			// on.
			OnItemSelected(item.Data).Forget();
		}

		private async UniTask OnItemSelected(IItemPickerItem iItem)
		{
			if (iItem is MarketplaceItem item)
			{
				// The spinner covers the whole equip, which awaits several item lookups before it
				// is popped at the end.
				UIManager.PushSpinner("SelectingItem");

				// ANALYTICS
				MarketplaceMetrics.MarketplaceListingPreviewed(item, _itemLimit, _itemOffset);
				var type = State_Marketplace.GetItemType();

				// START OF OUTFIT EQUIP
				await OnAvakinItemSelected(item);
				// END OF OUTFIT EQUIP

				UpdateSelected();
				_marketplaceDataHolder.AddRecent(item);
				await _itemWindow.UpdateUnderwearToggle(_marketplaceDataHolder.EditableAvakin);
				// Mark Grid cell as selected
				_panelMarketplaceItems.RefreshCells(ItemPickerExternalHandler.Selected);

				var ugcItem = await UgcItemController.GetItem(item.ID);
				_itemWindow.UpdateWithItem(type, ugcItem);

				// Execute marketplace on select item callback
				_marketplaceDataHolder.OnItemSelected(item, ItemPickerExternalHandler.Selected);
				UIManager.PopSpinner("SelectingItem");
			}
		}

		/// <summary>
		/// Picking an item that is not in its slot equips it and makes it current. Picking one
		/// already in its slot removes it when its category allows, or just makes it current. The
		/// camera then follows the result, with null after a removal.
		/// </summary>
		private async UniTask OnAvakinItemSelected(MarketplaceItem mItem)
		{
			var ugcItem = await UgcItemController.GetItem(mItem.ID);
			if (ugcItem is not IEquipmentItem item)
			{
				LogService.LogError(ZString.Concat("Selected item is not a UGC outfit item: ", mItem.ID));
				return;
			}

			_marketplaceDataHolder.EditableAvakin.Controller.gameObject.SetActive(true);
			_marketplaceDataHolder.EditableAvakin.Controller.StopActionAnimation();
			ResetItemViewer();

			string subcat = item.GetActualSubcategory();

			//check if clicking currently equipped item
			var forceResubmit = false;
			// forceResubmit is set only when the data asks to always select, the item is already
			// in its slot and it is not the current item, so re-picking the current item can still
			// toggle it off.
			if (_marketplaceDataHolder.GetCurrent().AlwaysTryAndSelect)
			{
				//currently checking force resubmit because of cape bug: unequip view cape disables
				if ( _marketplaceDataHolder.EditableAvakin.AlreadyEquippedModifiable(item, subcat))
				{
					//exempt if currently seleced item is the same as the item clicked, since it is already equipped.
					var exempt = State_Marketplace.CurrentItem == null || State_Marketplace.CurrentItem.ID != item.ID;
					forceResubmit = exempt;
				}
			}

			// May drop an unowned preview from another slot before the new item is equipped.
			await AvakinCheckForUnownedRemoval(item);

			// If already equipped, remove (unless allways try to select is on)
			// then if remove all, remove item completely
			var defaultItemDetails = _marketplaceDataHolder.EditableAvakin.ModifiableConfig.TryGetDetails(subcat);
			// Equips when the item is not in its slot, when the slot has no active item, or when
			// resubmission is forced.
			if (!_marketplaceDataHolder.EditableAvakin.AlreadyEquippedModifiable(item, subcat) || !defaultItemDetails.HasActiveItem
			    || forceResubmit)
			{
				State_Marketplace.CurrentItem = mItem;

				await _marketplaceDataHolder.EditableAvakin.Equip(item, subcat, true);

				Equip(item);
			}
			else
			{
				// An item can be taken off only when its category is removable and it is not that
				// category's default item for the avatar's gender.
				if (IsItemRemovable(subcat, item))
				{
					_marketplaceDataHolder.EditableAvakin.RemoveCompletely(item);
					Unequip(item);
					State_Marketplace.CurrentItem = null;
					// Set to null so SetCameraMode resets the focus instead of zooming to the
					// removed item's slot.
					item = null;
					_itemWindow.HideZoom();
				}
				else
				{
					State_Marketplace.CurrentItem = mItem;
				}
			}

			SetCameraMode(item);
		}

		/// <summary>
		/// Restores whatever was equipped before in the removed item's slot, makes that the current
		/// item and refreshes the grid. onComplete runs even when the item is null or not
		/// equipment.
		/// </summary>
		public async UniTask OnItemRemoved(MarketplaceItem item, Action onComplete)
        {
	        IEquipmentItem equipmentItem = null;

            if (item is not null)
            {
				var ugcItem = await UgcItemController.GetItem(item.ID);
            	equipmentItem = ugcItem as IEquipmentItem;
            }
            
            if (equipmentItem is not null)
            {
                //Get the current item of the this item's slot
                var currentCategory = equipmentItem.GetActualSubcategory();

                //do a check, set item currently selected ONLY to the current cat item ONLY if selected....
                await EquipPreviousItem(currentCategory, equipmentItem);
	            Unequip(equipmentItem);
	            
				var currentCutItem = _marketplaceDataHolder.GetEquipped(currentCategory);
                // The slot's equipped item becomes current only if it is a MarketplaceItem;
                // otherwise the cast gives null.
                State_Marketplace.CurrentItem = currentCutItem as MarketplaceItem;
                UpdateSelected();
            }

			_panelMarketplaceItems.RefreshCells(ItemPickerExternalHandler.Selected);
            onComplete.AttemptInvoke();
        }

        /// <summary>
        /// When the current item is not owned, prices are shown and the new item is for a different
        /// subcategory, the current item's slot is restored to its previous item and the current
        /// item is cleared. An unowned item in the same subcategory is left for the new equip to
        /// replace.
        /// </summary>
        private async UniTask AvakinCheckForUnownedRemoval(IEquipmentItem item)
        {
	        if (State_Marketplace.CurrentItem == null || item == null) return;
	        
	        var currentCutItem = await UgcItemController.GetItem(State_Marketplace.CurrentItem.ID);
	        
	        //compare iem ID of the item and if its owned, but only (eg. cart when nothing else in cart category is)
	        if (currentCutItem is not IEquipmentItem currentItem)
	        {
		        LogService.LogError(ZString.Concat("Current item is not an equipment item: ", State_Marketplace.CurrentItem.ID));
		        return;
	        }
	        
	        var subcat = currentItem.GetActualSubcategory();
	        var itemSubcat = item.GetActualSubcategory();
	        
	        if (!Services.User.IsItemOwned(currentItem, true) && 
	            _marketplaceDataHolder.PriceDisplayType != ItemPickerData.PriceDisplay.Never && // "HidePrice"
	            subcat != itemSubcat)
	        {
		        //Get the current item of the this item's slot
		        await EquipPreviousItem(subcat, currentItem);
		        // Now equip new item
		        Unequip(currentItem);
		        State_Marketplace.CurrentItem = null;
	        }
        }

        /// <summary>
        /// Compares against the default item ID for the category, chosen by the avatar's gender.
        /// </summary>
        private bool IsItemRemovable(string itemCategory, IItemPickerItem item)
        {
            string defaultId = Brivator.AvakinConfigJson.GetDefaultItem(itemCategory, _marketplaceDataHolder.EditableAvakin.ModifiableConfig.IsFemale);
            return EAConstants.IsRemovable(itemCategory) && defaultId != item.BundleName;
        }

		/// <summary>
		/// Puts back what the holder recorded as equipped in the slot. With nothing recorded the
		/// new item is just removed. When the recorded item is already in the avatar's config it is
		/// left alone and only the new item is removed; otherwise it is re-equipped.
		/// </summary>
		private async UniTask EquipPreviousItem(string currentCategory, IEquipmentItem currentItem)
        {
	        var previousItem = _marketplaceDataHolder.GetEquipped(currentCategory);
	        if (previousItem is null)
            {
                _marketplaceDataHolder.EditableAvakin.RemoveItem(currentItem, true);
            }
	        else
	        {
		        if (previousItem is not IEquipmentItem equipmentPreviousItem)
		        {
			        LogService.LogError(ZString.Concat("Previous equipped item is not an equipment item: ", previousItem.ID));
			        return;
		        }
		        var subcat = equipmentPreviousItem.GetActualSubcategory();
                if (equipmentPreviousItem.ID != _marketplaceDataHolder.EditableAvakin.ModifiableConfig.TryGetDetails(subcat).ItemId)
                {
                    _marketplaceDataHolder.EditableAvakin.RemoveItem(currentItem);
                    // Check if it's supposed to have a colour
                    var fullUpdate = !_marketplaceDataHolder.EditableAvakin.OriginalConfig.GetColour(subcat).HasValue;
                    // Re-equip the previous item
                    await _marketplaceDataHolder.EditableAvakin.Equip(equipmentPreviousItem, subcat, fullUpdate, null).ToUniTask(PlayerLoopTiming.Update);
                    Equip(equipmentPreviousItem);
                }
                else
                {
                    _marketplaceDataHolder.EditableAvakin.RemoveItem(currentItem, true);
                }
	        }
        }

        /// <summary>
        /// With prices shown (not Always), the equip is recorded in the holder only for owned items
        /// or when prices are never shown. The buy button appears only for a UGC ID that
        /// UgcItemController.HasItem reports false for.
        /// </summary>
        private void Equip(IEquipmentItem item)
        {
	        if (item != null)
	        {
		        // Show the cost portion of the panel if we need to
		        if (_marketplaceDataHolder.PriceDisplayType != ItemPickerData.PriceDisplay.Always)
		        {
			        // Equip all items in the set when purchasing the max bundle
			        if (Services.User.IsItemOwned(item, true)
			            || _marketplaceDataHolder.PriceDisplayType == ItemPickerData.PriceDisplay.Never)
			        {
				        _marketplaceDataHolder.Equip(true, item);
			        }
		        }

		        var md = Ugc.Core.Utils.IsUgcItem(item.ID);
		        var isUgc = md && !UgcItemController.HasItem(item.ID);
		        _panelMarketplace.ToggleBuyBtn(isUgc);
		        _panelMarketplace.ToggleDetailsInfoBtn();
	        }
        }

		/// <summary>
		/// Records the removal in the holder and hides both the buy and details buttons.
		/// </summary>
		private void Unequip(IEquipmentItem item)
        {
	        if (item != null)
	        {
		        _marketplaceDataHolder.Equip(false, item);
				_panelMarketplace.ToggleBuyBtn(false);
				_panelMarketplace.ToggleDetailsInfoBtn(false);
			}
        }

        //SORT CALLBACK
		public void OnItemSort(SortState sortState)
		{
			// A new sort always returns to page 1, and refetches only when the current listing has
			// items.
			_sortState = sortState;
			_itemOffset = 0; // first page
			_pageCounter = 1;

			if (_items.Count > 0)
			{
				LoadFilteredSortedItems();
			}
		}

		//FILTER CALLBACK
		public int OnItemFilter(List<FilterData> filterList)
		{
			// Check if the filters have changed
			var largestSet = new HashSet<string>();
			foreach (var filter in filterList)
			{
				if (filter is ListFilterData listFilterData)
				{
					foreach (var element in listFilterData.Elements)
					{
						if (element.Value)
						{
							largestSet.Add(element.Key);
						}
					}
				}
			}

			// Merge the two sets, and check if it is different from the current set
			if (!_filterNames.SetEquals(largestSet))
			{
				// Update the set
				_filterNames.Clear();
				// Use the largest of the two as an optimisation
				_filterNames.UnionWith(largestSet);
				_itemOffset = 0; // first page
				_pageCounter = 1;

				// Update the list of items
				LoadFilteredSortedItems();
			}

			// Count of active filters after the update.
			return _filterNames.Count;
		}

		/// <summary>
		/// Fetches the current page with filters, gender, category and sort, also passing the
		/// current item. The spinner is popped even if the panel has closed meanwhile.
		/// </summary>
		private void LoadFilteredSortedItems()
		{
			UIManager.PushSpinner("LoadingItems");
			var tags = new List<string>(_filterNames)
			{
				_genderTag,
				_categoryTagName
			};
			Services.UgcMarketplaceController.FetchItems(tags, _sortState, _itemLimit, _itemOffset, State_Marketplace.CurrentItem).ContinueWith(items =>
			{
				_maxPages = Services.UgcMarketplaceController.GetMaxPages();
				// You can close before the items are fetched, in this case maxPages will be saved. The panel would just not refresh..
				if (_panelMarketplaceItems != null)
				{
					_items = items;
					_panelMarketplaceItems.UpdatePageCount(_pageCounter, _maxPages);
					_panelMarketplaceItems.RefreshItems(items, ItemPickerExternalHandler.Selected);
				}
				UIManager.PopSpinner("LoadingItems");
			});
		}

		//PREV PAGE
		private void OnPagePrev()
		{
			// Stays on page 1; going from page 3 to 2 with a limit of 100 moves the offset from
			// 200 to 100.
			if (_pageCounter > 1)
			{
				_pageCounter -= 1;
				_panelMarketplaceItems.UpdatePageCount(_pageCounter, _maxPages);
				_itemOffset -= _itemLimit;
				LoadFilteredSortedItems();
			}
		}

		//NEXT PAGE
		private void OnPageNext()
		{
			// Stops at the last page known from the latest fetch.
			if (_pageCounter < _maxPages)
			{
				_pageCounter += 1;
				_panelMarketplaceItems.UpdatePageCount(_pageCounter, _maxPages);
				_itemOffset += _itemLimit;
				LoadFilteredSortedItems();
			}
		}

		/// <summary>
		/// A purchase is always recorded in recent purchases; the cell's owned status is updated
		/// only when staying on this screen.
		/// </summary>
		public void OnPurchaseComplete(MarketplaceItem item, bool leavingWithItemPurchase)
		{
			Services.PurchaseManager.RecentPurchases.AddMarketplaceItem(item);

			if (!leavingWithItemPurchase)
			{
				_panelMarketplaceItems.UpdateOwnedStatus(item);
			}
		}

		//We need a method public to refetch items when a user buys something
		public void RefreshItems()
		{
			LoadFilteredSortedItems();
		}
		
		/// <summary>
		/// Goes through the avakin item list and updates which items are currently equipped
		/// </summary>
		private void UpdateSelected()
		{
			var idList = new List<string>(16);
			var details = _marketplaceDataHolder.EditableAvakin.Controller.m_AvakinConfig.Json.GetDetails();
			for (int i = 0; i < details.Count; ++i)
			{
				if (details[i].HasActiveItem)
				{
					idList.Add(details[i].ItemId);
				}
			}
			if (State_Marketplace.CurrentItem != null && !idList.Contains(State_Marketplace.CurrentItem.ID))
			{
				idList.Add(State_Marketplace.CurrentItem.ID);
			}

			ItemPickerExternalHandler.SetSelected(idList);
		}
		
		/// <summary>
		/// An override title wins; otherwise the last breadcrumb's text is used, or an empty title
		/// when there is no route.
		/// </summary>
		private void SetCurrentTitle()
		{
			if (!_marketplaceDataHolder.GetCurrent().HasOverrideTitle)
			{
				var lastBreadCrumb = _marketplaceDataHolder.GetLastRoute();
				_panelMarketplace.SetTitle(lastBreadCrumb != null ? (lastBreadCrumb).GetLocalisedText() : string.Empty);
			}
			else
			{
				_panelMarketplace.SetTitle(_marketplaceDataHolder.GetCurrent().OverrideTitle);
			}
		}
	}
}
