/*
 * Drives the marketplace category browser. AttachData stores a data holder and two callbacks, and
 * OnEnter fetches the marketplace panel, pushes the categories panel and wires up cell presses and
 * the zoom button. A pressed cell is appended to the holder's route. The grid is then either
 * refilled with the gender-filtered children of the current category, or the view-items callback
 * hands control to an item view. Camera focus and the zoom control depend on whether the current
 * category id contains "Features". The resize handler is attached on enter and resume and removed
 * on suspend and exit.
 */
using System;
using AvakinBody;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Metrics;
using Brivator;
using Ugc.Marketplace;
using UI.Overhaul.Panel.Marketplace;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using States.ItemPicker;
using GARRAREX.Utils.Extensions;
using System.Collections.Generic;
using UnityEngine;

namespace States.Marketplace
{
	public class State_MarketplaceCategories : State
	{
		private const string IdKey = nameof(State_MarketplaceCategories);
		/// <summary>
		/// Prefix joined with the last route's Key to build the title localisation key, so a key of
		/// "Hats" looks up "ItemPicker_Tag_Hats".
		/// </summary>
		private const string LocaKey = "ItemPicker_Tag_";
		/// <summary>
		/// Matched as a case-sensitive substring of the current category's last Id, not as a whole
		/// id.
		/// </summary>
		public const string FeaturesIDKey = "Features";
		/// <summary>
		/// Settings name used for camera focus whenever the head focus of the features view is not
		/// wanted.
		/// </summary>
		private const string InvalidCameraKey = "_INVALID";



		private UI.Overhaul.Panel.Marketplace.Panel_Marketplace _panelMarketplace;
		private Panel_MarketplaceCategories _panelMarketplaceCategories;
		private const ItemPickerState _itemPickerState = ItemPickerState.Marketplace;
		private MarketplaceDataHolder _marketplaceDataHolder;
		private ItemPickerItemWindow _itemWindow;
		/// <summary>
		/// Called with true at the root category, and with false deeper in or when items are shown.
		/// </summary>
		private Action<bool> _switchAvakinActive;
		private Action _onViewItems; // When the user views the items for their category


		public State_MarketplaceCategories()
		{
			Id = IdKey;
		}


		/// <summary>
		/// Anything other than a MarketplaceCategoriesConfig is ignored, and the values attached
		/// earlier stay in place. OnResume and ChangeToCategory(key) read the holder directly, so
		/// it has to be attached before the state runs.
		/// </summary>
		public override void AttachData(object obj)
		{
			if (obj != null)
			{
				var data = obj as MarketplaceCategoriesConfig;
				if (data != null)
				{
					_marketplaceDataHolder = data.dataHolder;
					_switchAvakinActive = data.switchAvakinActive;
					_onViewItems = data.onViewItems;
				}
			}
		}


		/// <summary>
		/// ChangeToCategory may call the view-items callback straight away when the stored route
		/// ends on a category with no visible children or brands are set. HideZoom runs after it,
		/// so on entry the zoom control is hidden whatever SetupZoomForCategory chose.
		/// </summary>
		protected override void OnEnter()
		{
			_panelMarketplace = Services.UIManager.Get<Panel_Marketplace>();
			_itemWindow = _panelMarketplace.ItemPanel;
			_itemWindow.OnZoom = OnZoomButtonPressed;
			_panelMarketplaceCategories = Services.UIManager.Push<Panel_MarketplaceCategories>();
			_panelMarketplaceCategories.OnCellPressed = OnCellPressed;
			ItemPickerResizeHelper.OnScreenSizeChanged += _panelMarketplaceCategories.OnScreenSizeChanged;
			ChangeToCategory(_marketplaceDataHolder);
			_itemWindow.HideZoom();
			_panelMarketplace.ToggleBuyBtn(false);
			Services.QualitySettingsController.RemindUserOfQualitySettings();
		}


		protected override void OnExit()
		{
			// Deregister Panel
			if (_panelMarketplaceCategories != null)
			{
				ItemPickerResizeHelper.OnScreenSizeChanged -= _panelMarketplaceCategories.OnScreenSizeChanged;
				Services.ApplicationBackHandler.DeregisterBackDelegate(_panelMarketplaceCategories.gameObject);
				Services.UIManager.Pop(_panelMarketplaceCategories);
			}

			// Runs even when no categories panel was pushed.
			ItemPickerExternalHandler.SetManuallyZoomedOut(true);
		}



