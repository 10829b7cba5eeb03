/*
 * Shows a server-provided flash sale (pushed as a State_LightningSale game state) in response to
 * store events. The constructor hooks the store's purchase event, so each successful purchase made
 * outside app loading can call Show with the PostIAP scope. Show reads a per-scope flag from the
 * "FlashSale" configuration and starts the async Process only when that flag is true or the
 * configuration is incomplete. Process waits for any purchase award display to close, then
 * requests special offers for the scope and this device. It pushes the first returned sale as a
 * lightning sale state.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.ConfigurationClasses;
using GARRAREX.IAP;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace GARRAREX.Sales
{
    public class FlashSale
    {
        /// <summary>
        /// Member names are used as text twice: as keys inside the configuration "scope" dictionary
        /// and as the "scope" request parameter, so renaming a member changes both lookups.
        /// </summary>
        public enum eScope
        {
            Test,
            PostIAP,
            ShopOpen,
        }

        private const string JsonKey = "lightningsales";

        public FlashSale()
        {
            // Each constructed instance adds its own handler, so every live instance reacts to the
            // same purchase.
            Services.StoreFront.PurchaseEventHandler += OnPurchaseCallback;
        }

        ~FlashSale()
        {
            if (Services.Ref.StoreFront.Exists)
            {
                Services.StoreFront.PurchaseEventHandler -= OnPurchaseCallback;
            }
        }

        private void OnPurchaseCallback(bool successful, IAPOffer itemPurchased)
        {
            if (successful && Services.Main.AppState != Main.eAppState.Loading)
            {
                // A null offer or an offer with a null Goody still qualifies; only offers whose
                // AgeVerification is above zero suppress the sale.
                if (itemPurchased == null || itemPurchased.Goody == null || itemPurchased.Goody.AgeVerification <= 0)
                {
                    // Stops a second lightning sale state from being pushed while one is already
                    // on the state stack.
                    if (!Services.GameStateManager.HasState<State_LightningSale>())
                    {
                        Show(eScope.PostIAP);
                    }
                }
            }
        }


        public void Show(eScope scope)
        {
            bool shouldTest = false;
            // The three lookups short-circuit, so any missing level counts as missing conditions
            // and the sale is shown by default. For example, if "FlashSale" exists but has no
            // "scope" entry, Process runs; only an explicit false for the scope name blocks it.
            bool missingConditions =
                !Services.Configuration.GetValue("FlashSale", out Dictionary<string, object> flashSalesDict) ||
                !flashSalesDict.GetValidEntry("scope", out Dictionary<string, object> testConditionsDict, defaultValue: null) ||
                !testConditionsDict.GetValidEntry(scope.ToString(), out shouldTest, defaultValue: false);
            if (missingConditions || shouldTest)
            {
                Process(scope).Forget();
            }
        }

        private async UniTask Process(eScope scope)
        {
            // Polls each frame until the store stops displaying an award, so the sale never opens
            // over the purchase reward.
            await UniTask.WaitUntil(() => !Services.StoreFront.IsAwardDisplayed);

            Services.DataStore.TryGetValue(JsonKey, out string json);
            string deviceId = SystemInfo.deviceUniqueIdentifier;
            
            Services.RestClient.Builder()
                .WithParameter("scope", scope)
                .WithParameter("device_id", deviceId)
                .Build(ServerManagerRestKeys.GetSpecialOffers, out IWebRequest webRequest);

            // Request data from server
            await webRequest.Send();

            FlashSaleData flashSaleData = default;

            if (webRequest.WasSuccessful)
            {
                if (webRequest.ResponseText != null && scope == eScope.PostIAP)
                {
                    // For post-purchase requests, the raw response goes to the store's bundle
                    // sequence, and that step is awaited before the sale JSON is parsed.
                    await Services.StoreFront.BundleSequenceReadyToBeProcessed(webRequest.ResponseText);
                }
                
                LogService.Log(webRequest.ResponseText);
                
                try
                {
                    flashSaleData = JsonUtility.FromJson<FlashSaleData>(webRequest.ResponseText);
                }
                catch (Exception ex)
                {
                    LogService.LogError("FlashSale: received invalid json " + ex.Message);
                }

                if (flashSaleData.data.sales.Length > 0)
                {
                    // Only the first sale in the response is shown; any others are ignored.
                    var sale = flashSaleData.data.sales[0];
                    var saleScope = (eScope)Enum.Parse(typeof(eScope), scope.ToString());

                    var lightningSale = new LightningSale { scope = saleScope, sale = sale };
                    Services.GameStateManager.TryPushState(new State_LightningSale(),lightningSale);
                }
            }
        }
    }
}
