/*
 * Base state for shop item detail screens. It holds the attached data (the previewed item plus the
 * callbacks and context the caller supplies) and gives subclasses shared purchase and gift flows.
 * PurchaseItems hands items to PurchaseManager with OnPurchaseComplete as callback; on success it
 * shows feedback unless a lightning sale state exists, then OnItemPurchaseSuccess records metrics
 * and marks items dirty. Gifting runs GiftItem, then the friend selector, OnGiftFriendSelected, a
 * purchase with a recipient, OnGiftFinished and finally OnItemGifted. GetPurchaseScope can replace
 * the attached scope for Petkins items from configuration.
 */
using GARRAREX;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using System.Linq;
using System;
using Cysharp.Text;

public class State_ShopBaseItemDetail : State
{
    #region Attachment Data
    public class AttachmentData : State_ShopMaster.AttachmentBase
    {
        public ShopItem PreviewItem;
        public ShopItem BundleItem;
        public Action<bool> Transition;
        public Action BrandLink;
        public Action<ShopItem> BundleLink;
        public Action<ShopItem> ApartmentLink;
        /// <summary>
        /// True only when a bundle item is attached and it is itself flagged as a bundle.
        /// </summary>
        public bool HasBundleItem => BundleItem != null && BundleItem.IsBundle;
        /// <summary>
        /// Passed with SearchResult to SwagSE.SwagPurchase for every bought or gifted item.
        /// </summary>
        public int CurrentIndex;
        public int ItemCount;
        public bool DisableBrandLink;
        public bool ViewingOnly;
        public bool PreviewedFromSearch;
        public SwagSE.SearchResult SearchResult { get; set; }
        public bool BlendIn;
        public PurchaseManager.eScope PurchasingScope;
    }
    #endregion

    #region Protected Fields
    protected AttachmentData m_Data;
    #endregion

    public override void AttachData(object obj)
    {
        if (obj != null)
        {
            // A null obj keeps the previous data; any other type throws InvalidCastException from
            // the direct cast.
            m_Data = (AttachmentData)obj;
        }
    }

    protected override void OnEnter()
    {
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler += DefaultMaintenanceHandler;
    }

    protected override void OnExit()
    {
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= DefaultMaintenanceHandler;
    }

    #region Internal Operations
    protected void PurchaseItems(List<ShopItem> items, PurchaseManager.eScope scope)
    {
        // A null recipient makes this a purchase for the player; the gift path passes the chosen
        // friend instead.
        Services.PurchaseManager.AttemptPurchase(items, null, OnPurchaseComplete, true, scope, null, m_Data.MetricData);
    }

    protected virtual void OnPurchaseComplete(PurchaseManager.ePurchaseState state, List<ShopItem> shopItems)
    {
        // Failed or cancelled states do nothing here.
        if (state == PurchaseManager.ePurchaseState.Success)
        {
            if(!Services.GameStateManager.HasState<State_LightningSale>())
                DisplayFeedback("Feedback_Purchased");

            OnItemPurchaseSuccess(shopItems);
        }
    }

    protected virtual void OnItemPurchaseSuccess(List<ShopItem> items)
    {
        for(int i = 0; i < items.Count; i++)
        {
            ShopItem item = items[i];

            // Any items purchased with crowns, track with AppsFlyer and analytics, for crown spending purposes.
            if (item.CostType == ShopItem.Types.eCostType.Crowns)
            {
                // Crown purchases send the same dictionary to both AppsFlyer and Firebase.
                var eventValue = new Dictionary<string, string>();
                eventValue.Add("af_price", item.SaleCost.ToString());
                eventValue.Add("af_content_type", item.CategoryAsString);
                eventValue.Add("af_content_id", item.ID);
                eventValue.Add("af_content", item.Name);
                eventValue.Add("af_currency", "Crowns");


                var appsFlyer = GARRAREXMetrics.GetPlatform(Brivator.Metrics.GARRAREXMetrics.Platform.AppsFlyer);
                appsFlyer.SendAppEvent("af_spent_credits", eventValue , false);

                var firebase = GARRAREXMetrics.GetPlatform(Brivator.Metrics.GARRAREXMetrics.Platform.Firebase);
                firebase.SendAppEvent("spent_credits", eventValue, false);
            }

            SwagSE.SwagPurchase(item, m_Data.SearchResult, m_Data.CurrentIndex);

            m_Data.OnItemPurchased.AttemptInvoke(item);
            // Dirty items are marked for purchases only; OnItemGifted does not add to this set.
            ShopUtils.DirtyItems.Add(item);
        }
    }