		/// <summary>
		/// Re-applies the widened button mask that OnSuspend narrowed, then re-runs the routing on
		/// the stored data.
		/// </summary>
		protected override void OnResume()
		{
			if (_panelMarketplace != null && _panelMarketplace.ItemPanel != null)
			{
				var buttonMask = _marketplaceDataHolder.GetCurrent().ButtonsToHide;

				// The Detail button overlaps the toolbar
				buttonMask |= ItemPickerData.ButtonTypes.Detail;
				
				// The swatches can be set by Attach Data - hide them
				buttonMask |= ItemPickerData.ButtonTypes.Colour1;
				buttonMask |= ItemPickerData.ButtonTypes.Colour2;

				_panelMarketplace.ItemPanel.SetButtonMask(buttonMask);
			}

			// Show the Panel underneath
			_panelMarketplaceCategories.Show(false);
			// Removing before adding keeps a single subscription if the handler was already
			// attached, since removing an absent handler does nothing.
			ItemPickerResizeHelper.OnScreenSizeChanged -= _panelMarketplaceCategories.OnScreenSizeChanged;
			ItemPickerResizeHelper.OnScreenSizeChanged += _panelMarketplaceCategories.OnScreenSizeChanged;
			ChangeToCategory(_marketplaceDataHolder);
		}


		/// <summary>
		/// Restores the item bar's own ButtonsToHide so the next view gets the buttons that mask
		/// allows. The resize handler is detached while this panel is hidden.
		/// </summary>
		protected override void OnSuspend()
		{
			if (_panelMarketplace != null && _panelMarketplace.ItemPanel != null)
			{
				var itemBar = _marketplaceDataHolder.GetCurrent();
				_panelMarketplace.ItemPanel.SetButtonMask(itemBar.ButtonsToHide);
			}

			ItemPickerResizeHelper.OnScreenSizeChanged -= _panelMarketplaceCategories.OnScreenSizeChanged;
			_panelMarketplaceCategories.Hide(false, false);
			_panelMarketplace.ToggleDetailsInfoBtn(false);
		}


		protected override void OnReset()
		{
			ChangeToCategory(_marketplaceDataHolder);
		}


		/// <summary>
		/// A press on the category already at the end of the route is ignored, which keeps
		/// duplicate entries out of the route. Otherwise the route grows, the view changes, and an
		/// event records the state name and the category Id.
		/// </summary>
		private void OnCellPressed(ItemPickerCategory key)
		{
			if (_marketplaceDataHolder == null || _marketplaceDataHolder.GetLastRoute() == key)
			{
				return;
			}

			_marketplaceDataHolder.AddRoute(key);
			ChangeToCategory(key);
			new ItemPickerCategoryPressed(ItemPickerState.Marketplace.GetString(), key.Id).Send();
		}



		/// <summary>
		/// Used on enter, resume and reset. The grid is shown only when the last route has visible
		/// children and no brands are selected; otherwise the item view is requested. Unlike the
		/// key overload, it neither widens the button mask nor switches the avatar off before
		/// handing over.
		/// </summary>
		private void ChangeToCategory(MarketplaceDataHolder data)
		{
			if (data != null)
			{
				if (data.GetLastRoute().HasVisibleChildren(data.GetCurrent()) && data.GetBrands().Count == 0)
				{
					RefreshPanel(data);
				}
				else
				{
					PushItemState();
				}
			}

			SetupZoomForCategory();
		}


		/// <summary>
		/// Called after AddRoute, so key is the route's new last entry; showing items also turns
		/// the avatar off.
		/// </summary>
		private void ChangeToCategory(ItemPickerCategory key)
		{
			if (_panelMarketplace != null && _panelMarketplace.ItemPanel != null)
			{
				var buttonMask = _marketplaceDataHolder.GetCurrent().ButtonsToHide;
				//The Detail button overlaps the toolbar
				buttonMask |= ItemPickerData.ButtonTypes.Detail;
				
				// The swatches can be set by Attach Data - hide them
				buttonMask |= ItemPickerData.ButtonTypes.Colour1;
				buttonMask |= ItemPickerData.ButtonTypes.Colour2;

				_panelMarketplace.ItemPanel.SetButtonMask(buttonMask);
			}

			if (key.HasVisibleChildren(_marketplaceDataHolder.GetCurrent()))
			{
				RefreshPanel(_marketplaceDataHolder);
			}
			else
			{
				PushItemState();
				_switchAvakinActive?.Invoke(false);
			}

			SetupZoomForCategory();
		}


