/*
 * Runs an external shop visit as a nested state machine. A caller attaches an item ID, and
 * entering fetches that item and its variants, then pushes the item-details state. While the fetch
 * runs, a spinner shows and the top bar is hidden. On failure it pops the spinner, shows an error
 * popup and pops itself. Attaching new data over old marks the UI for a reset, which OnResume
 * performs by popping the details and review-order states and fetching again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysharp.Text;
using GARRAREX;
using static GARRAREX.StateMachine;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using static GARRAREX.Services;
using static PopupController;
using Object = UnityEngine.Object;

namespace States.Shop.External
{
    public class State_NativeEComShop : GameStateWithStateMachine
    {
        #region Data

        /// <summary>
        /// Attached by the caller: the item to fetch, optional metrics to copy from, and a reward
        /// item passed through to the details state.
        /// </summary>
        public class PushStateData
        {
            public ulong ItemID;

            public Dictionary<string, object> MetricData;

            public string AvakinRewardItem;
        }

        /// <summary>
        /// Set only by AttachData; while null, entering and resetting fetch nothing.
        /// </summary>
        private PushStateData Data;

        /// <summary>
        /// The UI needs to do a full reset everytime the state is reloaded.
        /// </summary>
        private bool ResetUI { get; set; }

        #endregion

        #region State Override

        public State_NativeEComShop()
        {
            Id = nameof(State_NativeEComShop);
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            if (Data != null)
            {
                Setup(Data.ItemID);
            }
        }

        protected override void OnExit()
        {
            base.OnExit();
            
            // Removes the key from the caller's own dictionary; GenerateMetrics writes its
            // instance ID into a separate new dictionary, which this does not touch.
            if (Data?.MetricData != null)
            {
                Data.MetricData.Remove(ShopUtils.MetricKeys.InstanceId);
            }
        }

        protected override void OnSuspend()
        {
            base.OnSuspend();
            
            // The top bar shows while another state covers this one, and OnResume hides it again.
            UIManager.TopBarManager.ToggleVisiblity("NativeEComShop", true);
        }

        protected override void OnResume()
        {
            base.OnResume();
            
            UIManager.TopBarManager.ToggleVisiblity("NativeEComShop", false);
            
            // ResetUI is set only when AttachData replaced existing data, so resuming with no new
            // data keeps the current UI.
            if (ResetUI)
            {
                OnReset();
            }
        }
        
        protected override void OnReset()
        {
            base.OnReset();
            
            if (Data == null) { return; }

            ResetUI = false;
            
            // Removes any details and review-order states left from the previous item before Setup
            // pushes a fresh details state.
            m_StateMachine.PopExact<State_NativeEComItemDetails>();
            m_StateMachine.PopExact<State_NativeEComReviewOrder>();

            // Start the process of waiting for the response from the server and build the NativeECom UI state
            Setup(Data.ItemID);
        }

        public override void AttachData(object obj)
        {
            if (obj is PushStateData pushData)
            {
                // True only when this replaces earlier data, meaning the state is being reused;
                // the first attach leaves it false.
                ResetUI = Data != null;
                
                Data = pushData;
            }
            else
            {
                // An object of any other type clears the flag and keeps the old data.
                ResetUI = false;
            }
        }

        #endregion


        #region Setup

        /// <summary>
        /// Callers return before the fetch finishes; on success the spinner pushed here is not
        /// popped by this method.
        /// </summary>
        private async void Setup(ulong itemID)
        {
            UIManager.TopBarManager.ToggleVisiblity("NativeEComShop", false);
            
            UIManager.PushSpinner("NativeEComShop", Brivator.Localisation.GetText("GettingNativeEComItem"));
            
            State_NativeEComItemDetails.PushStateData pushData = await SetupPushStateData(itemID);
            
            // Only push if the requested itemID exists and it was successfully setup and retreived
            if (pushData != null)
            {
                // Null when the caller supplied no metrics.
                pushData.MetricData = GenerateMetrics(pushData.NativeEComShopItem);
                
                m_StateMachine.Push<State_NativeEComItemDetails>(pushData);
            }
            
            // If the state failed to pop the spinner and show a error/close the state
            else
            {
                UIManager.PopSpinner("NativeEComShop");
                
                ShowMessage(PopupDataFactory.eButtonType.OK, Brivator.Localisation.GetText("NativeEComItem_SomethingWentWrong_Title"), 
                    Brivator.Localisation.GetText("NativeEComItem_SomethingWentWrong_Body"));
                
                ShouldExitShop();
            }
        }

        private Dictionary<string, object> GenerateMetrics(NativeEComShopItem nativeecomItem)
        {
            // With no caller metrics, no dictionary is built and the details state receives null.
            if (Data.MetricData == null || Data.MetricData.Count == 0) { return null; }

            // Capacity 5 covers the most entries written below: instance ID, item ID, source,
            // external ID and price.
            Dictionary<string, object> metricsData = new Dictionary<string, object>(5);
            
            // A new GUID per call, so each fetch of the item gets its own instance ID.
            metricsData[ShopUtils.MetricKeys.InstanceId] = Guid.NewGuid().ToString();

            void SetMetricEntry(string id)
            {
                // A caller value is copied only when HasValidKey accepts it for that key;
                // otherwise the entry is left out.
                if (Data.MetricData.HasValidKey(id))
                {
                    metricsData.Add(id, Data.MetricData[id]);
                }
            }
            
            SetMetricEntry(ShopUtils.MetricKeys.ItemID);

            SetMetricEntry(ShopUtils.MetricKeys.Source);

            metricsData.Add(ShopUtils.MetricKeys.ExternalItemId, nativeecomItem.ItemId);

            metricsData.Add(ShopUtils.MetricKeys.CurrentPriceUSD, nativeecomItem.SalePrice);

            return metricsData;
        }

        private async Task<State_NativeEComItemDetails.PushStateData> SetupPushStateData(ulong itemId)
        {
            try
            {
                // Throws if the service returns null; the catch below turns that into a null
                // result.
                NativeEComShopItem nativeecomShopItem = await GetSingleShopItem(itemId);

                if (nativeecomShopItem.HasVariantIds())
                {
                    // The element type is nullable, so the variant list may hold null entries.
                    List<NativeEComShopItem?> variants = await Services.NativeECom.GetMultipleShopItems(nativeecomShopItem.VariantIds, 20);

                    nativeecomShopItem.SetVariants(variants);
                }

                // ShouldExitShop goes in as the exit callback, letting the details state close
                // this shop.
                return new State_NativeEComItemDetails.PushStateData()
                {
                    OnExitExternalShop = ShouldExitShop,

                    NativeEComShopItem = nativeecomShopItem,
                    
                    AvakinRewardItem = Data.AvakinRewardItem
                };
            }
            catch (Exception e)
            {
                // Any failure in fetching, variant lookup or building is logged and returned as
                // null, which Setup handles as the error path.
                LogService.LogError(e.ToString());
                return null;
            }
        }

        private async Task<NativeEComShopItem> GetSingleShopItem(ulong itemId)
        {
            NativeEComShopItem? nativeecomShopItem = await Services.NativeECom.GetSingleShopItem(itemId);

            // Turns a null result into an exception carrying the ID, so callers only receive
            // non-null items.
            return nativeecomShopItem ?? throw new Exception(ZString.Format("Unable to Get NativeECom Shop Item with Id {0}", itemId));
        }
        #endregion

        #region Callbacks

        /// <summary>
        /// Used both by the failure path in Setup and by the details state through its exit
        /// callback.
        /// </summary>
        private void ShouldExitShop()
        {
            UIManager.TopBarManager.ToggleVisiblity("NativeEComShop", true);

            // Refresh static data when leaving external shop.
            GARRAREX.Services.User.GetOwnedItemList();
            
            // Pops this state from the owning state machine rather than its own nested one.
            m_OwningManager.PopExact<State_NativeEComShop>();
        }

        #endregion
    }
}
