/*
 * Shared base for the dance item picker states: each subclass receives a DanceItemPickerDataHolder
 * through AttachData, takes its view from it, and maps enter and exit onto resume and suspend. Its
 * helpers play an item on the live avatar, show or dismiss the hover preview, and open the quick
 * shop. The preview and quick shop helpers send their metric event before acting, while PlayItem
 * sends it after starting playback. A successful quick-shop purchase marks the current data dirty,
 * records the item, calls SetCurrentData and pops the quick shop, with OnCurrentDataChanged hooked
 * to the filter event so that subclasses can redraw.
 */
using EnhancedUI.EnhancedScroller;
using Google.Protobuf.Collections;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using States.ItemPicker;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class DanceItemPickerState_Base : State
{
	/// <summary>
	/// A titled group that can be collapsed; it starts expanded, and subclasses fill m_ID and
	/// m_Title.
	/// </summary>
	public abstract class Folder
	{
		public string ID
		{
			get
			{
				return m_ID;
			}
		}

		public virtual string Title
		{
			get
			{
				return m_Title;
			}
		}

		public bool Expanded
		{
			get
			{
				return m_Expanded;
			}
			set
			{
				m_Expanded = value;
			}
		}

		protected string m_ID = string.Empty;

		protected string m_Title = string.Empty;

		protected bool m_Expanded = true;
	}

	protected DanceItemPickerDataHolder m_DataHolder;

	protected LiveDrawerView_DanceItemPicker m_View;

	public DanceItemPickerState_Base()
	{
		// The state ID is the runtime class name, e.g. "DanceItemPickerState_Filter" for that
		// subclass.
		base.Id = GetType().Name;
	}

	protected override void OnEnter()
	{
		// Enter and exit only forward to resume and suspend, so subclasses put their wiring in
		// OnResume and OnSuspend and it runs again on every return to the state.
		OnResume();
	}

	protected override void OnExit()
	{
		OnSuspend();
	}

	public override void AttachData(object obj)
	{
		DanceItemPickerDataHolder danceItemPickerDataHolder = obj as DanceItemPickerDataHolder;
		// Objects of any other type are ignored and the holder already attached is kept.
		if (danceItemPickerDataHolder != null)
		{
			m_DataHolder = danceItemPickerDataHolder;
		}
	}

	protected virtual void OnCurrentDataChanged()
	{
	}

	protected void PlayItem(AnimationItem item, bool loop, string category, string scope, string folder = null)
	{
		// In toggle mode, choosing the item that is already playing pauses or resumes it instead
		// of restarting it.
		if (m_DataHolder.m_StateData.m_TogglePlayAndPause)
		{
			Brivator.AvakinController avakinController = GARRAREX.Services.LifeClient.LiveAvatar.Animation.AvakinController;
			string actionAnimationPath = avakinController.GetActionAnimationPath();
			// Matching is by substring, so the bundle name only has to appear somewhere in the
			// current action path or state name.
			if (!string.IsNullOrEmpty(actionAnimationPath) && actionAnimationPath.Contains(item.BundleName))
			{
				IEnumerator enumerator = avakinController.GetAnimation.GetEnumerator();
				while (enumerator.MoveNext())
				{
					AnimationState animationState = enumerator.Current as AnimationState;
					if (animationState != null && animationState.name.Contains(item.BundleName))
					{
						// paused is true when the state's speed is zero, so the
						// animation resumes. The event receives the opposite value. The early
						// return skips metrics and daily tasks.
						bool paused = !(animationState.speed > 0f);
						GARRAREX.Services.LifeClient.LiveAvatar.Avakin.ToggleAnimationPlaying(paused);
						m_DataHolder.m_StateData.m_OnTogglePlayPauseEvent.AttemptInvoke(item, !paused);
						return;
					}
				}
			}
			// This is a different item from the one playing, so playback is switched on with the
			// same true value the resume case uses before the new clip starts.
			GARRAREX.Services.LifeClient.LiveAvatar.Avakin.ToggleAnimationPlaying(true);
		}
		// Order here: start the clip, send the metric, raise the new-animation event, then count
		// daily tasks.
		GARRAREX.Services.LifeClient.LiveAvatar.PlayAnimationImmediate(item.BundleName, loop);
		DanceItemPickerDataHolder.SendMetrics(DanceItemPickerDataHolder.eMetricEvent.Item_Play, item.BundleName, category, scope, folder);
		m_DataHolder.m_StateData.m_OnNewAnimPlayedEvent.AttemptInvoke(item);
		string subcategoryAsString = item.ItemBundle.SubcategoryAsString;
		// Maps subcategory to daily task: "dance" to single_dance, "pose" to single_pose, "action"
		// and "emote" to single_action. Any other subcategory counts toward no task. Each play
		// adds 1, keyed by the current area ID.
		switch (subcategoryAsString)
		{
		case "dance":
			TaskManager.UpdateDailyTasks("single_dance", 1, GARRAREX.Services.Apartment.AreaId.ToString(), TaskManager.eDuplicateState.Any);
			break;
		case "pose":
			TaskManager.UpdateDailyTasks("single_pose", 1, GARRAREX.Services.Apartment.AreaId.ToString(), TaskManager.eDuplicateState.Any);
			break;
		default:
			if (subcategoryAsString == "action" || subcategoryAsString == "emote")
			{
				TaskManager.UpdateDailyTasks("single_action", 1, GARRAREX.Services.Apartment.AreaId.ToString(), TaskManager.eDuplicateState.Any);
			}
			break;
		}
	}

	protected void ShowPreview(RectTransform rt, ShopItem item, string category, string scope, string folder = null)
	{
		// The preview metric carries the first animation's bundle name, whereas the quick shop
		// metric carries the item ID.
		DanceItemPickerDataHolder.SendMetrics(DanceItemPickerDataHolder.eMetricEvent.Item_Preview, item.AnimationParams.AnimationItems[0].BundleName, category, scope, folder);
		m_View.ShowPreview(rt, item);
	}

	protected void DismissPreview()
	{
		m_View.DismissPreview();
	}

	protected void ShowQuickShop(PurchaseManager.eScope purchaseScope, ShopItem item, string category, string scope, string folder = null)
	{
		DanceItemPickerDataHolder.SendMetrics(DanceItemPickerDataHolder.eMetricEvent.Item_QuickShop, item.ID, category, scope, folder);
		State_QuickShop.AttachmentData attachmentData = new State_QuickShop.AttachmentData();
		attachmentData.Item = item;
		attachmentData.Parent = null;
		attachmentData.UseWhoAvakin = true;
		attachmentData.Scope = purchaseScope;
		attachmentData.PurchaseContext = category;
		// The category string serves as both the purchase context and the completion context.
		attachmentData.m_CompleteContext = category;
		attachmentData.m_OnPurchaseComplete = OnPurchasedItem;
		Services.GameStateManager.Push<State_QuickShop>(attachmentData);
	}

	private void OnPurchasedItem(PurchaseManager.ePurchaseState state, ShopItem item, string context)
	{
		if (state == PurchaseManager.ePurchaseState.Success)
		{
			// Removing before adding keeps a single subscription when several purchases succeed.
			BaseItemPickerDataHolder.OnItemDataFiltered -= OnCurrentDataChanged;
			BaseItemPickerDataHolder.OnItemDataFiltered += OnCurrentDataChanged;
			// Failed or cancelled purchases skip all of this and leave the quick shop open. On
			// success, the dirty flag and RecentlyPurchased are set before SetCurrentData is
			// called.
			m_DataHolder.GetCurrent().IsDirty = true;
			m_DataHolder.RecentlyPurchased = item;
			m_DataHolder.SetCurrentData();
			Services.GameStateManager.PopExact<State_QuickShop>();
		}
	}
}