		/// <summary>
		/// Zooming in restores the default setup for the category. Zooming out forces the invalid
		/// camera focus, and the external flag records which way the user chose.
		/// </summary>
		private void OnZoomButtonPressed(bool zoomIn)
		{
			if (zoomIn)
			{
				SetupZoomForCategory();
				ItemPickerExternalHandler.SetManuallyZoomedOut(false);
			}
			else
			{
				SetupZoomForCategory(true);
				ItemPickerExternalHandler.SetManuallyZoomedOut(true);
			}
		}

		/// <summary>
		/// Outside features: invalid focus and the zoom control hidden. Inside features: head focus
		/// with UpdateZoomState(false), or invalid focus with UpdateZoomState(true) when
		/// ignoreFeaturesCheck is set. Outside features the flag changes nothing.
		/// </summary>
		private void SetupZoomForCategory(bool ignoreFeaturesCheck = false)
		{
			bool isInFeatures = IsInsideFeaturesCategory();
			if (ignoreFeaturesCheck || !isInFeatures)
			{
				SetCameraFocusLocation(InvalidCameraKey);
				if (isInFeatures)
				{
					_itemWindow.UpdateZoomState(true);
				}
				else
				{
					_itemWindow.HideZoom();
				}
			}
			else
			{
				SetCameraFocusLocation(AvakinEnums.eSlots.head.ToString());
				_itemWindow.UpdateZoomState(false);
			}
		}

		private bool IsInsideFeaturesCategory()
		{
			// A missing holder, current item bar or last category counts as not being in features.
			if (_marketplaceDataHolder == null || _marketplaceDataHolder.GetCurrent() == null || _marketplaceDataHolder.GetCurrent().GetLast() == null)
			{
				return false;
			}
			return _marketplaceDataHolder.GetCurrent().GetLast().Id.Contains(FeaturesIDKey);
		}

		private void SetCameraFocusLocation(string targetLocation)
		{
			// Takes the first settings entry whose Name equals the target ignoring case, so the
			// slot name "head" also matches "Head". It then applies that entry's focus to the
			// active exclusive camera type.
			EAConstants.ItemPickerSettings.Find(x => x.Name.Equals(targetLocation, StringComparison.OrdinalIgnoreCase)).SetCameraFocus(Services.CameraManager.GetActiveExclusiveCameraType(), CameraFocusSetting.eFocus.ItemPicker);
		}


		private void PushItemState()
		{
			// Only raises the callback; whoever attached it decides which item view follows.
			_onViewItems?.Invoke();
		}


		private void RefreshPanel(MarketplaceDataHolder data)
		{
			// Make panel only show relevant elements
			if (data.GetCurrent().Route.Count == 1)
			{
				string catTitle = Localisation.GetText("marketplace_shop_button");
				_panelMarketplace.SetTitle(catTitle);
				_switchAvakinActive?.Invoke(true);
			}
			else
			{
				// Get the category text based on the key
				string catTitle = Localisation.GetText(Cysharp.Text.ZString.Format("{0}{1}", LocaKey, _marketplaceDataHolder.GetLastRoute().Key));
				_panelMarketplace.SetTitle(catTitle);
				_switchAvakinActive?.Invoke(false);
			}
			// Sets the state of the title highlight
			// if statement checks if the current top category can be moved backwards
			// Checks to see if can move backwards
			_panelMarketplace.ChangeTitleState(data.IsPreviousBackout(data.GetLastRoute()) ? State_ItemPicker.TitleState.Backout : State_ItemPicker.TitleState.Normal);

			// Store all categories that should display (take into account avakin gender and categories)
			List<ItemPickerCategory> children = new List<ItemPickerCategory>();
			// Children come from the current item bar's last category, not from the last route
			// entry. A child locked to the other gender is skipped: for a female avakin, children
			// locked Female, Male and Neither keep the first and the third.
			foreach (ItemPickerCategory category in data.GetCurrent().GetLast().ChildrenCategories)
			{
				var tagCategory = category as TagItemPickerCategory;

				if (_marketplaceDataHolder.EditableAvakin.IsGenderFemale && tagCategory.IsGenderLocked == TagItemPickerCategory.State.Female)
				{
					// Female avakin and only female categories
					children.Add(category);
				}
				else if (!_marketplaceDataHolder.EditableAvakin.IsGenderFemale && tagCategory.IsGenderLocked == TagItemPickerCategory.State.Male)
				{
					// Male avakin and only male categories
					children.Add(category);
				}
				else if (tagCategory.IsGenderLocked == TagItemPickerCategory.State.Neither)
				{
					// Neither gender categories, always add
					children.Add(category);
				}
			}

			// Show all children categories for the category
			_panelMarketplaceCategories.Initialise(data, children);
		}
	}
}