    // Return true if the state has been pushed and the popup shouldn't show.
    protected bool GiftItem(ShopItem item, PurchaseManager.eScope scope, Panel panel, RectTransform toolTipRect)
    {
        // Returns false without a tooltip while a market feed state is current.
        if(Services.GameStateManager.GetCurrentState<State_MarketFeed>() != null)
        {
            // We can't buy or gift while selling.
            return false;
        }

        if(item == null)
        {
            return false;
        }

        if (item.CanGiftItem() == PurchaseManager.eGiftable.YES)
        {
            Services.GameStateManager.Push<State_FriendSelector>(new FriendSelectorData(State_FriendSelector.Style.Gift, State_FriendSelector.FilterType.Friends, (List<Brivator.Friend> friends) =>
            {
                OnGiftFriendSelected(friends, new List<ShopItem> { item }, scope);
            }).SetBackCallback(OnGiftBackPressed));
            return true;
        }
        else
        {
            // A non-giftable item shows its reason as a tooltip anchored to toolTipRect, and the
            // method returns false.
            item.DisplayGiftTooltip(panel, toolTipRect);
        }

        return false;
    }

    protected virtual void OnGiftBackPressed()
    {
    }

    protected virtual void OnGiftFriendSelected(List<Brivator.Friend> friends, List<ShopItem> items, PurchaseManager.eScope scope)
    {
        // Only select one friend from the friends list.
        if(friends != null && friends.Count == 1)
        {
            // Zero or several selected friends start no purchase; a single friend becomes the
            // recipient.
            Services.PurchaseManager.AttemptPurchase(items, friends[0], OnGiftFinished, true, scope, null, m_Data.MetricData);
        }
    }

    protected virtual void OnGiftFinished(PurchaseManager.ePurchaseState state, List<ShopItem> items)
    {
        if(state == PurchaseManager.ePurchaseState.Success)
        {
            OnItemGifted(items);
        }
    }

    /// <summary>
    /// Unlike OnItemPurchaseSuccess, this sends no crown-spend events and marks nothing dirty.
    /// </summary>
    protected virtual void OnItemGifted(List<ShopItem> items)
    {
        for(int i = 0; i < items.Count; ++i)
        {
            SwagSE.SwagPurchase(items[i], m_Data.SearchResult, m_Data.CurrentIndex);
            m_Data.OnItemPurchased.AttemptInvoke(items[i]);
        }
    }

    protected virtual void DisplayFeedback(string localisation)
    {
        UIManager.ShowFeedback(Localisation.GetText(localisation), 0.25f, 0.25f, 1f);
    }

    protected void BuildItem(ShopItem item)
    {
        // Marks the attached preview item dirty, which may differ from the item being built.
        ShopUtils.DirtyItems.Add(m_Data.PreviewItem);

        var machine = Services.BuildMachineManager.GetBuildMachineForShop(item);
        // The item is passed to the build machine state only when a shop machine exists for it and
        // is set to a different item; otherwise the state opens with no data.
        if (machine != null && machine.ItemId != item.ID)
        {
            Services.GameStateManager.Push<State_BuildMachine>(item);
        }
        else
        {
            Services.GameStateManager.Push<State_BuildMachine>();
        }
    }
    #endregion

    protected PurchaseManager.eScope GetPurchaseScope(ShopItem item)
    {
        PurchaseManager.eScope purchaseScope = m_Data.PurchasingScope;

        // Only Petkins items inside an apartment (AreaId above 0) can get an override; for example
        // area 1234 looks up the key "1234" under "AreaPurchaseScopes".
        if (item.Category == ShopItemIndex.PetkinsCategory.Index())
        {
            if (Services.Apartment.AreaId > 0)
            {
                Dictionary<string, object> configDictionary;
                Services.Configuration.GetValue("AreaPurchaseScopes", out configDictionary);

                if (configDictionary != null)
                {
                    var entryReferenceKey = Services.Apartment.AreaId.ToString();
                    if (configDictionary.GetValidEntry(entryReferenceKey, out string scopeValue))
                    {
                        try
                        {
                            // Parsing ignores case; on failure an error is logged and the attached
                            // scope is kept.
                            purchaseScope = (PurchaseManager.eScope)Enum.Parse(typeof(PurchaseManager.eScope), scopeValue, true);
                        }
                        catch
                        {
                            ZString.Format("Error parsing scope value for area {0}. Value \"{1}\" could not be parsed into a valid eScope", entryReferenceKey, scopeValue).LogError();
                        }
                    }
                }
            }
        }

        return purchaseScope;
    }
}
