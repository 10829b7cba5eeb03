/*
 * Runs the shop's item preview screen as a game state. It pushes Panel_ShopItemViewer, wires the
 * panel's buttons to the handlers here, and builds an editable avatar before it shows the first
 * item. Each item is shown through OnItemSelected, which starts a coroutine that classifies the
 * item with GetItemType, tears down the previous preview in CleanupLastItem, and then runs a
 * per-type setup for wearables, animations, paired animations, furniture, golems, areas, petkins
 * or a generic panel. UpdateDisplayInfo and SetupOwnership recompute the buy, gift, build,
 * wishlist and equip buttons, and purchase follow-ups run through the m_CustomPurchaseComplete
 * delegate that each setup assigns. The previous item, the editable avatar, the last camera focus
 * and the equip popup are static, so every instance shares them, while OnExit, OnSuspend and
 * OnResume undo, hide and restore panels, partner avatars, camera and audio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CameraSystem2;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Google.Protobuf;
using Brivator;
using Brivator.Metrics;
using UnityEngine;
using Temp;
using Inventory.Interfaces;
using AvakinBody;
using GARRAREX;
using GARRAREX.Async.Tasks;
using GARRAREX.BundlesService;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using States.Shop.External;

public class State_ShopItemViewer : State_ShopBaseItemDetail
{
	public State_ShopItemViewer()
	{
		Id = IdKey;
	}

	/// <summary>
	/// The panel is pushed first because every later line writes callbacks and button states into
	/// it. The spinner and the bottom-bar reset happen before the asynchronous avatar build begins.
	/// </summary>
	protected override void OnEnter()
	{
		m_Panel = Services.UIManager.Push<Panel_ShopItemViewer>(null, eShowType.SHOW, eLetterboxStyle.NONE);
		// The top bar is hidden under the key "ItemViewer". OnExit and OnSuspend show it again
		// with the same key, and OnResume hides it once more.
		Services.UIManager.TopBarManager.ToggleVisiblity("ItemViewer", false);
		// The shop front end stays on the stack but is hidden while this viewer is shown.
		if (Services.UIManager.IsActive<Panel_ShopFrontend>())
		{
			Services.UIManager.GetActive<Panel_ShopFrontend>().Hide(false, false);
		}

		m_Panel.OnBackPressed = OnBackPressed;
		// m_Data.useClose chooses between back and close, so exactly one of the two buttons is
		// active. Both buttons route to OnBackPressed.
		m_Panel.BottomBarController.BtnBack.gameObject.SetActive(!m_Data.useClose);
		m_Panel.OnClosePressed = OnBackPressed;
		m_Panel.CloseButtonController.gameObject.SetActive(m_Data.useClose);
		m_Panel.OnLeftPressed = OnLeftPressed;
		m_Panel.OnRightPressed = OnRightPressed;

		m_Panel.OnBuildPressed = OnBuildPressed;
		m_Panel.OnBuyPressed = OnPurchasePressed;
		m_Panel.OnGiftPressed = OnGiftPressed;
		m_Panel.OnZoomToggle = OnZoomPressed;
		m_Panel.OnUnderwearToggle = OnUnderwearToggle;
		m_Panel.OnClothesTogglePressed = OnClothesTogglePressed;
		m_Panel.OnMoodActionPressed = OnMoodActionPressed;
		m_Panel.OnBrandPressed = OnBrandPressed;
		m_Panel.OnBundlePressed = OnToggleBundleMode;
		m_Panel.OnInfoPressed = OnInfoPressed;
		m_Panel.OnWishListPressed = OnWishListPressed;
		m_Panel.OnSharePressed = ShareItem;
		m_Panel.SetShare(ShopUtils.ShareSettings.shareEnabled);

		// The default purchase view is selected and then hidden. OnItemSelectedCoroutine shows it
		// again once the item is set up, after HandleProductUri has picked either the external or
		// the default view.
		m_Panel.ShowDefaultPurchaseView();
		m_Panel.PurchaseView.HidePurchaseView();

		// This spinner is removed in the callback after the first preview item has been
		// selected, or at once when there is no preview item.
		Services.UIManager.PushSpinner("ShopItem", "");
		// All six bottom-bar flags are cleared before anything is known about the item.
		m_Panel.BottomBarController.Reset(false, false, false, false, false, false);

		// With BlendIn, ScreenBlend is called here with 0.0f and again with 0.15f in
		// OnPreviewReady once the first item is ready.
		if (m_Data.BlendIn)
		{
			Panel_ScreenBlend.ScreenBlend(Panel_ScreenBlend.eFadeType.Out, 0.0f, false, null, null);
		}

		// This call is fire-and-forget, so OnEnter returns before the new avatar is assigned to
		// m_EditableAvakin.
		GenerateEditableAvakin().Forget();

		// These handlers drive AdjustAudio from the viewer's item and state events, and OnExit
		// removes them. The initial AdjustAudio(true, true) leaves music and ambient sound unmuted
		// but ducked.
		Services.Main.ItemViewer.OnItemChangedEvent += OnItemChanged;
		Services.Main.ItemViewer.OnItemViewerStateChangedEvent += OnItemViewerStateChanged;
		AdjustAudio(true, true);
	}

	/// <summary>
	/// Builds the editable avatar from the front-end avatar and the user's current config, then
	/// shows the preview item if there is one. OnPreviewReady runs either as the completion
	/// callback of OnItemSelected or at once when there is nothing to preview. In both cases it
	/// removes the spinner from OnEnter, and only then registers the hardware back handler.
	/// </summary>
	private async UniTask GenerateEditableAvakin()
	{
		m_EditableAvakin = await EditableAvakin.GenerateAsync(FrontendController.FrontEndAvatar.Avakin, Services.User.CurrentConfig);
		// The underwear choice is remembered so each wearable preview can reapply it with
		// SetUnderwear. OnUnderwearToggle updates this value.
		m_UnderwearMemory = m_EditableAvakin.ModifiableConfig.Json.HiddenUnderwear;
		// Data that carries a bundle item opens in bundle mode, so purchase and gift target the
		// bundle until the user toggles the mode.
		if (m_Data.HasBundleItem)
		{
			m_IsInBundleMode = true;
		}
		if (m_Data.PreviewItem != null)
		{
			OnItemSelected(m_Data.PreviewItem, (future) => OnPreviewReady());
		}
		else
		{
			OnPreviewReady();
		}

		void OnPreviewReady()
		{
			if (m_Data.BlendIn)
			{
				Panel_ScreenBlend.ScreenBlend(Panel_ScreenBlend.eFadeType.Out, 0.15f, false, null, null);
			}
			Services.UIManager.PopSpinner("ShopItem");
			Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed, false);
		}
	}

	/// <summary>
	/// Event handlers are removed and the animation is stopped first. m_PreviousItem is nulled
	/// before CleanupLastItem(true) so that the cleanup takes its full-reset branch: it reverts the
	/// avatar, deletes partner avatars and hides the item viewer object.
	/// </summary>
	protected override void OnExit()
	{
		AdjustAudio(true, false);
		Services.Main.ItemViewer.OnItemViewerStateChangedEvent -= OnItemViewerStateChanged;
		Services.Main.ItemViewer.OnItemChangedEvent -= OnItemChanged;
		m_EditableAvakin.Controller.StopActionAnimation();
		// Resetting the picker type makes the next OnItemSelectedCoroutine call
		// SetItemViewerCamera again, because that coroutine compares the type against this field.
		m_cameraPickerType = BaseItemPickerData.PickerType.None;
		m_petkinLastCameraSettings = null;

		Services.UIManager.TopBarManager.ToggleVisiblity("ItemViewer", true);

		m_PreviousItem = null;
		CleanupLastItem(true);
		ClearMiscPanels(true);
		DeleteWhoAvakins();
		ResetZoomNoCamera();
		// The back delegate is deregistered with the same game object it was registered with in
		// OnPreviewReady.
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.UIManager.Pop(m_Panel, true);
			m_Panel = null;
		}
		if (m_UnknownPanel != null)
		{
			Services.UIManager.Pop(m_UnknownPanel, true);
			m_UnknownPanel = null;
		}

		// Only the reference is dropped here; the popup itself is not closed.
		m_EquipPopup = null;
	}

	protected override void OnReset()
	{
		base.OnReset();

		// The share setting is read again each time the state resets or resumes.
		m_Panel.SetShare(ShopUtils.ShareSettings.shareEnabled);

		// This reads m_Data.PreviewItem.ID, so a reset requires a non-null preview item. It reselects
		// only when the item actually changed.
		if ((m_PreviousItem == null) || !m_PreviousItem.ID.Equals(m_Data.PreviewItem.ID))
		{
			OnItemSelected(m_Data.PreviewItem, null);
		}
	}

	/// <summary>
	/// Restores what OnSuspend hid and replays work queued while another state was on top. Queued
	/// m_ResumeActions run once, the item viewer camera and any saved petkin framing are applied
	/// again, and the preview item is selected anew.
	/// </summary>
	protected override void OnResume()
	{
		AdjustAudio(true, false);

		Services.UIManager.TopBarManager.ToggleVisiblity("ItemViewer", false);

		if (m_Panel != null)
		{
			m_Panel.Show(false);
		}
		if (m_UnknownPanel != null)
		{
			m_UnknownPanel.Show(false);
		}
		// m_MiscPanel only ever receives the "Anim" and "Colour" bars, keyed by those names.
		foreach (string s in m_MiscPanel.Keys)
		{
			m_MiscPanel[s].Show(false);
		}
		ShowWhoAvakins(true);

		// Continue action animations
		if ((m_WhoAvakins != null && m_WhoAvakins.Count > 0)
		    && m_EditableAvakin.Controller.GetActionAnimationState() == eAnimationPlayerState.Playing)
		{
			// Each partner avatar is set to the main avatar's current action time, so the paired
			// animation stays in step after the pause.
			for (int i = 0; i < m_WhoAvakins.Count; i++)
			{
				m_WhoAvakins[i].SetAnimationTime(m_EditableAvakin.Controller.GetActionAnimationTime());
			}
		}

		m_Panel.SetShare(ShopUtils.ShareSettings.shareEnabled);

		// Queued refreshes run once. Clearing the delegate keeps them from running again on a
		// later resume.
		m_ResumeActions.AttemptInvoke();
		m_ResumeActions = null;

		Services.CameraManager.SetItemViewerCamera(m_cameraType, m_cameraPickerType);
		if (m_petkinLastCameraSettings != null)
		{
			// Reapplies the petkin framing that OnPetkinLoaded saved, over the camera set just
			// above, with the same 0.75 second tween.
			Services.CameraManager.GetCamera(m_cameraType).StartTweenTimeBased(0.75f, m_petkinLastCameraSettings);
		}
		// Zoom is restored only when the user had not zoomed out by hand and the current picker
		// type is a wearable.
		RestoreZoomIfAvatar(!m_ManuallyZoomedOut);
		// Selecting the item again runs the whole per-type setup, including cleanup of the
		// previous item.
		OnItemSelected(m_Data.PreviewItem, null);

	}

	/// <summary>
	/// Hides the main panel, the generic item panel, the misc bars and the partner avatars without
	/// popping or deleting them, so OnResume can show them again.
	/// </summary>
	protected override void OnSuspend()
	{
		AdjustAudio(true, false);

		Services.UIManager.TopBarManager.ToggleVisiblity("ItemViewer", true);
		if (m_Panel != null)
		{
			m_Panel.Hide(false, false);
		}
		if (m_UnknownPanel != null)
		{
			m_UnknownPanel.Hide(false, false);
		}
		foreach (string s in m_MiscPanel.Keys)
		{
			m_MiscPanel[s].Hide(false, false);
		}
		ShowWhoAvakins(false);
	}

	#region Callbacks

	/// <summary>
	/// m_EnterFromLeft records the direction for the next item and is passed to the item viewer's
	/// ShowItem for furniture, areas, golems and petkins. The transition callback receives false
	/// for left and true for right.
	/// </summary>
	private void OnLeftPressed()
	{
		m_EnterFromLeft = false;

		m_Data.Transition.AttemptInvoke(false);
	}

	private void OnRightPressed()
	{
		m_EnterFromLeft = true;

		m_Data.Transition.AttemptInvoke(true);
	}

	/// <summary>
	/// The build button and ownership refresh are queued in m_ResumeActions, to run when this state
	/// next resumes. BuildItem is then started for the preview item.
	/// </summary>
	private void OnBuildPressed()
	{
		m_ResumeActions += UpdateBuildableItem;
		m_ResumeActions += () =>
		{
			SetupOwnership(m_Data.PreviewItem);
		};
		BuildItem(m_Data.PreviewItem);

		// Each metric send overwrites the Action key of the shared m_Data.MetricData and sends the
		// whole dictionary. With no metric data, nothing is recorded.
		if (m_Data.MetricData != null)
		{
			m_Data.MetricData[ShopUtils.MetricKeys.Action] = "send_to_build_machine";
			new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_Data.MetricData).Send();
		}
	}

	/// <summary>
	/// HandleProductUri binds this handler when the item has an external product link.
	/// m_NativeEComItemID holds the id that call found, and the preview item's own id is passed
	/// along as the reward item.
	/// </summary>
	private void OnPurchasedExternalPressed()
	{
		if (m_Data.MetricData != null)
		{
			m_Data.MetricData[ShopUtils.MetricKeys.Action] = "buy_external";
			new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_Data.MetricData).Send();

			Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent("buy_external");
		}

		var pushStateData = new State_NativeEComShop.PushStateData
		{
			ItemID = m_NativeEComItemID,
			MetricData = m_Data.MetricData,
			AvakinRewardItem = m_Data.PreviewItem.ID
		};
		Services.GameStateManager.Push<State_NativeEComShop>(pushStateData);
	}

	/// <summary>
	/// A non-subscriber who buys a subscription item is sent to the subscription state instead.
	/// Otherwise the bundle item is bought in bundle mode and the preview item in other cases, with
	/// the scope computed for that item.
	/// </summary>
	private void OnPurchasePressed()
	{
		if (m_Data.PreviewItem == null)
		{
			return;
		}

		if (m_Data.PreviewItem.Subscription && !Services.User.IsSubscribed)
		{
			Services.GameStateManager.Push<State_Subscription>(new State_Subscription.AttachSubscriptionData(State_Subscription.eEntryLocation.Shop));
		}
		else
		{
			ShopItem item = m_IsInBundleMode ? m_Data.BundleItem : m_Data.PreviewItem;

			PurchaseItems(new List<ShopItem> { item }, GetPurchaseScope(item));
			Services.UIManager.TopBarManager.ToggleVisiblity("ItemViewer", false);

			if (m_Data.MetricData != null)
			{
				m_Data.MetricData[ShopUtils.MetricKeys.Action] = ShopUtils.MetricKeys.BuyItemButton;
				new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_Data.MetricData).Send();
			}
		}
	}

	/// <summary>
	/// Maps the purchase outcome to a metric action. Success gives buy_item_confirm, Cancelled
	/// gives buy_item_cancel, and every other state keeps ShopUtils.UnknownCategory.
	/// </summary>
	protected override void OnPurchaseComplete(PurchaseManager.ePurchaseState state, List<ShopItem> shopItems)
	{
		base.OnPurchaseComplete(state, shopItems);

		string metricAction = ShopUtils.UnknownCategory;
		switch (state)
		{
			case PurchaseManager.ePurchaseState.Success:
				metricAction = "buy_item_confirm";
				break;
			case PurchaseManager.ePurchaseState.Cancelled:
				metricAction = "buy_item_cancel";
				break;
		}
		if (m_Data.MetricData != null)
		{
			m_Data.MetricData[ShopUtils.MetricKeys.Action] = metricAction;
			new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_Data.MetricData).Send();
		}
	}

	/// <summary>
	/// A giftable item tied to subscriptions, either a subscription item or one with a subscriber
	/// discount, first shows a small No/Yes warning popup whose callback is ShowGiftOptions. Every
	/// other case, including items that are not giftable, goes straight to ShowGiftOptions.
	/// </summary>
	private void OnGiftPressed()
	{
		if (m_Data.PreviewItem.CanGiftItem() == PurchaseManager.eGiftable.YES)
		{
			if (m_Data.PreviewItem.HaveSubscriptionDiscount() || m_Data.PreviewItem.Subscription)
			{
				PopupData popupData = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes, Brivator.Localisation.GetText("Warning"), Brivator.Localisation.GetText("Subscribers_GiftWarning"), ShowGiftOptions);
				popupData.VisualStyle = PopupData.Style.eTheme.White;
				popupData.AutoDismiss = true;
				popupData.SetSizeToExtraSmall();
				popupData.PreferedHeight = 450f;
				PopupController.Show(popupData);
				return;
			}
		}
		ShowGiftOptions();
	}

	private void ShowGiftOptions()
	{
		// The bundle is gifted only when bundle mode is on and the data has a bundle item;
		// otherwise the preview item is gifted.
		ShopItem targetItem = m_IsInBundleMode && m_Data.HasBundleItem ? m_Data.BundleItem : m_Data.PreviewItem;
		// The metric is sent only when GiftItem returns true.
		if (GiftItem(targetItem, m_Data.PurchasingScope, m_Panel, m_Panel.GiftBtnRectTransform)
		    && m_Data.MetricData != null)
		{
			m_Data.MetricData[ShopUtils.MetricKeys.Action] = "select_gift_option";
			new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_Data.MetricData).Send();
		}
	}

	protected override void OnGiftBackPressed()
	{
		if (m_Data.MetricData != null)
		{
			m_Data.MetricData[ShopUtils.MetricKeys.Action] = "cancel_gift_option";
			new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_Data.MetricData).Send();
		}
	}

	protected override void OnGiftFriendSelected(List<Friend> friends, List<ShopItem> items, PurchaseManager.eScope scope)
	{
		base.OnGiftFriendSelected(friends, items, scope);

		if (m_Data.MetricData != null)
		{
			m_Data.MetricData[ShopUtils.MetricKeys.Action] = "select_friend";
			new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_Data.MetricData).Send();
		}
	}

	/// <summary>
	/// Only a cancelled gift is recorded here, with the same action as backing out of the gift
	/// options.
	/// </summary>
	protected override void OnGiftFinished(PurchaseManager.ePurchaseState state, List<ShopItem> items)
	{
		base.OnGiftFinished(state, items);

		if (state == PurchaseManager.ePurchaseState.Cancelled
		    && m_Data.MetricData != null)
		{
			m_Data.MetricData[ShopUtils.MetricKeys.Action] = "cancel_gift_option";
			new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_Data.MetricData).Send();
		}
	}

	/// <summary>
	/// Only the first purchased item drives the ownership refresh and the follow-up in
	/// m_CustomPurchaseComplete. The item's setup assigns that follow-up: an equip popup for
	/// wearables and a favourite popup for petkins.
	/// </summary>
	protected override void OnItemPurchaseSuccess(List<ShopItem> items)
	{
		base.OnItemPurchaseSuccess(items);
		if (items != null && items.Count > 0)
		{
			SetupOwnership(items[0]);
			m_CustomPurchaseComplete.AttemptInvoke(items[0]);
		}
	}

	/// <summary>
	/// Offers to equip a newly bought wearable or animation set. No popup appears while a lightning
	/// sale state exists, when the avatar is temporary, or when the item is not of the avatar type.
	/// </summary>
	private void WearPopupWindow(ShopItem item)
	{
		// Avoid Equip popup if item is for LightningSale
		if (!Services.GameStateManager.HasState<State_LightningSale>() && !m_EditableAvakin.IsTempAvakin && item.Type == ShopItemIndex.AvakinType.Index())
		{
			BaseItemPickerData.PickerType type = GetItemType(item);
			if (type == BaseItemPickerData.PickerType.Avakin || type == BaseItemPickerData.PickerType.AnimationSet)
			{
				DisplayEquipPopup(GARRAREX.LocalisationKeys.FlashSaleEquipItemMessage, GARRAREX.LocalisationKeys.Equip, GARRAREX.LocalisationKeys.NfCancel, OnEquipPressed);
			}
		}
	}

	private void FavouritePetkinPopupWindow(ShopItem item)
	{
		// Avoid Favourite popup if item is for LightningSale
		if (!Services.GameStateManager.HasState<State_LightningSale>())
		{
			DisplayEquipPopup(GARRAREX.LocalisationKeys.PetkinShopFavouriteText, GARRAREX.LocalisationKeys.ApartmentInfoWidgetFavourite, GARRAREX.LocalisationKeys.NfCancel, OnFavouritePetkinPressed);
		}
	}

	/// <summary>
	/// Toggles between the item-only view and the full outfit. From Naked or Preview, the avatar is
	/// reset and the icon becomes ToggleClothesOff. From Reset or Default, only the face items for
	/// the preview item's subcategory are shown and the icon becomes ToggleClothes. Any other state
	/// does nothing.
	/// </summary>
	private void OnClothesTogglePressed()
	{
		switch (m_EditableAvakin.ModifiableConfig.CurrentState)
		{
			case AvakinConfig.VisibilityState.Naked:
			case AvakinConfig.VisibilityState.Preview:
				m_EditableAvakin.Reset();
				m_Panel.SetClothesToggleIcon("ToggleClothesOff");
				break;

			case AvakinConfig.VisibilityState.Reset:
			case AvakinConfig.VisibilityState.Default:
				m_EditableAvakin.ViewFaceItems(m_Data.PreviewItem.GetActualSubcategory());
				m_Panel.SetClothesToggleIcon("ToggleClothes");
				break;
		}
	}

	private void OnMoodActionPressed()
	{
		eMood nextMood = GetNextMood(m_EditableAvakin.Controller.Mood);
		m_EditableAvakin.Controller.ChangeMood(nextMood);

		m_Panel.SetMoodIcon(nextMood);
	}

	/// <summary>
	/// Steps to the next mood by numeric value and wraps to 0 at the count of declared values minus
	/// one. With values 0 to 4, the sequence is 0, 1, 2, 3 and back to 0.
	/// </summary>
	private static eMood GetNextMood(eMood currentMood)
	{
		int nextValue = (int) currentMood + 1;
		if (nextValue >= Enum.GetValues(typeof(eMood)).Length - 1)
			nextValue = 0;
		return (eMood) nextValue;
	}

	private void OnBrandPressed()
	{
		m_Data.BrandLink();
	}

	/// <summary>
	/// The state argument is only used for the metric, where true records underwear hidden. The
	/// avatar is toggled in every case, and the new hidden flag becomes the remembered choice for
	/// later wearable previews.
	/// </summary>
	private void OnUnderwearToggle(bool state)
	{
		m_EditableAvakin.ToggleUnderwear();
		UpdateUnderwearToggle();
		m_UnderwearMemory = m_EditableAvakin.ModifiableConfig.Json.HiddenUnderwear;

		// If owned, it doesn't call UpdateOwnership
		if (Services.User.IsItemOwned(m_Data.PreviewItem))
		{
			// With onlyOwnershipCheck, the already-equipped test is skipped, so an owned wearable
			// gets an Active equip button unless the avatar is temporary.
			UpdateOwnership(null, true);
		}

		if (m_Data.MetricData != null)
		{
			m_Data.MetricData[ShopUtils.MetricKeys.Action] = state ? "underwear_set_to_hidden" : "underwear_set_to_visible";
			new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_Data.MetricData).Send();
		}
	}

	/// <summary>
	/// Shows the underwear control only when the UnderwearExclusion config exists and is enabled
	/// and the preview item carries the toggle tag. Otherwise the control keeps the off state set
	/// in OnItemSelectedCoroutine. The icon pair depends on the avatar's gender.
	/// </summary>
	private void UpdateUnderwearToggle()
	{
		Services.Configuration.GetValue("UnderwearExclusion", out GARRAREX.ConfigurationClasses.UnderwearExclusion underwearExclusion);
		if (underwearExclusion != null && underwearExclusion.enabled && EquipmentManager.DoesItemHaveUnderwearToggleTag(m_Data.PreviewItem))
		{
			// Passes the inverse of the hidden flag and then the flag itself, so exactly one of
			// the two is true.
			m_Panel.SetUnderwear(!m_EditableAvakin.ModifiableConfig.Json.HiddenUnderwear, m_EditableAvakin.ModifiableConfig.Json.HiddenUnderwear);
			if (m_EditableAvakin.IsGenderFemale)
			{
				m_Panel.SetUnderwearIcon("local://Shop/f_underwear", "local://Shop/f_underwear_off");
			}
			else
			{
				m_Panel.SetUnderwearIcon("local://Shop/m_underwear", "local://Shop/m_underwear_off");
			}
		}
	}

	private void OnEquipPressed()
	{
		TryEquipAndSave().Forget();
	}

	/// <summary>
	/// The save spinner is pushed and popped around the save. A failed save is only logged; the
	/// equip button is still made Inactive and the equip metric is still sent.
	/// </summary>
	private async UniTask TryEquipAndSave()
	{
		Services.UIManager.PushSpinner("ShopSave", "");
		EditableAvakin.SaveResults saveAvakinResult = await m_EditableAvakin.TryEquipAndSaveAsync(m_Data.PreviewItem, false);
		if (saveAvakinResult != EditableAvakin.SaveResults.Success)
		{
			LogService.LogError("Problem trying to save modified avakin.");
		}
		Services.UIManager.PopSpinner("ShopSave");

		m_Panel.SetEquip(Panel_ShopItemViewer.eButtonDisplayState.Inactive);

		if (m_Data.MetricData != null)
		{
			m_Data.MetricData[ShopUtils.MetricKeys.Action] = "equip_item";
			new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_Data.MetricData).Send();
		}
		m_EquipPopup = null;
	}

	/// <summary>
	/// Stores this petkin as the favourite and greys out the equip button. It then enables every
	/// petkin favourite interaction except those for this same item.
	/// </summary>
	private void OnFavouritePetkinPressed()
	{
		PetkinUserSettings.SaveFavouritePetkin(m_Data.PreviewItem.ID);
		m_Panel.SetEquip(Panel_ShopItemViewer.eButtonDisplayState.Inactive);

		// Other PetkinFavourite interactions NEED to be disabled
		foreach (InteractionEntry inter in Services.ContextInteractionManager.GetAllInteractions<PetkinFavouriteInteractionEvent>())
		{
			if (inter != null && inter.Interaction != null)
			{
				inter.SetEnabled(inter.Interaction.Item.ID != m_Data.PreviewItem.ID);
			}
		}

		m_EquipPopup = null;
	}

	/// <summary>
	/// Static because the popup reference is static. The cancel button only forgets the popup.
	/// </summary>
	private static void OnCancelEquipPopup()
	{
		m_EquipPopup = null;
	}

	/// <summary>
	/// The bundle metric records the direction before the flag flips, so leaving bundle mode logs
	/// to_item. The description is collapsed, the panel is refilled for the newly targeted item,
	/// and the button label names the other mode, showing Single while in bundle mode.
	/// </summary>
	private void OnToggleBundleMode()
	{
		m_IsInfoShowing = false;
		BundleMetrics.RecordEvent(BundleMetrics.SingleItemToggle, m_IsInBundleMode ? "to_item" : "to_bundle");
		m_IsInBundleMode = !m_IsInBundleMode;
		UpdateDisplayInfo(m_IsInBundleMode && m_Data.HasBundleItem ? m_Data.BundleItem : m_Data.PreviewItem);
		m_Panel.SetBundleText(m_IsInBundleMode ? Brivator.Localisation.GetText("Single") : Brivator.Localisation.GetText("Bundle"));
	}

	private void OnInfoPressed()
	{
		m_IsInfoShowing = !m_IsInfoShowing;
		m_Panel.SetDescription(m_IsInfoShowing);
	}

	/// <summary>
	/// Clearing the remembered focus makes the next SetCameraMode apply its focus even when the
	/// name matches the previous one.
	/// </summary>
	public static void ResetFocus()
	{
		m_LastFocus = null;
	}

	/// <summary>
	/// Used by animation groups. It remembers the zoom location, applies its focus, and turns off
	/// both zoom controls.
	/// </summary>
	private void OnZoom(string location)
	{
		m_CameraZoomLocation = location;

		SetCameraMode(location);
		m_Panel.SetZoom(false, false);
	}

	/// <summary>
	/// Zooming in applies the remembered location again. Zooming out switches the focus lookup to
	/// "_INVALID" and sets m_ManuallyZoomedOut, which later item selections respect. SetZoom
	/// receives (!zoomIn, zoomIn), the same pairs that SetCameraMode(ShopItem) uses for its
	/// zoomed-out and zoomed-in cases.
	/// </summary>
	private void OnZoomPressed(bool zoomIn)
	{
		if (zoomIn)
		{
			m_ManuallyZoomedOut = false;
			SetCameraMode(m_CameraZoomLocation);
		}
		else
		{
			m_ManuallyZoomedOut = true;
			SetCameraMode("_INVALID");
		}

		m_Panel.SetZoom(!zoomIn, zoomIn);

		if (m_Data.MetricData != null)
		{
			m_Data.MetricData[ShopUtils.MetricKeys.Action] = zoomIn ? "view_zoomed_in" : "view_zoomed_out";
			new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_Data.MetricData).Send();
		}
	}

	/// <summary>
	/// Clears both zoom controls and moves the focus lookup to "_INVALID". ResetZoomNoCamera, used
	/// on exit, clears only the controls.
	/// </summary>
	private void ResetZoom()
	{
		m_Panel.SetZoom(false, false);
		SetCameraMode("_INVALID");
	}

	private void ResetZoomNoCamera()
	{
		m_Panel.SetZoom(false, false);
	}

	private void RestoreZoomIfAvatar(bool zoomIn)
	{
		if (zoomIn && m_cameraPickerType == BaseItemPickerData.PickerType.Avakin)
		{
			SetCameraMode(m_CameraZoomLocation);
		}
	}

	/// <summary>
	/// Chooses the zoom for a newly shown item. Unless the user zoomed out by hand, the item's
	/// subcategory becomes the zoom location and is focused, and a null item resets the zoom. After
	/// a manual zoom-out, the location is still remembered for a later zoom-in, but the lookup
	/// stays on "_INVALID", and the zoom-in control is offered only when there is an item.
	/// </summary>
	private void SetCameraMode(ShopItem item)
	{
		if (!m_ManuallyZoomedOut)
		{
			if (item != null)
			{
				var location = m_CameraZoomLocation = item.GetActualSubcategory();
				m_Panel.SetZoom(false, true);
				SetCameraMode(location);
			}
			else
			{
				ResetZoom();
			}
		}
		else
		{
			if (item != null)
			{
				var location = item.GetActualSubcategory();
				m_CameraZoomLocation = location;
			}
			SetCameraMode("_INVALID");
			if (item != null)
			{
				m_Panel.SetZoom(true, false);
			}
			else
			{
				m_Panel.SetZoom(false, false);
			}
		}
	}

	/// <summary>
	/// Looks up a focus setting by exact name in EAConstants.ItemPickerSettings. A match is applied
	/// only if it differs from m_LastFocus, so repeated calls with the same name do not restart the
	/// focus. No match clears m_LastFocus.
	/// </summary>
	private void SetCameraMode(string name)
	{
		// Set focus if there's an entry for it
		CameraFocusSetting thing = null;
		thing = EAConstants.ItemPickerSettings.Find(x => x.Name.Equals(name));
		if (thing != null)
		{
			if (m_LastFocus == null || m_LastFocus != thing)
			{
				m_LastFocus = thing;
				thing.SetCameraFocus(m_cameraType, CameraFocusSetting.eFocus.Shop);
			}
		}
		else
		{
			m_LastFocus = null;
		}

		// Petkin needs to keep its own settings
		// it's initial focus will overwrite them
		if (m_LastFocus != null && name != "Petkin")
		{
			// Any applied focus other than "Petkin" discards the saved petkin framing, so OnResume
			// will not restore it.
			m_petkinLastCameraSettings = null;
		}
	}

	/// <summary>
	/// Classifies an item for the viewer, with the checks run in order. Null gives None, and a
	/// golem object wins over its type. Avatar-type items split into wearables (IsEquipment) and
	/// animations by subcategory, and furniture splits out petkins by category. Virtual items map
	/// to badge, background or bundle. Anything else, including a virtual item that matches none of
	/// those, is Unknown.
	/// </summary>
	private BaseItemPickerData.PickerType GetItemType(ShopItem item)
	{
		if (item == null)
		{
			return BaseItemPickerData.PickerType.None;
		}
		else
		{
			if (item.GolemObject == true)
			{
				return BaseItemPickerData.PickerType.Golem;
			}
			else if (item.Type == ShopItemIndex.AvakinType.Index())
			{
				// Animations
				if (item.IsEquipment)
				{
					return BaseItemPickerData.PickerType.Avakin;
				}
				else
				{
					// Subcategory text is compared ignoring case. "set" is an animation set, and
					// "interaction", "interdance" and "interpose" are paired animation groups. For
					// example, "Dance" falls through to Animation.
					if (item.SubcategoryAsString.Equals("set", StringComparison.OrdinalIgnoreCase))
					{
						return BaseItemPickerData.PickerType.AnimationSet;
					}
					else if (item.SubcategoryAsString.Equals("interaction", StringComparison.OrdinalIgnoreCase) || item.SubcategoryAsString.Equals("interdance", StringComparison.OrdinalIgnoreCase) || item.SubcategoryAsString.Equals("interpose", StringComparison.OrdinalIgnoreCase))
					{
						return BaseItemPickerData.PickerType.AnimationGroup;
					}
					else
					{
						return BaseItemPickerData.PickerType.Animation;
					}
				}
			}
			else if (item.Type == ShopItemIndex.FurnitureType.Index())
			{
				if (item.Category == ShopItemIndex.PetkinsCategory.Index())
				{
					return BaseItemPickerData.PickerType.Petkin;
				}
				else
				{
					return BaseItemPickerData.PickerType.Furniture;
				}
			}
			else if (item.Type == ShopItemIndex.AreaType.Index())
			{
				return BaseItemPickerData.PickerType.Area;
			}
			else if (item.Type == ShopItemIndex.VirtualType.Index())
			{
				if (item.Category == ShopItemIndex.BadgeCategory.Index())
				{
					return BaseItemPickerData.PickerType.Badge;
				}
				else if (item.Category == ShopItemIndex.BackgroundCategory.Index())
				{
					return BaseItemPickerData.PickerType.Background;
				}
				else if (item.IsBundle)
				{
					return BaseItemPickerData.PickerType.Bundle;
				}
			}
			return BaseItemPickerData.PickerType.Unknown;
		}
	}

	/// <summary>
	/// Types whose previous preview is cleaned up even when the next item has the same type.
	/// OnItemSelectedCoroutine passes membership in this list as force, so moving from one wearable
	/// to another still runs the wearable cleanup.
	/// </summary>
	private static readonly List<BaseItemPickerData.PickerType> AlwaysCleanupItems = new List<BaseItemPickerData.PickerType>()
	{
		BaseItemPickerData.PickerType.Avakin,
		BaseItemPickerData.PickerType.Animation,
		BaseItemPickerData.PickerType.AnimationGroup,
		BaseItemPickerData.PickerType.AnimationSet,
		BaseItemPickerData.PickerType.Petkin,
	};
	/// <summary>
	/// Tears down the previous preview before a new one is built. Nothing happens when the previous
	/// and current types match and force is false. With a previous item, a per-type cleanup runs.
	/// With no previous item, as on first selection or from OnExit, everything is reset.
	/// </summary>
	private void CleanupLastItem(bool force = false)
	{
		BaseItemPickerData.PickerType previousType = BaseItemPickerData.PickerType.None;
		// The current type comes from m_Data.PreviewItem, not from the item argument of the
		// coroutine.
		BaseItemPickerData.PickerType currentType = GetItemType(m_Data.PreviewItem);

		// Disable actionAnimation y'all
		if (m_PreviousItem != null)
		{
			previousType = GetItemType(m_PreviousItem);
		}
		bool wasAnimation = (previousType == BaseItemPickerData.PickerType.Avakin
		                     || previousType == BaseItemPickerData.PickerType.Animation
		                     || previousType == BaseItemPickerData.PickerType.AnimationSet
		                     || previousType == BaseItemPickerData.PickerType.AnimationGroup);
		bool isGroup = (currentType == BaseItemPickerData.PickerType.Animation
		                || currentType == BaseItemPickerData.PickerType.AnimationSet
		                || currentType == BaseItemPickerData.PickerType.AnimationGroup);
		// For example, a previous Animation followed by an AnimationGroup gives wasAnimation true
		// and isGroup true, so the animation keeps playing. A previous Avakin followed by
		// Furniture gives true and false, so the animation stops.
		bool shouldStopAnim = wasAnimation && !isGroup;

		if (currentType != previousType || force)
		{
			if (m_PreviousItem != null)
			{
				if (shouldStopAnim)
				{
					m_EditableAvakin.Controller.StopActionAnimation();
				}

				switch (previousType)
				{
					case BaseItemPickerData.PickerType.Avakin:
						// Moving to another type reverts the avatar. For a second wearable, the
						// avatar is reverted only when IsEditableAvakinRefreshable returns true,
						// and temporary avatars use their own revert.
						if (currentType != previousType)
						{
							m_EditableAvakin.RevertAvakin();
						}
						else
						{
							if (IsEditableAvakinRefreshable(m_Data.PreviewItem, m_PreviousItem))
							{
								if (m_EditableAvakin.IsTempAvakin)
								{
									m_EditableAvakin.RevertTempAvakin();
								}
								else
								{
									m_EditableAvakin.RevertAvakin();
								}
							}
						}

						// Each case that undoes an avatar or viewer preview also drops the
						// purchase follow-up chosen for that item.
						m_CustomPurchaseComplete = null;
						break;

					case BaseItemPickerData.PickerType.AnimationSet:
						m_EditableAvakin.RevertAvakin();

						m_CustomPurchaseComplete = null;
						break;

					case BaseItemPickerData.PickerType.Furniture:
					case BaseItemPickerData.PickerType.Petkin:
					case BaseItemPickerData.PickerType.Area:
					case BaseItemPickerData.PickerType.Golem:
						// Furniture, petkins, areas and golems are shown in the shared item viewer
						// object, which is cleaned and deactivated here, and the camera focus
						// memory is cleared.
						Services.Main.ItemViewer.Cleanup();
						if (Services.Main.ItemViewer.gameObject.activeInHierarchy)
						{
							Services.Main.ItemViewer.gameObject.SetActive(false);
						}
						ResetFocus();
						m_CustomPurchaseComplete = null;
						break;

					// Badge, Background, Unknown and Bundle all pop the generic item panel pushed
					// by OnUnknownItemSelected.
					case BaseItemPickerData.PickerType.Badge:
						if (m_UnknownPanel != null)
						{
							Services.UIManager.Pop(m_UnknownPanel, true);
							m_UnknownPanel = null;
						}
						break;

					case BaseItemPickerData.PickerType.Background:
						if (m_UnknownPanel != null)
						{
							Services.UIManager.Pop(m_UnknownPanel, true);
							m_UnknownPanel = null;
						}
						break;

					case BaseItemPickerData.PickerType.Unknown:
						if (m_UnknownPanel != null)
						{
							Services.UIManager.Pop(m_UnknownPanel, true);
							m_UnknownPanel = null;
						}
						break;

					case BaseItemPickerData.PickerType.Bundle:
						if (m_UnknownPanel != null)
						{
							Services.UIManager.Pop(m_UnknownPanel, true);
							m_UnknownPanel = null;
						}
						break;

					default:
						break;
				}

				// Partner avatars are kept only when the new item is another animation group, so
				// PairedAnimationsCoroutine can reuse the existing partner.
				if (currentType != BaseItemPickerData.PickerType.AnimationGroup)
				{
					DeleteWhoAvakins();
				}
			}
			else
			{
				// The full reset reverts the avatar (passing force), stops animations, returns to
				// a neutral mood, removes partners, forgets the focus and hides the item viewer.
				m_EditableAvakin.RevertAvakin(force);
				m_EditableAvakin.Controller.StopActionAnimation();
				m_EditableAvakin.Controller.ChangeMood(eMood.Neutral);
				DeleteWhoAvakins();
				ResetFocus();
				Services.Main.ItemViewer.Cleanup();
				if (Services.Main.ItemViewer.gameObject.activeInHierarchy)
				{
					Services.Main.ItemViewer.gameObject.SetActive(false);
				}
				m_CustomPurchaseComplete = null;
			}
		}
	}

	/// <summary>
	/// Decides whether a second wearable needs the avatar reverted first. Two non-null items of
	/// different gender or different subcategory need it, and so do two tattoos. Two items of the
	/// same gender and the same non-tattoo subcategory do not.
	/// </summary>
	private static bool IsEditableAvakinRefreshable(ShopItem item1, ShopItem item2)
	{
		if (item1 == null || item2 == null)
		{
			return false;
		}

		if (item1.Gender != item2.Gender)
		{
			return true;
		}

		if (item1.Subcategory != item2.Subcategory)
		{
			return true;
		}
		else if (ShopItemIndex.TattooSubcategory.Index() == item1.Subcategory)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Pops every misc bar and empties the dictionary, so SpawnAnimationPanel and SpawnColourPanel
	/// push fresh panels next time. Pop receives the inverse of instant.
	/// </summary>
	private void ClearMiscPanels(bool instant = false)
	{
		if (m_MiscPanel == null)
		{
			return;
		}

		foreach (var i in m_MiscPanel.Keys)
		{
			Services.UIManager.Pop(m_MiscPanel[i], !instant);
		}
		m_MiscPanel.Clear();
	}

	/// <summary>
	/// Hides the misc bars but keeps them registered for reuse.
	/// </summary>
	private void HideMiscPanels()
	{
		if (m_MiscPanel == null)
		{
			return;
		}

		foreach (var i in m_MiscPanel.Keys)
		{
			m_MiscPanel[i].Hide();
		}
	}

	/// <summary>
	/// Runs the item setup as a coroutine task. The optional callback is handed to the task, which
	/// the coroutine completes at its end.
	/// </summary>
	private void OnItemSelected(ShopItem item, Action<GARRAREX.Async.Future> callback)
	{
		UnityCoroutineTask<ShopItem> itemSelectedTask = new UnityCoroutineTask<ShopItem>(this.OnItemSelectedCoroutine, item, callback);
		itemSelectedTask.Begin();
	}

	/// <summary>
	/// Per-item setup. After cleanup, the panel's type-specific controls are switched off, so each
	/// branch turns on only what its item needs. The camera is set up again only when the picker
	/// type changes, which also discards any saved petkin framing. Wearables and animation sets are
	/// awaited with yield return; the other branches start their work and continue at once.
	/// </summary>
	private IEnumerator OnItemSelectedCoroutine(UnityCoroutineTask<ShopItem>.Context context)
	{
		var item = context.Arg;

		var type = GetItemType(item);

		CleanupLastItem(AlwaysCleanupItems.Contains(type));

		m_Panel.SetCustomButton(Panel_ShopItemViewer.eButtonDisplayState.Hidden, null);
		m_Panel.SetZoom(false, false);
		m_Panel.SetUnderwear(false, false);
		m_Panel.SetClothesToggle(false);
		m_Panel.SetMood(false);

		if (m_cameraPickerType != type)
		{
			m_cameraPickerType = type;
			Services.CameraManager.SetItemViewerCamera(m_cameraType, type);
			m_petkinLastCameraSettings = null;
		}

		// For wearables and furniture the animation bar is hidden. For animation types the colour
		// bar is hidden.
		if (ShouldHideColourPanel(type))
		{
			DeactivateAnimationPanelSpinners();
		}

		if (ShouldHideAnimationPanel(type))
		{
			DeactivateColourPanel();
		}

		switch (type)
		{
			case BaseItemPickerData.PickerType.Avakin:
				// Avatar-based types keep the editable avatar visible. Every other type hides it
				// and shows its own preview.
				m_EditableAvakin.Controller.gameObject.SetActive(true);
				yield return OnAvakinItemSelected(item);
				break;

			case BaseItemPickerData.PickerType.Animation:
				m_EditableAvakin.Controller.gameObject.SetActive(true);
				this.OnAnimationItemSelected(item);
				break;

			case BaseItemPickerData.PickerType.AnimationSet:
				m_EditableAvakin.Controller.gameObject.SetActive(true);
				yield return OnAnimationSetSelected(item);
				break;

			case BaseItemPickerData.PickerType.AnimationGroup:
				m_EditableAvakin.Controller.gameObject.SetActive(true);
				OnAnimationGroupSelected(item);
				break;

			case BaseItemPickerData.PickerType.Area:
				m_EditableAvakin.Controller.gameObject.SetActive(false);
				// Area, furniture and golem setups receive a callback that asks the shared item
				// viewer to show m_Data.PreviewItem. The load callback passed along builds the
				// animation or colour bars.
				OnAreaItemSelected(item, () =>
				{
					Services.Main.ItemViewer.ShowItem(m_Data.PreviewItem, m_EnterFromLeft, OnFurnitureLoaded);
				});
				break;

			case BaseItemPickerData.PickerType.Furniture:
				m_EditableAvakin.Controller.gameObject.SetActive(false);
				OnFurnitureItemSelected(item, () =>
				{
					Services.Main.ItemViewer.ShowItem(m_Data.PreviewItem, m_EnterFromLeft, OnFurnitureLoaded);
				});
				break;

			case BaseItemPickerData.PickerType.Golem:
				m_EditableAvakin.Controller.gameObject.SetActive(false);
				OnFurnitureItemSelected(item, () =>
				{
					Services.Main.ItemViewer.ShowGolemItem(m_Data.PreviewItem, m_EnterFromLeft, OnGolemItemLoaded);
				});
				break;

			case BaseItemPickerData.PickerType.Petkin:
				m_EditableAvakin.Controller.gameObject.SetActive(false);
				OnPetkinItemSelected(item);
				break;

			case BaseItemPickerData.PickerType.Badge:
				m_EditableAvakin.Controller.gameObject.SetActive(false);
				OnUnknownItemSelected(item, type);
				break;

			case BaseItemPickerData.PickerType.Background:
				m_EditableAvakin.Controller.gameObject.SetActive(false);
				OnUnknownItemSelected(item, type);
				break;

			case BaseItemPickerData.PickerType.Unknown:
				m_EditableAvakin.Controller.gameObject.SetActive(false);
				OnUnknownItemSelected(item, type);
				break;

			case BaseItemPickerData.PickerType.Bundle:
				m_EditableAvakin.Controller.gameObject.SetActive(false);
				OnUnknownItemSelected(item, type);
				break;

			default:
				break;
		}

		// Mend: nothing called HandleProductUri, so an item sold in the external shop showed the coin purchase view.
		HandleProductUri(item);
		m_Panel.PurchaseView.ShowPurchaseView();
		m_Panel.SetItemName(item.Name);
		// The count shows a 1-based position, so CurrentIndex 0 of 5 items reads "1 / 5".
		m_Panel.SetItemCount(ZString.Format("{0} / {1}", m_Data.CurrentIndex + 1, m_Data.ItemCount));
		// The info area describes the bundle when bundle mode is on and a bundle exists, while the
		// preview still shows the single item.
		UpdateDisplayInfo(m_IsInBundleMode && m_Data.HasBundleItem ? m_Data.BundleItem : m_Data.PreviewItem);

		// The loading bar reads the item viewer's resource request progress through this callback.
		m_Panel.TriggerLoadingBarUpdate(() => Services.Main.ItemViewer.GetResourceRequestProgress());

		if (m_Data.HasBundleItem)
		{
			m_Panel.SetBundleText(m_IsInBundleMode ? Brivator.Localisation.GetText("Single") : Brivator.Localisation.GetText("Bundle"));
			// The second argument is true when the data holds more than one item.
			m_Panel.SetBundle(true, m_Data.ItemCount > 1);
		}
		else
		{
			m_Panel.SetBundle(false, m_Data.ItemCount > 1);
		}
		// The preview item is recorded, not the argument, because the next cleanup compares
		// against m_Data.PreviewItem.
		m_PreviousItem = m_Data.PreviewItem;
		context.Complete();
	}

	private static bool ShouldHideColourPanel(BaseItemPickerData.PickerType type)
	{
		return type == BaseItemPickerData.PickerType.Avakin || type == BaseItemPickerData.PickerType.Furniture;
	}

	private static bool ShouldHideAnimationPanel(BaseItemPickerData.PickerType type)
	{
		return type == BaseItemPickerData.PickerType.Animation || type == BaseItemPickerData.PickerType.AnimationGroup || type == BaseItemPickerData.PickerType.AnimationSet;
	}

	/// <summary>
	/// This method is async void, so the caller does not wait for it. An external product link
	/// switches the panel to the external purchase view at once and then fetches the price. Every
	/// call overwrites m_NativeEComItemID, so after the await the captured id is compared with the
	/// field and a result for an earlier item is dropped. Without a link, the default purchase view
	/// is shown.
	/// </summary>
	private async void HandleProductUri(ShopItem previewItem)
	{
		if (previewItem.HasNativeEComProductUri(out m_NativeEComItemID))
		{
			var itemID = m_NativeEComItemID;
			m_Panel.ShowNativeEComPurchaseView(OnPurchasedExternalPressed);

			var shopItem = await Services.NativeECom.GetSingleShopItem(m_NativeEComItemID);
			// we have moved up to another item, don't display the original item data
			if (!itemID.Equals(m_NativeEComItemID))
			{
				return;
			}

			// A missing product marks the real-world item as unavailable instead of showing a
			// price.
			if (shopItem.HasValue)
			{
				m_Panel.SetRealLifeItemPrice(shopItem.Value.SalePrice);
			}
			else
			{
				m_Panel.SetRealLifeItemIsUnavailable();
			}
			return;
		}
		m_Panel.ShowDefaultPurchaseView();
	}

	/// <summary>
	/// Refills the panel for the given preview or bundle item. The info button appears only when
	/// there is a description, and the description opens only while the user has it toggled on.
	/// </summary>
	private void UpdateDisplayInfo(ShopItem item)
	{
		m_Panel.SetDescriptionText(item.Description);
		m_Panel.SetDescription(m_IsInfoShowing && !string.IsNullOrEmpty(item.Description));
		m_Panel.SetInfo(!string.IsNullOrEmpty(item.Description));

		var type = GetItemType(item);
		var isEditable = type == BaseItemPickerData.PickerType.Avakin || type == BaseItemPickerData.PickerType.AnimationSet;
		var isPetkin = type == BaseItemPickerData.PickerType.Petkin;
		// Equip is enabled for wearables, animation sets and petkins, and the second flag marks
		// the petkin case.
		m_Panel.SetEquipEnabled(isEditable || isPetkin, isPetkin);

		// In single-item mode the item's brand is shown, linkable unless DisableBrandLink is set,
		// and an unknown brand id hides it. Bundle mode builds the brand area from the item
		// itself.
		if (!m_IsInBundleMode)
		{
			var brand = Services.Shop.GetBrandItem(item.BrandID);
			if (brand != null)
			{
				m_Panel.SetBrandWithBrand(!m_Data.DisableBrandLink, brand);
			}
			else
			{
				m_Panel.SetBrandWithBrand(false, null);
			}
		}
		else
		{
			m_Panel.SetBrandWithItem(item);
		}

		// View-only data hides the purchase info and the buy, gift, equip, build and wishlist
		// buttons, and ownership is not computed.
		if (m_Data.ViewingOnly)
		{
			m_Panel.HidePurchaseInfo();
			m_Panel.SetBuy(Panel_ShopItemViewer.eButtonDisplayState.Hidden, false);
			m_Panel.SetGift(Panel_ShopItemViewer.eButtonDisplayState.Hidden);
			m_Panel.SetEquip(Panel_ShopItemViewer.eButtonDisplayState.Hidden);
			m_Panel.SetBuild(Panel_ShopItemViewer.eButtonDisplayState.Hidden);
			m_Panel.SetWishList(Panel_ShopItemViewer.eButtonDisplayState.Hidden, false, false);
		}
		else
		{
			m_Panel.SetTag(item);
			m_Panel.SetTimeLimit(item);
			m_Panel.SetPurchaseInfo(item);
			m_Panel.SetBalanceOverride(item);
			// Price details are marked hidden for hidden items, and for items with no cost type
			// unless they are body-morph items.
			m_Panel.SetHiddenInfo(item.Hidden || ((item.CostType == ShopItem.Types.eCostType.None) && !item.IsBodyMorphItem));
			m_Panel.SetGift(item.CanGiftItem() == PurchaseManager.eGiftable.YES
				? Panel_ShopItemViewer.eButtonDisplayState.Active
				: Panel_ShopItemViewer.eButtonDisplayState.Disabled);
			SetupOwnership(item);
		}
	}

	/// <summary>
	/// Buttons follow a priority order. An owned item comes first, with buy shown Inactive and
	/// wishlist and VIP hidden. Hidden items come next, then subscription items for
	/// non-subscribers, which show VIP and hide buy, then the normal case. UpdateBuildableItem runs
	/// last and overrides any earlier build button state.
	/// </summary>
	private void SetupOwnership(ShopItem item)
	{
		var isOwned = Services.User.IsItemOwned(item);
		UpdateOwnership(item);
		if (isOwned)
		{
			m_Panel.SetVIP(Panel_ShopItemViewer.eButtonDisplayState.Hidden, false);
			m_Panel.SetBuild(Panel_ShopItemViewer.eButtonDisplayState.Inactive);
			m_Panel.SetBuy(Panel_ShopItemViewer.eButtonDisplayState.Inactive, true);
			m_Panel.SetWishList(Panel_ShopItemViewer.eButtonDisplayState.Hidden, false, false);
		}
		else if (item.Hidden)
		{
			m_Panel.SetVIP(Panel_ShopItemViewer.eButtonDisplayState.Hidden, false);
			m_Panel.SetBuy(Panel_ShopItemViewer.eButtonDisplayState.Inactive, false);
			m_Panel.SetWishList(Panel_ShopItemViewer.eButtonDisplayState.Hidden, false, false);
		}
		else if (item.Subscription && !Services.User.IsSubscribed)
		{
			m_Panel.SetVIP(Panel_ShopItemViewer.eButtonDisplayState.Active, false);
			m_Panel.SetBuy(Panel_ShopItemViewer.eButtonDisplayState.Hidden, false);
			m_Panel.SetWishList(Panel_ShopItemViewer.eButtonDisplayState.Active, item.IsWishListed, false);
		}
		else
		{
			// Buy is Inactive when the item is hidden, free and not a subscription item, above the
			// player's level, or already in a build machine. For example, a level 12 item with the
			// player at level 10 gets an Inactive buy button and a hidden wishlist button.
			bool isBuyInactive = item.Hidden || (item.IsFree && !item.Subscription) || (item.Level > Services.XPManager.Level) || Services.BuildMachineManager.FindMachine(item.ID) != null;
			m_Panel.SetBuy(isBuyInactive ? Panel_ShopItemViewer.eButtonDisplayState.Inactive : Panel_ShopItemViewer.eButtonDisplayState.Active, false);
			m_Panel.SetVIP(Panel_ShopItemViewer.eButtonDisplayState.Hidden, false);
			m_Panel.SetWishList(isBuyInactive ? Panel_ShopItemViewer.eButtonDisplayState.Hidden : Panel_ShopItemViewer.eButtonDisplayState.Active, item.IsWishListed, false);
		}

		UpdateBuildableItem();
	}

	/// <summary>
	/// With no item this checks m_Data.PreviewItem, and it does nothing in view-only mode. Only
	/// wearables, animation sets and petkins have an equip state.
	/// </summary>
	private void UpdateOwnership(ShopItem item = null, bool onlyOwnershipCheck = false)
	{
		ShopItem checkItem = (item != null) ? item : m_Data.PreviewItem;
		if (checkItem == null || m_Data.ViewingOnly)
		{
			return;
		}

		var type = GetItemType(checkItem);
		if (type == BaseItemPickerData.PickerType.Avakin
		    || type == BaseItemPickerData.PickerType.AnimationSet
		    || type == BaseItemPickerData.PickerType.Petkin)
		{
			// The state starts Active and is narrowed. For wearables and sets, a full check greys
			// the button when the original outfit already wears the item, and a temporary avatar
			// greys it. A petkin that is already the saved favourite is greyed. Last, anything not
			// owned is greyed.
			Panel_ShopItemViewer.eButtonDisplayState state = Panel_ShopItemViewer.eButtonDisplayState.Active;
			switch (type)
			{
				case BaseItemPickerData.PickerType.Avakin:
				case BaseItemPickerData.PickerType.AnimationSet:
					state = onlyOwnershipCheck ? Panel_ShopItemViewer.eButtonDisplayState.Active : Panel_ShopItemViewer.eButtonDisplayState.Inactive;
					if (!onlyOwnershipCheck)
					{
						state = m_EditableAvakin.AlreadyEquippedOriginal(checkItem, checkItem.GetActualSubcategory()) ? Panel_ShopItemViewer.eButtonDisplayState.Inactive : Panel_ShopItemViewer.eButtonDisplayState.Active;
					}

					state = m_EditableAvakin.IsTempAvakin ? Panel_ShopItemViewer.eButtonDisplayState.Inactive : state;
					break;

				case BaseItemPickerData.PickerType.Petkin:
					state = checkItem.ID == PetkinUserSettings.GetSavedFavourite() ? Panel_ShopItemViewer.eButtonDisplayState.Inactive : state;
					break;
			}

			// disable ownership for non-owned items.
			state = !Services.User.IsItemOwned(checkItem) ? Panel_ShopItemViewer.eButtonDisplayState.Inactive : state;

			m_Panel.SetEquip(state);
		}
	}

	/// <summary>
	/// Build is Active only for an unowned, visible build item, in single-item mode, at or below
	/// the player's level, outside view-only mode. A level 10 item with the player at level 10
	/// qualifies. This check reads m_Data.PreviewItem, whatever item SetupOwnership was given.
	/// </summary>
	private void UpdateBuildableItem()
	{
		if (m_Data.PreviewItem.BuildItem && !Services.User.IsItemOwned(m_Data.PreviewItem)
		    && !m_Data.PreviewItem.Hidden && !m_IsInBundleMode && (m_Data.PreviewItem.Level <= Services.XPManager.Level) && !m_Data.ViewingOnly)
		{
			m_Panel.SetBuild(Panel_ShopItemViewer.eButtonDisplayState.Active);
		}
		else
		{
			m_Panel.SetBuild(Panel_ShopItemViewer.eButtonDisplayState.Inactive);
		}
	}

	/// <summary>
	/// Shows the animation bar under the key "Anim". An existing bar is given the new paths and
	/// shown again if it is hidden or hiding, or it is hidden when there are no paths. A missing
	/// bar is pushed, tied to m_Panel, only when there are paths. start is the selected index, and
	/// callback receives the pressed index.
	/// </summary>
	private void SpawnAnimationPanel(int start, List<string> paths, GameObject target, Action<int> callback, List<string> icons = null)
	{
		var hasPaths = paths != null && paths.Count > 0;

		Panel_ShopAnimationBar animationPanel = null;
		if (m_MiscPanel.ContainsKey("Anim"))
		{
			animationPanel = m_MiscPanel["Anim"] as Panel_ShopAnimationBar;

			if (hasPaths)
			{
				animationPanel.Initialise(paths, target, icons, start);
				animationPanel.OnPressed = callback;

				var animationState = animationPanel.AnimationState;
				var isTransitioning = animationState == Panel.eAnimationState.Hiding || animationState == Panel.eAnimationState.Hidden;
				if (!animationPanel.IsVisible || isTransitioning)
				{
					animationPanel.Show();
				}
			}
			else
			{
				if (animationPanel.IsVisible)
				{
					animationPanel.Hide();
				}
			}
		}
		else if (hasPaths)
		{
			var relationships = new PanelRelationships();
			relationships.AddReference(m_Panel);
			animationPanel = Services.UIManager.Push<Panel_ShopAnimationBar>(relationships, eShowType.SHOW, eLetterboxStyle.NONE);
			m_MiscPanel.Add("Anim", animationPanel);
			animationPanel.Initialise(paths, target, icons, start);
			animationPanel.OnPressed = callback;
		}
	}

	/// <summary>
	/// Turns off the bar's spawned entries and hides the bar, which stays registered.
	/// </summary>
	private void DeactivateAnimationPanelSpinners()
	{
		if (m_MiscPanel.ContainsKey("Anim"))
		{
			var animationPanel = m_MiscPanel["Anim"] as Panel_ShopAnimationBar;
			animationPanel.SetAllSpawnedActive(false);
			animationPanel.Hide();
		}
	}

	/// <summary>
	/// Shows the colour bar under the key "Colour", reusing it when present, and fills it with the
	/// given lists on every call.
	/// </summary>
	private void SpawnColourPanel(List<Panel_ShopColourBar.ColourListData> colourLists)
	{
		var relationships = new PanelRelationships();
		relationships.AddReference(m_Panel);

		Panel_ShopColourBar colourPanel = null;
		if (m_MiscPanel.ContainsKey("Colour"))
		{
			colourPanel = m_MiscPanel["Colour"] as Panel_ShopColourBar;
			colourPanel.Show();
		}
		else
		{
			colourPanel = Services.UIManager.Push<Panel_ShopColourBar>(relationships, eShowType.SHOW, eLetterboxStyle.NONE);
			m_MiscPanel.Add("Colour", colourPanel);
		}

		colourPanel.Initialise(colourLists);
	}
	private void DeactivateColourPanel()
	{
		if (m_MiscPanel.ContainsKey("Colour"))
		{
			(m_MiscPanel["Colour"] as Panel_ShopColourBar).Hide();
		}
	}

	/// <summary>
	/// Returns true when the avatar's gender must change to preview the item. Animation items with
	/// a gender other than None compare the avatar gender's name against the lowercased animation
	/// gender name as a prefix. Avatar-type items count as female when their category text contains
	/// "female", ignoring case, and are compared with the temporary or the real gender as
	/// appropriate. Other items return false.
	/// </summary>
	private static bool ShouldSwitchGenders(EditableAvakin avakin, ShopItem item)
	{
		if (item.Category == ShopItemIndex.AnimationCategory.Index())
		{
			return item.AnimationParams.Gender == eAnimationGender.None
				? false
				: !avakin.AvakinGender.ToString().CustomStartsWith(item.AnimationParams.Gender.ToString().ToLower());
		}

		if (item.Type == ShopItemIndex.AvakinType.Index())
		{
			var itemGenderIsFemale = item.CategoryAsString.Contains("female", StringComparison.OrdinalIgnoreCase);

			if (avakin.IsTempAvakin)
			{
				return avakin.IsTempGenderFemale != itemGenderIsFemale;
			}
			else
			{
				return avakin.IsGenderFemale != itemGenderIsFemale;
			}
		}

		return false;
	}

	/// <summary>
	/// Wearable setup, run inside the item coroutine. The gender is swapped before equipping and
	/// the remembered underwear choice is applied. The equip is awaited before the underwear,
	/// clothes and mood controls, the camera and the colour bar are set.
	/// </summary>
	private IEnumerator OnAvakinItemSelected(ShopItem item)
	{
		var itemCategory = item.GetActualSubcategory();

		// If we need to swap genders do that first as underwear exclusion doesn't work
		// if we don't and we need to swap genders
		if (ShouldSwitchGenders(m_EditableAvakin, item))
		{
			m_EditableAvakin.SwapGenders();
		}

		// If it's a temp avakin don't allow the avakin to be re equipped
		if (m_EditableAvakin.IsTempAvakin)
		{
			m_Panel.OnEquipPressed = null;
		}
		else
		{
			m_Panel.OnEquipPressed = OnEquipPressed;
		}

		m_EditableAvakin.SetUnderwear(m_UnderwearMemory);

		yield return m_EditableAvakin.Equip(item, itemCategory);

		UpdateUnderwearToggle();

		// For slots listed as hiding others, the clothes toggle appears only if some slot with an
		// active item is currently hidden.
		if (EAConstants.SlotsThatHideOthersInPreview.Find(s => itemCategory.Contains(s)) != null)
		{
			var details = m_EditableAvakin.ModifiableConfig.Json.GetDetails();
			for (int i = 0; i < details.Count; i++)
			{
				if (details[i].HasActiveItem && details[i].Hidden)
				{
					m_Panel.SetClothesToggleIcon("ToggleClothes");
					m_Panel.SetClothesToggle(true);
					break;
				}
			}
		}

		if (EAConstants.SlotsThatAreAffectedByMood.Find(s => itemCategory.Contains(s)) != null)
		{
			m_Panel.SetMood(true);
			m_Panel.SetMoodIcon(m_EditableAvakin.Controller.Mood);
		}
		else
		{
			m_Panel.SetMood(false);
			// Revert mood back to neutral, we don't want the avatar expressions shifting
			// whenever we preview an item that isn't affected by mood states
			m_EditableAvakin.Controller.ChangeMood(eMood.Neutral);
		}

		SetCameraMode(m_Data.PreviewItem);

		// Enum.Parse is case-sensitive here and throws if the subcategory text is not an eSlots
		// name.
		var slot = (AvakinEnums.eSlots) Enum.Parse(typeof(AvakinEnums.eSlots), item.SubcategoryAsString);
		var colours = Shop.GetColourList(item.ColorParams);
		// A single colour gives no picker. Slots in ItemsWithTwoColours get a second list with
		// context "hair2", which OnAvakinColourPressed passes to ChangeItemColour as the slot.
		if (colours.Count > 1)
		{
			var data = new List<Panel_ShopColourBar.ColourListData>();
			data.Add(new Panel_ShopColourBar.ColourListData() {Colours = colours, Current = item.DefaultColor, Context = item.GetActualSubcategory(), OnPressed = OnAvakinColourPressed});

			if (EAConstants.ItemsWithTwoColours.Contains(slot))
			{
				data.Add(new Panel_ShopColourBar.ColourListData() {Colours = colours, Current = item.DefaultColor, Context = "hair2", OnPressed = OnAvakinColourPressed});
			}

			SpawnColourPanel(data);
		}
		else
		{
			HideMiscPanels();
		}

		// The follow-up is replaced, not added to: it refreshes the equip state first, then offers
		// the equip popup.
		m_CustomPurchaseComplete = OnAvakinItemPurchased;
		m_CustomPurchaseComplete += WearPopupWindow;
	}

	private void OnAvakinItemPurchased(ShopItem item)
	{
		UpdateOwnership(item);
	}

	/// <summary>
	/// context is the slot string set in the colour list. When the colour change leaves unsaved
	/// changes, the equip state is checked again without the already-equipped test. Otherwise equip
	/// is Inactive, or Hidden in view-only mode.
	/// </summary>
	private void OnAvakinColourPressed(object context, Color32 colour)
	{
		string itemCategory = context as string;
		if (itemCategory != null)
		{
			m_EditableAvakin.ChangeItemColour(itemCategory, colour);

			if (m_EditableAvakin.HasUnSavedChanges)
			{
				UpdateOwnership(null, true);
				return;
			}

			m_Panel.SetEquip(m_Data.ViewingOnly == false ? Panel_ShopItemViewer.eButtonDisplayState.Inactive : Panel_ShopItemViewer.eButtonDisplayState.Hidden);
		}
	}

	/* Animations */
	private void OnAnimationItemSelected(ShopItem item, int index = 0)
	{
		// Single-animation setup, which reruns itself with a new index when a bar entry is
		// pressed. Zoom is reset and equip is disabled. Poses, dances and sets loop, with the
		// names compared ignoring case.
		ResetZoom();
		m_Panel.OnEquipPressed = null;

		var slot = item.SubcategoryAsString;

		var loopable = slot.Equals("pose", StringComparison.OrdinalIgnoreCase) ||
		               slot.Equals("dance", StringComparison.OrdinalIgnoreCase) ||
		               slot.Equals("set", StringComparison.OrdinalIgnoreCase);

		// The panel lists only clips that are not _in/_out/_intro/_outro transitions. The index
		// argument counts into this filtered list.
		var paths = new List<string>(item.AnimationParams.AnimationItems.Count);
		for (int i = 0; i < item.AnimationParams.AnimationItems.Count; i++)
		{
			AnimationItem ai = item.AnimationParams.AnimationItems[i];
			if (!ai.Name.CustomEndsWith("_in") &&
			    !ai.Name.CustomEndsWith("_out") &&
			    !ai.Name.CustomEndsWith("_intro") &&
			    !ai.Name.CustomEndsWith("_outro"))
			{
				paths.Add(ai.BundleName);
			}
		}

		// For example, clips wave_in, wave and wave_out give a one-entry list holding wave's
		// bundle, and index 0 plays it. When every clip is a transition, the list is empty, the
		// unfiltered clip at index is played, and SpawnAnimationPanel hides the bar.
		var path = paths.Count > 0 ? paths[index] : item.AnimationParams.AnimationItems[index].BundleName;
		m_EditableAvakin.Controller.PlayAction(path, loopable);

		SpawnAnimationPanel(index, paths, m_EditableAvakin.Controller.gameObject, (selectedIndex) =>
		{
			OnAnimationItemSelected(item, selectedIndex);
		});
	}

	private IEnumerator OnAnimationSetSelected(ShopItem item, int index = 0)
	{
		// Animation-set setup, rerun as a coroutine on the avatar when a bar entry is pressed.
		// Paths are sorted by SortAnimSets, and index counts into that sorted list. The set is
		// equipped only when the subcategory is exactly "set", while the loop test ignores case.
		ResetZoom();
		if (m_EditableAvakin.IsTempAvakin)
		{
			m_Panel.OnEquipPressed = null;
		}
		else
		{
			m_Panel.OnEquipPressed = OnEquipPressed;
			// Non-temporary avatars get the wear popup as their purchase follow-up.
			m_CustomPurchaseComplete = WearPopupWindow;
		}

		var slot = item.SubcategoryAsString;

		var loopable = slot.Equals("pose", StringComparison.OrdinalIgnoreCase) ||
		               slot.Equals("dance", StringComparison.OrdinalIgnoreCase) ||
		               slot.Equals("set", StringComparison.OrdinalIgnoreCase);

		List<string> paths = new List<string>(item.AnimationParams.AnimationItems.Count);
		for (int i = 0; i < item.AnimationParams.AnimationItems.Count; i++)
		{
			paths.Add(item.AnimationParams.AnimationItems[i].BundleName);
		}

		paths.Sort(SortAnimSets);

		var path = paths[index];
		m_EditableAvakin.Controller.PlayAction(path, loopable);
		if (slot == "set")
		{
			yield return m_EditableAvakin.Equip(item, "set");
		}

		List<string> icons = new List<string>(item.AnimationParams.AnimationItems.Count);
		for (int i = 0; i < paths.Count; i++)
		{
			// Icons follow the sorted paths and are named from each path's behaviour.
			icons.Add("local://Shop/animation_" + AnimationBundle.GetBehaviourFromName(paths[i]));
		}

		SpawnAnimationPanel(index, paths, m_EditableAvakin.Controller.gameObject, (selectedIndex) =>
		{
			m_EditableAvakin.Controller.StartCoroutine(OnAnimationSetSelected(item, selectedIndex));
		}, icons);
	}

	private static readonly List<string> AnimSetOrders = new List<string>()
	{
		"idle_",
		"walk_",
		"run_",
		"sit_",
		"laying_",
	};
	/// <summary>
	/// Ranks a path by the first prefix it contains, in AnimSetOrders order. A path with none of
	/// the prefixes ranks -1 and sorts before idle. For example, "x/walk_01" against "x/idle_01"
	/// gives 1 against 0, so idle comes first.
	/// </summary>
	private int SortAnimSets(string x, string y)
	{
		int xx = -1;
		int yy = -1;
		for (int i = 0; i < AnimSetOrders.Count; i++)
		{
			if (xx == -1 && x.Contains(AnimSetOrders[i]))
			{
				xx = i;
			}
			if (yy == -1 && y.Contains(AnimSetOrders[i]))
			{
				yy = i;
			}

			if (xx != -1 && yy != -1)
			{
				break;
			}
		}
		return xx.CompareTo(yy);
	}

	/* Animation Groups */
	private void OnAnimationGroupSelected(ShopItem item, int index = 0)
	{
		// Paired animation setup. It zooms to the item's subcategory, restarts the pairing
		// coroutine on the panel after stopping any earlier one, and lists every clip in the bar
		// without filtering.
		OnZoom(m_Data.PreviewItem.GetActualSubcategory());

		if (m_PairedAnimationsCoroutine != null)
		{
			m_Panel.StopCoroutine(m_PairedAnimationsCoroutine);
		}
		m_PairedAnimationsCoroutine = m_Panel.StartCoroutine(PairedAnimationsCoroutine(item, index));

		var paths = new List<string>(item.AnimationParams.AnimationItems.Count);
		for (int i = 0; i < item.AnimationParams.AnimationItems.Count; i++)
		{
			paths.Add(item.AnimationParams.AnimationItems[i].BundleName);
		}

		SpawnAnimationPanel(index, paths, m_EditableAvakin.Controller.gameObject, (selectedIndex) =>
		{
			OnAnimationGroupSelected(item, selectedIndex);
		});
	}

	/// <summary>
	/// Plays an action on a partner. A looping action is started and the coroutine ends after one
	/// frame. A one-shot action is awaited until FINISHED and then followed by the
	/// "set_life/idle_01" loop.
	/// </summary>
	private IEnumerator WhoAnimationCoroutine(AvakinController controller, string animation, bool loop)
	{
		if (loop)
		{
			controller.PlayAction(animation, loop);
			yield return null;
		}
		else
		{
			var state = controller.PlayAction(animation, loop);
			yield return new WaitUntil(() => state.BoxedValue == eAnimationPlayState.FINISHED);
			controller.PlayAction("set_life/idle_01", true);
		}
	}

	/// <summary>
	/// Waits frame by frame for the item's animation bundle, makes sure exactly one partner avatar
	/// exists, and places it. It then starts the chosen clip on the main avatar and the counterpart
	/// clip on the partner.
	/// </summary>
	private IEnumerator PairedAnimationsCoroutine(ShopItem item, int index)
	{
		var bundle = Avakin.AnimationCache.LoadAnimationBundle(item.BundleName, false, true);
		while (!bundle.GetValue().IsAssetBundleLoaded())
		{
			yield return null;
		}

		if (m_WhoAvakins == null)
		{
			m_WhoAvakins = new List<AvakinController>(2);
		}

		// One partner is reused and zero partners means one is created. More than one are all
		// deleted, the front-end avatar returns to idle, and a new partner is created.
		if (m_WhoAvakins.Count > 0 && m_WhoAvakins.Count != 1)
		{
			DeleteWhoAvakins();
			FrontendController.FrontEndAvatar.Animation.IdleAnimation(0.3f);
		}
		AvakinController who;
		if (m_WhoAvakins.Count == 0)
		{
			var whoGo = Avakin.CreateWho("ShopWho", QualityOptions.FrontEndAvakinSettings);
			who = whoGo.GetComponent<AvakinController>();
			m_WhoAvakins.Add(who);
		}
		else
		{
			who = m_WhoAvakins[0];
		}
		who.PlayAction("set_life/idle_01", true);  // Start the who off with an idle anim

		var meTransform = m_EditableAvakin.Controller.transform;
		var whoTransform = who.transform;
		switch (item.SubcategoryAsString)
		{
			// For interactions, the partner stands 0.6 units in front of the avatar and is turned
			// 180 degrees about the up axis from the avatar's rotation, so the two face each
			// other. Interdance and interpose put both at the same spot and heading. Other
			// subcategories leave the partner where it is.
			case "interaction":
				whoTransform.position = meTransform.position + meTransform.forward * 0.6f;
				whoTransform.rotation = meTransform.rotation;  // Parallel rotation to mimic those animations with both people facing the same direction
				whoTransform.Rotate(Vector3.up, 180);
				break;

			case "interdance":
			case "interpose":
				whoTransform.position = meTransform.position;
				whoTransform.rotation = meTransform.rotation;
				break;
		}

		var initiateAnimationName = item.AnimationParams.AnimationItems[index].BundleName;
		m_EditableAvakin.Controller.PlayAction(initiateAnimationName, true);

		var receiveAnimationName = GetReceiverAnimationName(initiateAnimationName);
		who.PlayAction(receiveAnimationName, true);
	}

	/// <summary>
	/// Maps a clip name to its partner clip by swapping every "initiate" for "receive", or failing
	/// that every "receive" for "initiate". Other names are returned unchanged. For example,
	/// "pair_initiate_01" becomes "pair_receive_01".
	/// </summary>
	private static string GetReceiverAnimationName(string initiateAnimation)
	{
		if (initiateAnimation.Contains("initiate"))
		{
			return initiateAnimation.Replace("initiate", "receive");
		}
		if (initiateAnimation.Contains("receive"))
		{
			return initiateAnimation.Replace("receive", "initiate");
		}
		return initiateAnimation;
	}

	/// <summary>
	/// Area setup: sets the camera offset for areas, shows the item viewer, runs the show callback,
	/// and then offers the custom "menu" button that opens the apartment link.
	/// </summary>
	private void OnAreaItemSelected(ShopItem item, Action callback)
	{
		Services.CameraManager.SetItemViewerCameraOffset(m_cameraType, BaseItemPickerData.PickerType.Area);

		Services.Main.ItemViewer.gameObject.SetActive(true);
		callback.AttemptInvoke();

		m_Panel.OnCustomAction = OnApartmentLink;
		m_Panel.SetCustomButton(Panel_ShopItemViewer.eButtonDisplayState.Active, "menu");
	}

	/// <summary>
	/// Opens the apartment link and queues an ownership refresh for when this state resumes.
	/// </summary>
	private void OnApartmentLink()
	{
		m_Data.ApartmentLink.AttemptInvoke(m_Data.PreviewItem);
		m_ResumeActions += () =>
		{
			SetupOwnership(m_Data.PreviewItem);
		};
	}

	/// <summary>
	/// Furniture and golems share this setup: the camera offset for furniture, a viewer offset
	/// refresh, showing the viewer, and then the show callback.
	/// </summary>
	private void OnFurnitureItemSelected(ShopItem item, Action callback)
	{
		Services.CameraManager.SetItemViewerCameraOffset(m_cameraType, BaseItemPickerData.PickerType.Furniture);

		Services.Main.ItemViewer.RefreshCameraOffset();
		Services.Main.ItemViewer.gameObject.SetActive(true);

		callback.AttemptInvoke();
	}

	/// <summary>
	/// Builds one bar entry per sequence, named Sequence_0, Sequence_1 and so on, and the sequence
	/// player handles presses.
	/// </summary>
	private void OnGolemItemLoaded(IInventoryItem item, GameObject go, AssetBundle bundle)
	{
		List<NetActorSequencePlayer.SequenceInfo> infos = Services.Main.ItemViewer.NetActorSequencePlayer.SequenceInfos;
		List<string> names = new List<string>(infos.Count);
		for (int i = 0; i < infos.Count; i++)
		{
			names.Add("Sequence_" + i);
		}

		SpawnAnimationPanel(0, names, go, Services.Main.ItemViewer.NetActorSequencePlayer.SequenceButtonPressed);
	}

	/// <summary>
	/// Runs after furniture loads. A bundle with animation data gets an animation bar that plays
	/// the pressed interaction on the viewer's animated character. Otherwise a tintable picker item
	/// with more than one colour gets a colour bar, and a tintable item without those hides the
	/// bars. With a null bundle and no tint, the bars are left as they were.
	/// </summary>
	private void OnFurnitureLoaded(IInventoryItem item, GameObject furniture, AssetBundle bundle)
	{
		var foundAnimatedAgent = false;
		if (bundle != null)
		{
			var itemToPlay = AnimatedItemData.GetItemAnimationData(bundle);
			if (itemToPlay != null)
			{
				foundAnimatedAgent = true;
				List<string> paths = new List<string>(itemToPlay.InteractionData.Count);
				for (int i = 0; i < itemToPlay.InteractionData.Count; i++)
				{
					paths.Add(itemToPlay.InteractionData[i].AvatarAnim);
				}
				SpawnAnimationPanel(0, paths, Services.Main.ItemViewer.AnimatedChar, (index) =>
				{
					Services.Main.ItemViewer.PlayAnimatedItem(itemToPlay.InteractionData[index]);
				});
			}
			else
			{
				HideMiscPanels();
			}
		}

		var headTintItem = item as IColourItem;
		if (headTintItem != null && !foundAnimatedAgent)
		{
			var colours = Shop.GetColourList(headTintItem.ColorParams);
			if (colours.Count > 1)
			{
				var itemPick = item as IItemPickerItem;
				if (itemPick != null)
				{
					var data = new List<Panel_ShopColourBar.ColourListData>()
					{
						new Panel_ShopColourBar.ColourListData()
						{
							Colours = colours,
							Current = headTintItem.DefaultColor,
							Context = itemPick.GetActualSubcategory(),
							OnPressed = OnFurnitureColourPressed
						}
					};
					SpawnColourPanel(data);
					return;
				}
			}
			HideMiscPanels();
		}
	}

	private void OnFurnitureColourPressed(object context, Color32 colour)
	{
		Services.Main.ItemViewer.UpdateTintableColour(colour);
	}

	/* Petkins */
	private void OnPetkinItemSelected(ShopItem item)
	{
		// Petkin setup. The equip button becomes favourite, Active only for an owned petkin that
		// is not already the saved favourite.
		HideMiscPanels();

		m_Panel.OnEquipPressed = OnFavouritePetkinPressed;

		Panel_ShopItemViewer.eButtonDisplayState state = Panel_ShopItemViewer.eButtonDisplayState.Inactive;
		if (Services.User.IsItemOwned(item))
		{
			state = (PetkinUserSettings.GetSavedFavourite() == item.ID) ? Panel_ShopItemViewer.eButtonDisplayState.Inactive : Panel_ShopItemViewer.eButtonDisplayState.Active;
		}
		m_Panel.SetEquip(state);

		// The load callback frames the camera around the loaded petkin.
		Services.Main.ItemViewer.ShowItem(item, m_EnterFromLeft, OnPetkinLoaded);

		// After purchase, favouriting is enabled and then the favourite popup is offered.
		m_CustomPurchaseComplete = OnPetkinPurchased;
		m_CustomPurchaseComplete += FavouritePetkinPopupWindow;
	}

	private void OnPetkinPurchased(ShopItem item)
	{
		Panel_ShopItemViewer.eButtonDisplayState state = Services.User.IsItemOwned(item) ? Panel_ShopItemViewer.eButtonDisplayState.Active : Panel_ShopItemViewer.eButtonDisplayState.Inactive;
		m_Panel.SetEquip(state);
	}

	private void OnPetkinLoaded(IInventoryItem item, GameObject petkin, AssetBundle bundle)
	{
		// Frames the petkin from its collider bounds. The largest side times 1.7, clamped to 0..3,
		// is the camera distance at a fixed 10 degree pitch, and the height adds a tenth of the
		// petkin's height. For example, sides 0.5, 1.2 and 0.8 give a distance of 2.04 and a
		// height of 0.12 + 0.174 × 2.04 ≈ 0.47, less the look-at parent's local height.
		var bounds = petkin.GetColliderBounds();
		var cameraOffset = bounds.size.x;
		if (bounds.size.y > cameraOffset)
			cameraOffset = bounds.size.y;
		if (bounds.size.z > cameraOffset)
			cameraOffset = bounds.size.z;

		var camera = Services.CameraManager.GetCamera(m_cameraType);
		var distance = Mathf.Clamp(cameraOffset * 1.7f, 0, 3);
		var height = (bounds.size.y * 0.1f + Mathf.Sin(10f * Mathf.Deg2Rad) * distance) - camera.GetLookAtTransform().parent.localPosition.y;

		var cameraSettingOverride = new CameraSetting
		{
			OffsetScreenXClampsMax = 0.5f,
			OffsetScreenXClampsMin = 0.5f,
			PitchClampsMax = 10f,
			PitchClampsMin = 10f,
			ForcePitchToAlign = true,
			ForceYawAngle = 180,
			ForceYawToAlign = true,
			MagnitudeClampsMax = distance,
			MagnitudeClampsMin = distance,
			HeightClampsMax = height,
			HeightClampsMin = height
		};
		camera.StartTweenTimeBased(0.75f, cameraSettingOverride);
		SetCameraMode("Petkin");
		// A clone is kept so OnResume can restore this framing. SetCameraMode("Petkin") above does
		// not discard it.
		m_petkinLastCameraSettings = cameraSettingOverride.Clone();
	}

	/* Everything Else */
	private void OnUnknownItemSelected(ShopItem item, BaseItemPickerData.PickerType type)
	{
		// Generic setup for badges, backgrounds, bundles and unknown items. A
		// Panel_ShopUnknownItem tied to m_Panel is pushed and initialised with 324 as its second
		// argument. Only bundles add the custom "menu" button for the bundle link, and
		// CleanupLastItem pops this panel on the next item.
		var relationships = new PanelRelationships();
		relationships.AddReference(m_Panel, -1);
		m_UnknownPanel = Services.UIManager.Push<Panel_ShopUnknownItem>(relationships, eShowType.SHOW, eLetterboxStyle.NONE);
		m_UnknownPanel.Initialise(item, 324f);

		switch (type)
		{
			case BaseItemPickerData.PickerType.Unknown:
			case BaseItemPickerData.PickerType.Badge:
			case BaseItemPickerData.PickerType.Background:
				break;

			case BaseItemPickerData.PickerType.Bundle:
				m_Panel.OnCustomAction = OnBundleLink;
				m_Panel.SetCustomButton(Panel_ShopItemViewer.eButtonDisplayState.Active, "menu");
				break;
		}

		HideMiscPanels();
	}

	private void OnBundleLink()
	{
		// Opens the bundle link and queues the same ownership refresh as the apartment link.
		m_Data.BundleLink.AttemptInvoke(m_Data.PreviewItem);
		m_ResumeActions += () =>
		{
			SetupOwnership(m_Data.PreviewItem);
		};
	}

	private void ShowWhoAvakins(bool display)
	{
		if (m_WhoAvakins != null)
		{
			for (int i = 0; i < m_WhoAvakins.Count; i++)
			{
				m_WhoAvakins[i].gameObject.SetActive(display);
			}
		}
	}

	/// <summary>
	/// Each partner is told to KillMe and its controller component is destroyed, then the list is
	/// emptied. Null entries are skipped.
	/// </summary>
	private void DeleteWhoAvakins()
	{
		if ((m_WhoAvakins == null) || m_WhoAvakins.Count == 0)
		{
			return;
		}

		foreach (AvakinController ac in m_WhoAvakins)
		{
			if (ac == null)
			{
				continue;
			}

			AvakinController ctrl = ac.GetComponent<AvakinController>();
			if (ctrl != null)
			{
				ctrl.KillMe();
			}

			GameObject.Destroy(ac);
		}

		m_WhoAvakins.Clear();
	}

	/// <summary>
	/// Back, close and the hardware back button all forward to the data's BackPressed callback.
	/// </summary>
	private void OnBackPressed()
	{
		m_Data.BackPressed.AttemptInvoke();
	}

	#endregion

	#region Overrides

	protected override void DisplayFeedback(string localisation)
	{
		// The feedback text is localised and anchored to the panel's feedback rect.
		Services.UIManager.ShowFeedback(Brivator.Localisation.GetText(localisation), m_Panel.FeedbackRect, Vector2.zero);
	}

	#endregion

	/// <summary>
	/// Toggles the preview item on the wishlist. At the list limit, adding shows a tooltip instead,
	/// while removing is still allowed. The button, the feedback and the metric update only when
	/// the manager reports success.
	/// </summary>
	private void OnWishListPressed()
	{
		ShopItem item = m_Data.PreviewItem;
		if (item == null)
		{
			return;
		}

		var wasWishListed = item.IsWishListed;
		if (!wasWishListed && Services.WishListManager.ReachedLimit)
		{
			Panel_TextTooltip.Spawn(
				m_Panel.PurchaseView.BtnWishListRectT,
				m_Panel,
				string.Empty,
				Brivator.Localisation.GetText("Wishlist_ReachLimit_Tooltip"));
			return;
		}

		bool result = wasWishListed ? Services.WishListManager.RemoveItem(item) : Services.WishListManager.AddItem(item);
		if (result)
		{
			m_Panel.SetWishList(Panel_ShopItemViewer.eButtonDisplayState.Active, !wasWishListed, true);
			WishListManager.ShowFeedback(!wasWishListed, m_Panel.FeedbackRect);

			// Metric
			if (m_Data.MetricData != null)
			{
				m_Data.MetricData[ShopUtils.MetricKeys.Action] = wasWishListed ? ShopUtils.MetricKeys.RemoveFromWishlist : ShopUtils.MetricKeys.AddToWishlist;
				new GARRAREX.Metrics.UserRetailShopItemPreviewed(m_Data.MetricData).Send();
			}
		}
	}


	private void ShareItem()
	{
		// Shares only when sharing is enabled. Animations, areas, petkins and bundles get their
		// own category and body keys, and every other type gets the generic ones. The type name is
		// passed along, and a share metric with the category, subcategory and hidden flag is sent.
		if (ShopUtils.ShareSettings.shareEnabled)
		{
			var categoryKey = "Share_ShopCategory_Generic";
			var bodyKey = "Share_ShopItem_Generic";
			var nativeTitleKey = "Share_ShopItem_NativeTitle";

			//Chose appropriate share description based on supported item type
			var shopItem = m_Data.PreviewItem;
			var itemType = GetItemType(shopItem);

			switch (itemType)
			{
				case BaseItemPickerData.PickerType.Animation:
				case BaseItemPickerData.PickerType.AnimationSet:
				case BaseItemPickerData.PickerType.AnimationGroup:
					categoryKey = "Share_ShopCategory_Anim";
					bodyKey = "Share_ShopItem_Anim";
					break;

				case BaseItemPickerData.PickerType.Area:
					categoryKey = "Share_ShopCategory_Apartment";
					bodyKey = "Share_ShopItem_Apartment";
					break;
				case BaseItemPickerData.PickerType.Petkin:
					categoryKey = "Share_ShopCategory_Pet";
					bodyKey = "Share_ShopItem_Pet";
					break;
				case BaseItemPickerData.PickerType.Bundle:
					categoryKey = "Share_ShopCategory_Bundle";
					bodyKey = "Share_ShopItem_Bundle";
					break;
			}

			ReferralManager.ShareShopItem(shopItem, categoryKey, bodyKey, nativeTitleKey, itemType.ToString(), true);

			var shareEventPressed = "shop_item_share_pressed";
			var shareThis = new Dictionary<string, object>();
			shareThis.Add("item_category", shopItem.CategoryAsString);
			shareThis.Add("item_subcategory", shopItem.SubcategoryAsString);
			shareThis.Add("item_hidden", shopItem.Hidden);
			MetricsManager.Brivator(shareEventPressed, shareThis);
		}
	}

	/// <summary>
	/// Static, so it can show or hide the current equip popup from outside this state. It does
	/// nothing when there is no popup.
	/// </summary>
	public static void ToggleEquipPopup(bool toggleState)
	{
		if (m_EquipPopup != null)
		{
			m_EquipPopup.gameObject.SetActive(toggleState);
		}
	}

	private void OnItemChanged(ItemInformation itemInfo)
	{
		LogService.Log(ZString.Format("MORGAN : Item changed to type {0} Audio:{1}", itemInfo.GetItemType().ToString(), itemInfo.GetHasAudio() ? "true": "false"));
		// An item with its own audio mutes music and ambient sound and lifts the ducking. Any
		// other item brings them back, ducked.
		if (itemInfo.GetHasAudio())
		{
			// Turn off all audio
			AdjustAudio(false, false);
		}
		else
		{
			AdjustAudio(true, true);
		}
	}

	private void OnItemViewerStateChanged(ItemViewer.ItemViewerState viewerState)
	{
		LogService.Log(ZString.Format("MORGAN : ItemViewer changed state: {0}", viewerState.ToString()));
		// When the viewer becomes inactive, music and ambient sound return, ducked.
		if (viewerState == ItemViewer.ItemViewerState.NotActive)
		{
			AdjustAudio(true,true);
		}
	}

	/// <summary>
	/// audioOn chooses between mute and unmute, and audioDucked chooses between duck and unduck.
	/// Both apply to Music and Ambient_Scene, with this state as the owner. OnExit, OnSuspend and
	/// OnResume pass (true, false).
	/// </summary>
	private void AdjustAudio(bool audioOn, bool audioDucked)
	{
		if (audioOn)
		{
			Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
			Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Scene);
		}
		else
		{
			Services.AudioManager.Mute(this, AudioManager.AudioType.Music);
			Services.AudioManager.Mute(this, AudioManager.AudioType.Ambient_Scene);
		}

		if (audioDucked)
		{
			Services.AudioManager.Duck(this, AudioManager.AudioType.Music);
			Services.AudioManager.Duck(this, AudioManager.AudioType.Ambient_Scene);
		}
		else
		{
			Services.AudioManager.UnDuck(this, AudioManager.AudioType.Music);
			Services.AudioManager.UnDuck(this, AudioManager.AudioType.Ambient_Scene);
		}
	}

	/// <summary>
	/// Shows the equip-style prompt and keeps it in the static m_EquipPopup. The cancel path clears
	/// that reference through OnCancelEquipPopup.
	/// </summary>
	private static void DisplayEquipPopup(GARRAREX.LocalisationKey bodyText, GARRAREX.LocalisationKey rightButton, GARRAREX.LocalisationKey leftButton, Action OnRightAction)
	{
		m_EquipPopup = PopupController.Show(
			PopupDataFactory.GetEquipPrompt(
				bodyText,
				rightButton,
				leftButton,
				OnRightAction, OnCancelEquipPopup
			)
		);
	}

	#region Data

	private const string IdKey = "State_ShopItemViewer";
	/// <summary>
	/// Static, so every instance shares it and ToggleEquipPopup can reach it.
	/// </summary>
	private static Panel_Popup m_EquipPopup = null;

	private Panel_ShopItemViewer m_Panel;
	private Panel_ShopUnknownItem m_UnknownPanel;
	/// <summary>
	/// The misc bars, keyed "Anim" and "Colour".
	/// </summary>
	private readonly Dictionary<string, Panel> m_MiscPanel = new Dictionary<string, Panel>(4);

	/// <summary>
	/// These three are static, so they outlast a single visit and every instance shares them.
	/// OnExit nulls m_PreviousItem but keeps the avatar.
	/// </summary>
	private static ShopItem												m_PreviousItem = null;
	private static EditableAvakin										m_EditableAvakin = null;
	private static CameraFocusSetting									m_LastFocus = null;

	/// <summary>
	/// The last subcategory chosen for zoom, kept through manual zoom-outs so zooming in can return
	/// to it.
	/// </summary>
	private string m_CameraZoomLocation;
	private bool m_ManuallyZoomedOut = false;
	private List<AvakinController> m_WhoAvakins = null;
	private bool m_IsInBundleMode = false;
	private bool m_IsInfoShowing = false;
	/// <summary>
	/// Work queued while another state is on top, run and cleared in OnResume.
	/// </summary>
	private System.Action m_ResumeActions;
	private bool m_EnterFromLeft = true;
	private bool m_UnderwearMemory;
	private Coroutine m_PairedAnimationsCoroutine = null;
	/// <summary>
	/// The picker type the camera is currently set up for. None makes the next selection set up the
	/// camera.
	/// </summary>
	private BaseItemPickerData.PickerType m_cameraPickerType = BaseItemPickerData.PickerType.None;
	private CameraSystem2.CameraSetting m_petkinLastCameraSettings = null;
	private CameraSystem2.eCameraType m_cameraType = CameraSystem2.eCameraType.Frontend;

	/// <summary>
	/// Initialised to ulong.MaxValue and overwritten by every HandleProductUri call.
	/// </summary>
	private ulong m_NativeEComItemID = ulong.MaxValue;

	/// <summary>
	/// The purchase follow-up for the current item, set by the wearable, animation-set and petkin
	/// setups and cleared by CleanupLastItem.
	/// </summary>
	private Action<ShopItem> m_CustomPurchaseComplete;

	#endregion
}
