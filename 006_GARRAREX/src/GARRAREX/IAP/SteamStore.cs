/*
 * Connects Unity IAP to Steam microtransactions through a custom store. Initialization registers
 * Steam callbacks, loads item definitions and prices, and reads saved purchases, and product
 * retrieval waits until definitions and prices are both loaded. A purchase sends an init request
 * through the game's web services and builds a JSON receipt. It completes when Steam reports the
 * user's authorization, and the purchase is written to steam.json before Unity hears it succeeded.
 * FinishTransaction removes the entry, then deletes the file or replays the newest remaining
 * entry. The current item, receipt, order and transaction fields hold a single purchase shared
 * across these steps.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using GARRAREX.Utils.Extensions;
using JsonFx.Json;
using Cysharp.Threading.Tasks;
using GARRAREX.UI.Panels;

namespace GARRAREX.IAP
{
    public class SteamStore : CustomStore
    {
        /// <summary>
        /// Retry schedule for WaitUntilItemDefinitionsAreSet: the delay starts at 0 s and grows by
        /// 0.2 s per attempt, so ten attempts wait 0, 0.2, … 1.8 s, about 9 s in total plus frame
        /// yields.
        /// </summary>
        private const int MaxWaitRetries = 10;
        private const float TimeBetweenRetries = 0f;
        private const float TimeIncreasePerAttempt = 0.2f;

        /// <summary>
        /// Steam callback and call-result handles are kept in fields so they stay registered for as
        /// long as this store exists.
        /// </summary>
        private Steamworks.CallResult<Steamworks.SteamInventoryRequestPricesResult_t> m_RequestedPricesCallResult;
        private Steamworks.Callback<Steamworks.MicroTxnAuthorizationResponse_t> m_MicroTxnCallback;
        private Steamworks.Callback<Steamworks.SteamInventoryDefinitionUpdate_t> m_InventoryDefinitionCallback;
        private Steamworks.Callback<Steamworks.GameOverlayActivated_t> m_GameOverlayActivated;
        private Steamworks.Callback<Steamworks.SteamServersConnected_t> m_SteamServersConnected;
        /// <summary>
        /// Filled by GetAllItemsFromSteam; stays null when Steam reports no definitions, in which
        /// case GetItemDef returns a default definition with id 0.
        /// </summary>
        private Steamworks.SteamItemDef_t[] m_SteamItemsDefinition;

        private bool m_ItemsDefinitionsLoaded;
        /// <summary>
        /// Both flags gate WaitUntilItemDefinitionsAreLoaded. Only OnRequestPrices's success branch
        /// sets m_PricesLoaded.
        /// </summary>
        private bool m_PricesLoaded;
        private string m_CurrencyCode;
        private System.Globalization.CultureInfo m_CurrencyCultureInfo;
        private string m_CountryCode;
        private string m_LanguageCode;
        private ulong m_SteamId;

        /// <summary>
        /// Pending Steam purchases that are mirrored to steam.json. Entries are matched by sku when
        /// saving and by transactionId when clearing.
        /// </summary>
        private List<PurchaseData> StorePurchases { get; } = new List<PurchaseData>();

        /// <summary>
        /// State for the purchase in progress. Purchase, ReprocessPurchase and the Steam
        /// authorization callback read and overwrite these fields, and ClearPurchaseData resets
        /// them once the list is empty.
        /// </summary>
        private SteamItem m_CurrentPurchasingItem;
        private string m_CurrentReceipt;
        private string m_CurrentOrderId;
        private string m_TransactionId;

        public SteamStore()
        {
            Title = "Steam";
            // Turns off the standard purchasing module, so this store answers all product and
            // purchase calls itself.
            UseStandardModule = false;
        }

        public override void Initialize(IStoreCallback callback)
        {
            base.Initialize(callback);

            // Steam setup needs a logged-on user. Without one, setup is deferred until Steam
            // reports that its servers connected.
            if (SteamManager.Initialized && Steamworks.SteamUser.BLoggedOn())
            {
                InternalInitialise();
            }
            else
            {
                m_SteamServersConnected = Steamworks.Callback<Steamworks.SteamServersConnected_t>.Create(OnSteamServersConnected);
            }
        }

        private void InternalInitialise()
        {
            // Registers the authorization callback before any purchase can start, because
            // OnMicroTxnAuthorizationResponse is the only path that completes a new purchase.
            m_MicroTxnCallback = Steamworks.Callback<Steamworks.MicroTxnAuthorizationResponse_t>.Create(OnMicroTxnAuthorizationResponse);
            m_InventoryDefinitionCallback = Steamworks.Callback<Steamworks.SteamInventoryDefinitionUpdate_t>.Create(OnInventoryResponse);

            Steamworks.SteamInventory.LoadItemDefinitions();

            // The price request is asynchronous, and OnRequestPrices receives the result and sets
            // the currency code and culture used for price strings.
            m_RequestedPricesCallResult = Steamworks.CallResult<Steamworks.SteamInventoryRequestPricesResult_t>.Create(OnRequestPrices);
            Steamworks.SteamAPICall_t apiCall = Steamworks.SteamInventory.RequestPrices();
            m_RequestedPricesCallResult.Set(apiCall);

            m_CountryCode = Steamworks.SteamUtils.GetIPCountry();
            DebugAssert.Assert(m_CountryCode.IsNotNullOrEmpty(), "m_CountryCode not set");

            // Steam does not return language locale but instead a language like "french"
            // CPP does a conversion to a 2 letter code : Mapping for Steam languages to ISO 639-1 language codes
            // https://stackoverflow.com/questions/10175796/mapping-for-steam-languages-to-iso-639-1-language-codes

            string localeTag = Brivator.Localisation.LanguageTag;
            // Reduces the locale tag to two letters: "fr-FR" gives "fr", and a tag without a dash,
            // such as "fr", is used as is.
            int splitIndex = localeTag.IndexOf('-');
            string shortCode = localeTag;
            if (splitIndex >= 0)
            {
                // Takes the first two characters whatever the dash position is, so a longer
                // language prefix is cut to two letters.
                shortCode = localeTag.Substring(0, 2);
            }
            m_LanguageCode = shortCode;
            DebugAssert.Assert(m_LanguageCode.IsNotNullOrEmpty(), "m_LanguageCode not set");

            // Runs without being awaited. Product retrieval and saved-purchase loading do not
            // depend on this order, because they poll m_ItemsDefinitionsLoaded.
            GetAllItemsFromSteam().Forget();

            m_SteamId = Steamworks.SteamUser.GetSteamID().m_SteamID;

            // Loads steam.json in the background. It first waits for definitions and prices, then
            // replays the newest saved purchase.
            LoadPurchaseData().Forget();
        }

        /// <summary>
        /// Runs on each servers-connected event until the user is logged on. Then it initializes
        /// once and drops the callback so it cannot initialize again.
        /// </summary>
        private void OnSteamServersConnected(Steamworks.SteamServersConnected_t param)
        {
            if (SteamManager.Initialized && Steamworks.SteamUser.BLoggedOn())
            {
                InternalInitialise();
                m_SteamServersConnected.Dispose();
                m_SteamServersConnected = null;
            }
            else
            {
                DebugAssert.Message("Failed to connect to Steam servers. Steamworks may not be initialized properly.");
            }
        }

        public override void RetrieveProducts(System.Collections.ObjectModel.ReadOnlyCollection<ProductDefinition> products)
        {
            // The returned task is not awaited. Unity gets the product list later, through
            // StoreCallback.OnProductsRetrieved.
            CompleteProductsRetrieve(products);
        }

        public override void Purchase(ProductDefinition product, string developerPayload)
        {
            BaseOffer offer = Services.StoreFront.PurchaseItem;
            // The store-specific id is parsed as the Steam item definition id, with 0 when it is
            // not a number.
            int itemId = product.storeSpecificId.ToInt32(0);
            // The price comes from Steam in cents: 499 becomes amount 499 in the SteamItem sent to
            // the web service.
            if (Steamworks.SteamInventory.GetItemPrice(GetItemDef(itemId), out ulong itemPrice, out ulong priceAmount))
            {
                m_CurrentPurchasingItem = new SteamItem
                {
                    amount = (int)itemPrice,
                    sku = (ulong)itemId,
                    description = offer != null ? offer.Name : product.id,
                    quantity = 1,
                    category = product.type == ProductType.Subscription ? "Consumable" : product.type.ToString()
                };
                StartPurchase(m_CurrentPurchasingItem);
            }
            else
            {
                DebugAssert.Assert(false, "Failed to retrieve GetItemPrice");
            }
        }

        public override void FinishTransaction(ProductDefinition product, string transactionId)
        {
            // Unity calls this after processing a purchase. The entry with this transaction id is
            // removed from the saved list, and its receipt is not kept.
            ClearPurchaseData(transactionId).Forget();
        }

        /// <summary>
        /// Linear search of the loaded definitions. A missing id or unloaded list returns default,
        /// whose m_SteamItemDef is 0, and callers treat that as "not found".
        /// </summary>
        private Steamworks.SteamItemDef_t GetItemDef(int defId)
        {
            if (m_SteamItemsDefinition != null && m_SteamItemsDefinition.Length > 0)
            {
                foreach (var itemDef in m_SteamItemsDefinition)
                {
                    if (itemDef.m_SteamItemDef == defId)
                    {
                        return itemDef;
                    }
                }
            }

            return default;
        }

        private async UniTask GetAllItemsFromSteam()
        {
            // Load item definitions
            await WaitUntilItemDefinitionsAreSet();
            uint nItemDefinitions = 0;
            // Called with a null array, so it only returns the definition count. A failed call or
            // a count of 0 still marks definitions as loaded, so waiting code can continue.
            if (!Steamworks.SteamInventory.GetItemDefinitionIDs(null, ref nItemDefinitions) || nItemDefinitions == 0)
            {
                m_ItemsDefinitionsLoaded = true;
                return;
            }

            // Steam does not have a "GetAllItems" API. Instead we need to know id of each item
            // and manually retrieve them
            m_SteamItemsDefinition = new Steamworks.SteamItemDef_t[nItemDefinitions];
            // The second call fills the array that was sized from the first call's count.
            Steamworks.SteamInventory.GetItemDefinitionIDs(m_SteamItemsDefinition, ref nItemDefinitions);

            m_ItemsDefinitionsLoaded = true;
        }

        private void OnMicroTxnAuthorizationResponse(Steamworks.MicroTxnAuthorizationResponse_t pCallback)
        {
            // An authorized order completes the purchase in progress. A refusal reports failure
            // for the SKU stored in m_CurrentPurchasingItem.
            if (pCallback.m_bAuthorized == 1)
            {
                CompletePurchase(pCallback.m_ulOrderID);
            }
            else
            {
                // Micro transaction failed, notifying Unity
                StoreCallback.OnPurchaseFailed(new PurchaseFailureDescription(m_CurrentPurchasingItem.sku.ToString(),
                    PurchaseFailureReason.Unknown, "Purchase unauthorized."));
            }
        }

        private void OnInventoryResponse(Steamworks.SteamInventoryDefinitionUpdate_t pCallback)
        {
        }

        /// <summary>
        /// Returns the first specific culture whose region's ISO currency symbol equals the given
        /// code, for example "EUR" matches a euro region. It returns null when none match, and
        /// OnRequestPrices then falls back to the current culture.
        /// </summary>
        public System.Globalization.CultureInfo GetCultureInfoFromCode(string countryCode)
        {
            var allCultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures |
                                           CultureTypes.AllCultures);

            foreach (var culture in allCultures)
            {
                // Neutral cultures and the invariant culture are skipped before a RegionInfo is
                // built from the culture name.
                if (culture.IsNeutralCulture || string.IsNullOrWhiteSpace(culture.Name))
                    continue;

                var region = new RegionInfo(culture.Name);
                if (region.ISOCurrencySymbol == countryCode)
                    return culture;
            }

            return null;
        }

        private void OnRequestPrices(Steamworks.SteamInventoryRequestPricesResult_t pCallback, bool success)
        {
            if (pCallback.m_result == Steamworks.EResult.k_EResultOK)
            {
                m_PricesLoaded = true;
                // Steam's currency code is upper-cased before it is compared with
                // ISOCurrencySymbol values, which are upper case.
                m_CurrencyCode = pCallback.m_rgchCurrency.ToUpper();
            }
            else
            {
                // On failure the currency is set to "USD" so formatting can still pick a culture,
                // and Unity is told setup failed. m_PricesLoaded stays false.
                m_CurrencyCode = "USD";
                StoreCallback.OnSetupFailed(InitializationFailureReason.NoProductsAvailable, "Failed to retrieve prices");
                DebugAssert.Assert(false, "Failed to retrieve prices");
            }

            m_CurrencyCultureInfo = GetCultureInfoFromCode(m_CurrencyCode);
            if (m_CurrencyCultureInfo == null)
            {
                Debug.Log("Failed to get culture info for currency: " + m_CurrencyCode);
                m_CurrencyCultureInfo = CultureInfo.CurrentCulture;
                DebugAssert.Assert(false, "Failed to get culture info for currency: " + m_CurrencyCode);
            }

            Debug.Log($"Using CurrencyCulture = {m_CurrencyCultureInfo.Name}");
        }

        private async Task CompleteProductsRetrieve(System.Collections.ObjectModel.ReadOnlyCollection<ProductDefinition> products)
        {
            // Product retrieval waits here until both the item definitions and the prices have
            // loaded.
            await WaitUntilItemDefinitionsAreLoaded();

            List<ProductDescription> productDescriptions = new List<ProductDescription>();
            foreach (var definition in products)
            {
                int steamItemId = definition.storeSpecificId.ToInt32(0);
                var steamItem = GetItemDef(steamItemId);
                // Products with no matching Steam definition are left out of the list sent to
                // Unity, and they are not reported as failures.
                if (steamItem.m_SteamItemDef != 0)
                {
                    if (Steamworks.SteamInventory.GetItemPrice(steamItem, out ulong itemPrice, out ulong priceAmount))
                    {
                        decimal price = (decimal)itemPrice;
                        var id = definition.id;
                        var sid = definition.storeSpecificId;

                        // The price is converted from cents to currency units: 499 becomes 4.99,
                        // and with an en-US currency culture "C" formats it as "$4.99".
                        var fprice = price / 100;
                        var localizedPriceString = fprice.ToString("C", m_CurrencyCultureInfo);

                        DebugAssert.Assert(m_CurrencyCode.IsNotNullOrEmpty(), "The CurrencyCode has not been set yet.");
                        var metadata = new ProductMetadata(localizedPriceString, id, sid, m_CurrencyCode, fprice);

                        productDescriptions.Add(new ProductDescription(definition.storeSpecificId, metadata, null, null, definition.type));
                    }
                    else
                    {
                        DebugAssert.Assert(false, "Failed to get GetItemPrice");
                    }
                }
            }

            StoreCallback.OnProductsRetrieved(productDescriptions);
        }

        /// <summary>
        /// async void, so Purchase returns at once. The outcome reaches Unity through StoreCallback
        /// or, later, through the Steam authorization callback.
        /// </summary>
        private async void StartPurchase(SteamItem item)
        {
            // We want a fresh session ticket for every purchase
            await SteamManager.Instance.GenerateSessionTicket();

            // A saved purchase for this SKU is replayed instead of starting a new Steam order.
            if (HasPurchaseData(item.sku.ToString()))
            {
                ReprocessPurchase(GetPurchaseData(item.sku.ToString())).Forget();
                return;
            }
            else if (HasSubscriptionData())
            {
                StoreCallback.OnPurchaseFailed(new PurchaseFailureDescription(item.sku.ToString(),
                    PurchaseFailureReason.ExistingPurchasePending, "Purchasing another subscription is not supported."));

                DebugAssert.Assert(false, "Purchasing another subscription is not supported.");
                return;
            }

            // Reads m_CurrentPurchasingItem, which Purchase set to the same item before this call.
            Product product = StoreCallback.FindProductById(m_CurrentPurchasingItem.sku.ToString());
            string signature = Services.StoreFront.LoadSignature(product);

            DebugAssert.Assert(m_CurrencyCode.IsNotNullOrEmpty(), "The m_CurrencyCode has not been set yet.");
            DebugAssert.Assert(m_CountryCode.IsNotNullOrEmpty(), "The m_CountryCode has not been set yet.");
            DebugAssert.Assert(m_LanguageCode.IsNotNullOrEmpty(), "The m_LanguageCode has not been set yet.");

            // Gather up needed web request parameters to send purchase intent to Steam
            // We want to send a signature that can be used to validate the authenticity of the offer
            GARRAREX.WebService.IWebRequest request = GARRAREX.WebService.WebServices.SteamInitPurchase(m_CurrencyCode, m_CountryCode, m_LanguageCode, item, signature);
            await request.ToUniTask();

            // Only status 200 counts as success. The returned transaction and order ids go into
            // the receipt that CompletePurchase later passes to Unity.
            if (request.StatusCode == 200)
            {
                request.ResponseData.GetValidEntry("transaction_id", out m_TransactionId);
                request.ResponseData.GetValidEntry("order_id", out m_CurrentOrderId);

                Dictionary<string, object> receiptDict = new()
                {
                    { "Store", Title },
                    { "TransactionID", m_TransactionId},
                    { "SteamID", m_SteamId },
                    { "productId", item.sku.ToString() },
                    { "orderId", m_CurrentOrderId }
                };

                // The receipt is kept in memory only. It reaches steam.json only through
                // SavePurchaseData once Steam authorizes the order.
                m_CurrentReceipt = JsonWriter.Serialize(receiptDict);
            }
            else
            {
                // Failed to get the transaction/Order ID so cancel out of the purchase
                StoreCallback.OnPurchaseFailed(new PurchaseFailureDescription(m_CurrentPurchasingItem.sku.ToString(),
                    PurchaseFailureReason.Unknown, "Failing On Init Purchase."));

                DebugAssert.Assert(false, "Failing On Init Purchase");
            }
        }

        private async void CompletePurchase(ulong orderId)
        {
            // The purchase is saved before Unity is told it succeeded, so an unfinished
            // transaction can be found in steam.json and replayed on the next load.
            Product currentProduct = StoreCallback.FindProductById(m_CurrentPurchasingItem.sku.ToString());

            await SavePurchaseData();

            // The saved transaction id goes with the success, and FinishTransaction later uses it
            // to find the entry to remove.
            StoreCallback.OnPurchaseSucceeded(currentProduct.definition.storeSpecificId, m_CurrentReceipt, m_TransactionId);
        }

        /// <summary>
        /// Purchase details sent to the init-purchase web request. The amount is in cents, and sku
        /// holds the Steam item definition id.
        /// </summary>
        [Serializable]
        public struct SteamItem
        {
            public ulong sku;
            public int quantity;
            public int amount;
            public string description;
            public string category;
        }

        /// <summary>
        /// One saved pending purchase, stored as a dictionary of strings in steam.json.
        /// </summary>
        private class PurchaseData
        {
            public string sku;
            public string receipt;
            public string orderId;
            public string transactionId;
            public string category;

            public PurchaseData(string sku, string receipt, string orderId, string transactionId, string category)
            {
                this.sku = sku;
                this.receipt = receipt;
                this.orderId = orderId;
                this.transactionId = transactionId;
                this.category = category;
            }

            public Dictionary<string, object> ToDictionary()
            {
                return new Dictionary<string, object>()
                {
                    {"sku", sku },
                    {"receipt", receipt },
                    {"orderId", orderId },
                    {"transactionId", transactionId },
                    {"category", category }
                };
            }

            /// <summary>
            /// Keys that are missing are read as empty strings, so a partial entry still loads.
            /// </summary>
            public static PurchaseData FromDictionary(Dictionary<string, object> dict)
            {
                return new PurchaseData(
                    (string)dict.GetValueOrDefault("sku", string.Empty),
                    (string)dict.GetValueOrDefault("receipt", string.Empty),
                    (string)dict.GetValueOrDefault("orderId", string.Empty),
                    (string)dict.GetValueOrDefault("transactionId", string.Empty),
                    (string)dict.GetValueOrDefault("category", string.Empty)
                    );
            }
        }

        #region Wait Tasks

        private async UniTask WaitUntilItemDefinitionsAreSet()
        {
            int attempts = 0;
            float delayTime = TimeBetweenRetries;
            uint itemDefinitionCount = 0;
            do
            {
                // The second argument makes the delay ignore Unity's time scale, so a paused game
                // does not stall this wait.
                await UniTask.Delay(TimeSpan.FromSeconds(delayTime), true);

                Steamworks.SteamInventory.GetItemDefinitionIDs(null, ref itemDefinitionCount);
                await UniTask.Yield();

                delayTime += TimeIncreasePerAttempt;
                attempts++;
            }
            while (itemDefinitionCount == 0 && attempts < MaxWaitRetries);
        }

        private async UniTask WaitUntilItemDefinitionsAreLoaded()
        {
            // Polls once per frame, with no timeout.
            while (!m_ItemsDefinitionsLoaded || !m_PricesLoaded)
            {
                await UniTask.Yield();
            }
        }

        #endregion

        #region SaveData

        private bool HasPurchaseData(string sku)
        {
            return StorePurchases.Exists(p => p.sku == sku);
        }

        /// <summary>
        /// Reports whether any saved purchase uses one of the three listed SKUs.
        /// </summary>
        private bool HasSubscriptionData()
        {
            List<string> subscriptionSkus = new List<string> { "517001", "517002", "517003" };
            return StorePurchases.Exists(p => subscriptionSkus.Contains(p.sku));
        }

        private PurchaseData GetPurchaseData(string sku)
        {
            return StorePurchases.Find(p => p.sku == sku);
        }

        /// <summary>
        /// Replays a saved purchase. It waits for the award flow to go idle, puts the saved receipt
        /// and ids back into the current-purchase fields, and reports success to Unity again.
        /// </summary>
        private async UniTask ReprocessPurchase(PurchaseData purchaseData)
        {
            await ShowAward();
            // The amount and description are not saved, so they are set to 0 and empty. Only sku
            // and category matter when the purchase is completed.
            m_CurrentPurchasingItem = new SteamItem()
            {
                sku = ulong.Parse(purchaseData.sku),
                quantity = 1,
                amount = 0,
                description = string.Empty,
                category = purchaseData.category
            };
            m_CurrentReceipt = purchaseData.receipt;
            m_CurrentOrderId = purchaseData.orderId;
            m_TransactionId = purchaseData.transactionId;
            // The order id string must parse as an unsigned number here.
            CompletePurchase(ulong.Parse(m_CurrentOrderId));
        }

        private async UniTask SavePurchaseData()
        {
            // A SKU that is already saved is not written again, so a replayed purchase does not
            // add a duplicate entry.
            if (!HasPurchaseData(m_CurrentPurchasingItem.sku.ToString()))
            {
                var newData = new PurchaseData(m_CurrentPurchasingItem.sku.ToString(), m_CurrentReceipt, m_CurrentOrderId, m_TransactionId, m_CurrentPurchasingItem.category);
                StorePurchases.Add(newData);

                var filePath = Path.Combine(Application.persistentDataPath, "steam.json");

                // We don't want to use Using b/c we need to use an async wait for data to finish writing
                var fileStream = File.CreateText(filePath);

                var data = new Dictionary<string, object>()
                {
                    { "purchases", StorePurchases.ConvertAll(p => p.ToDictionary()) }
                };

                await fileStream.WriteAsync(data.GetJsonString());
                fileStream.Close();
                await fileStream.DisposeAsync();
            }
        }

        private async UniTask ClearPurchaseData(string transactionId)
        {
            // Removes every entry with this transaction id. An unknown id removes nothing, but the
            // file is still rewritten and the newest entry is still replayed.
            StorePurchases.RemoveAll(p => p.transactionId == transactionId);

            var filePath = Path.Combine(Application.persistentDataPath, "steam.json");

            // When the list is empty the file is deleted and the current-purchase state is reset,
            // so a later purchase starts clean.
            if (StorePurchases.Count == 0)
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                m_CurrentPurchasingItem = default;
                m_CurrentReceipt = string.Empty;
                m_CurrentOrderId = string.Empty;
                m_TransactionId = string.Empty;
            }
            else
            {
                // We don't want to use Using b/c we need to use an async wait for data to finish writing
                var fileStream = File.CreateText(filePath);

                var data = new Dictionary<string, object>()
                {
                    { "purchases", StorePurchases.ConvertAll(p => p.ToDictionary()) }
                };

                await fileStream.WriteAsync(data.GetJsonString());
                fileStream.Close();
                await fileStream.DisposeAsync();

                // The newest remaining entry is replayed, so saved purchases finish one at a time,
                // from the end of the list toward the start.
                ReprocessPurchase(StorePurchases[^1]).Forget();
            }
        }

        private async UniTask LoadPurchaseData()
        {
            // Waits for definitions and prices first, so that FindProductById can resolve the
            // product in the replayed purchase.
            await WaitUntilItemDefinitionsAreLoaded();

            StorePurchases.Clear();

            var filePath = Path.Combine(Application.persistentDataPath, "steam.json");
            if (!File.Exists(filePath))
            {
                return;
            }

            // We don't want to use Using b/c we need to use an async wait for data to finish reading
            StreamReader fileStream = File.OpenText(filePath);

            var readInData = await fileStream.ReadToEndAsync();
            fileStream.Close();

            // A file that does not parse is ignored, and it is not deleted.
            if (!readInData.TryGetJsonData(out var data) || data == null)
            {
                return;
            }

            if (data.GetValidEntry("purchases", out Dictionary<string, object>[] pdataArray))
            {
                foreach (var pdata in pdataArray)
                {
                    StorePurchases.Add(PurchaseData.FromDictionary(pdata));
                }
            }

            // Only the last saved entry is replayed here, and each FinishTransaction then replays
            // the next one.
            if (StorePurchases.Count > 0)
            {
                ReprocessPurchase(StorePurchases[^1]).Forget();
            }
        }

        /// <summary>
        /// Waits until the award flow is idle. Every pass first waits 1.5 s. If claim data is
        /// pending, an award future is unfinished, or the award panel is open, it waits for that to
        /// clear and runs another pass.
        /// </summary>
        internal static async UniTask ShowAward()
        {
            var delay = false;

            do
            {
                delay = false;
                await UniTask.Delay(1500);

                // If the Unlock hasn't been sent, delay the call waiting for it
                if (Services.StoreFront.IAPSubscription.HasSubscribedClaimData())
                {
                    await UniTask.WaitUntil(() => !Services.StoreFront.IAPSubscription.HasSubscribedClaimData());
                    delay = true;
                }
                else if (Services.StoreFront.IAPSubscription.AwardFuture != null && !Services.StoreFront.IAPSubscription.AwardFuture.IsDone)
                {
                    await UniTask.WaitUntil(() => Services.StoreFront.IAPSubscription.AwardFuture.IsDone);
                    delay = true;
                }
                else if (Services.UIManager.IsActive<Panel_AwardItem>())
                {
                    await UniTask.WaitUntil(() => !Services.UIManager.IsActive<Panel_AwardItem>());
                    delay = true;
                }
            }
            while (delay == true);
        }

        #endregion
    }
}
