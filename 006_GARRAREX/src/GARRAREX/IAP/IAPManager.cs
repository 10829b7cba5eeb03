/*
 * Fetches the IAP storefront from the web service, turns each coin pack entry into an IAPOffer,
 * and feeds those offers to Unity Purchasing and to the on-demand popup system. RequestData must
 * run first: it fills IAPOfferList and m_SharedList through OnRequestStoreFront. InitialiseList,
 * GenerateRefreshProductList and AttachProducts return early, empty or null until that list has
 * entries. Paid offers that use the same store product ID are linked through a common StoreShared,
 * so the store sees that product once. A coroutine started by ActivateNotificationListener polls
 * the list and raises OnExpiringOffersCountChanged whenever the count of unseen expiring offers
 * changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Security.Principal;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Purchasing;
using static GARRAREX.ConfigurationClasses.IAPTagsConfig;

namespace GARRAREX.IAP
{
    public class IAPManager : MonoBehaviour
    {
        /// <summary>
        /// Outcome of the last storefront request, kept in Error; None means the response was
        /// parsed and at least one offer was kept.
        /// </summary>
        public enum eErrorSetup
        {
            None,
            Client_EmptyItemList,
            Client_ResponseDataEmpty,
            Client_EmptyStoreFront,
            Client_WebserviceError,
            Client_FailedWebservice,
            Client_WebRequestNull
        }

        private const string DebugPage = "IAP";
        
        /// <summary>
        /// Rebuilt together with IAPOfferList on each request that passes validation. Each entry
        /// stands for one store product ID used by two or more paid offers, and InitialiseList
        /// registers it in place of those offers.
        /// </summary>
        private List<StoreShared> m_SharedList;
        private List<IAPOffer> IAPOfferList { get; set; }
        /// <summary>
        /// Last count passed to OnExpiringOffersCountChanged. Starting at -1 makes the first count
        /// differ, even when it is 0, so the first check always raises the event.
        /// </summary>
        private int m_ExpiringOfferCount = -1;
        /// <summary>
        /// Popups from the last response that point at a kept offer; OnDemandManagerReady reads
        /// this list when the ready event fires, not when it subscribes.
        /// </summary>
        private List<OnDemandData> m_PopupData;
        
        /// <summary>
        /// Number of pref slots that SaveNotificationSettings clears and LoadNotificationSettings
        /// reads, keyed ObservedPackID_0 to ObservedPackID_19.
        /// </summary>
        private const int MaxPrefsNotifications = 20;
        private const string NotificationPrefsKeyBase = "ObservedPackID_";
        
        public long MinSecondsBetweenNotifications = 30;

        public Color NotificationColour { get; private set; } = Color.red;

        public Action<int> OnExpiringOffersCountChanged;
        public Action<IAPOffer> OnIAPOfferPurchased;

        #region Variables
        
        // Error tracking
        public eErrorSetup Error { get; private set; }
        public string ErrorMessage { get; private set; }
        /// <summary>
        /// True only after a request has produced a non-empty list; the Unity Purchasing methods
        /// below use it as their guard.
        /// </summary>
        public bool HasIAPOffers => IAPOfferList is { Count: > 0 };
        
        #endregion

        #region Startup
        
        private void Awake()
        {
            // The listener is static and removes itself once the IAPTags value is found, so the
            // default tags are applied a single time.
            Services.Configuration.AddListener("IAPTags", IAPTagsListener);
        }

        private void OnDestroy()
        {
            StopCoroutine(CheckForExpiringOffers());
            OnDemandManager.IsReadyEvent -= OnDemandManagerReady;
        }

        /// <summary>
        /// Handler for popups that arrived before the on-demand manager was loaded. It unsubscribes
        /// first, so one subscription leads to at most one AddPlacements call.
        /// </summary>
        private void OnDemandManagerReady()
        {
            OnDemandManager.IsReadyEvent -= OnDemandManagerReady;
            Services.Main.OnDemandManager.AddPlacements(m_PopupData, false);
        }
        
        #endregion
        
        #region Notifications

        public void ActivateNotificationListener()
        {
            StartCoroutine(CheckForExpiringOffers());
        }

        #endregion

        #region Server Requests

        /// <summary>
        /// Awaits the storefront web request, parses it into IAPOfferList and returns that list.
        /// IAPOfferList is only replaced after validation passes, so on failure the list from an
        /// earlier call, or null, is returned and Error says why.
        /// </summary>
        public async UniTask<List<IAPOffer>> RequestData()
        {
            IWebRequest request = WebServices.IAPRequestData();
            await request.ToUniTask();
            
            OnRequestStoreFront(request);
            
            return IAPOfferList;
        }
        
        #endregion
        
        #region Unity Purchasing
        
        /// <summary>
        /// Links each paid offer to the controller's Product. The lookup uses the shared item's
        /// UniqueID when the offer shares a product ID, otherwise the offer's own UniqueID. An
        /// offer whose product is not found keeps its previous ItemProduct.
        /// </summary>
        public List<IAPOffer> AttachProducts(IStoreController controller)
        {
            if (!HasIAPOffers)
            {
                return null;
            }
            
            LogService.Log(DebugPage, ZString.Format("AttachProducts : Store Item Count : {0}", IAPOfferList.Count), Color.green);
            foreach (IAPOffer item in IAPOfferList)
            {
                if (item.FreeItem)
                {
                    continue;   // Free packs go to the store,
                }
                
                string uniqueId = item.SharedItem != null ? item.SharedItem.UniqueID : item.UniqueID;
                Product product = controller.products.WithID(uniqueId);
                if (product != null)
                {
                    item.ItemProduct = product;
                }
            }
            
            return IAPOfferList;
        }

        // Step 2.
        public void InitialiseList(ConfigurationBuilder builder, string storeName)
        {
            // Registers each paid offer without a shared item under its own UniqueID, then each
            // shared item once, all as consumables mapped to storeName. For example, two offers
            // with product ID p1 yield one product, the shared one.
            if (!HasIAPOffers)
            {
                return;
            }
            
            LogService.Log("IAP", ZString.Format("InitialiseUnityPurchasing : {0} : Total : {1}", storeName, IAPOfferList.Count), Color.yellow);
            foreach (IAPOffer item in IAPOfferList)
            {
                if (item.FreeItem || item.SharedItem != null)
                {
                    continue;
                }
                
                builder.AddProduct(item.UniqueID, ProductType.Consumable, new IDs { { item.ProductID, storeName } });
            }

            if (m_SharedList == null || m_SharedList.Count == 0)
            {
                return;
            }
            
            foreach (StoreShared item in m_SharedList)
            {
                builder.AddProduct(item.UniqueID, ProductType.Consumable, new IDs { { item.ProductID, storeName } });
            }
        }
        
        // Step 3.
        public HashSet<ProductDefinition> GenerateRefreshProductList(IStoreController controller)
        {
            // Builds definitions for a product refresh. Paid offers use their shared item's
            // UniqueID if they have one, else their own, with the offer's ProductID as the store
            // ID.
            HashSet<ProductDefinition> list = new HashSet<ProductDefinition>();
            if (!HasIAPOffers)
            {
                return list;
            }
            
            LogService.Log(DebugPage, ZString.Format("IPA - GenerateRefreshProductList : Count : {0}", IAPOfferList.Count), Color.blue);

            //Resolve error if unity throws error where product is already added to the set
            Product[] products = controller.products.all;
            if (products is { Length: > 0 })
            {
                //Clear the reference of every consumable.
                //This fixes the cached tags from the previous pack list
                foreach (Product prod in products)
                {
                    if (prod.definition.type == ProductType.Consumable)
                    {
                        controller.products.set.Remove(prod);
                    }
                }
            }
            
            foreach (IAPOffer item in IAPOfferList)
            {
                if (item.FreeItem)
                {
                    continue;   // Free packs go to the store
                }
                LogService.Log(DebugPage, ZString.Format("\t{0}", item.ToString()), Color.blue);
                
                // Offers on the same shared item all produce a definition with the same UniqueID
                // and ProductID.
                string uniqueId = item.SharedItem != null ? item.SharedItem.UniqueID : item.UniqueID;
                list.Add(new ProductDefinition(uniqueId, item.ProductID, ProductType.Consumable));
            }

            return list;
        }
        
        #endregion

        #region Utilities

        /// <summary>
        /// Returns true as soon as any non-null offer's goody lists any non-empty id from itemList;
        /// null or empty input returns false. It expects IAPOfferList to have been filled by a
        /// request.
        /// </summary>
        public bool CheckPacksForItems(ICollection<string> itemList)
        {
            if (null == itemList || itemList.Count == 0)
            {
                return false;
            }

            foreach (IAPOffer item in IAPOfferList)
            {
                if (item == null)
                {
                    continue;
                }
                
                foreach (string str in itemList)
                {
                    if (!string.IsNullOrEmpty(str) && item.ContainsItem(str))
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Parses the coinpacks array and rebuilds both lists. The filters run in this order:
        /// missing UniqueID, missing goody, age gate, free item, missing ProductID, duplicate
        /// UniqueID. Free items are kept before the last two checks, so those checks apply only to
        /// paid offers, although a paid offer reusing a kept free offer's UniqueID is still
        /// dropped.
        /// </summary>
        private void OnRequestStoreFront(IWebRequest request)
        {
            Error = ProcessStoreData(request, "coinpacks", out Dictionary<string, object>[] coinPackData);
            if (Error == eErrorSetup.None)
            {
                // Both lists are replaced only here, so a request that fails validation leaves the
                // previous lists in place.
                IAPOfferList = new List<IAPOffer>(coinPackData.Length);
                m_SharedList = new List<StoreShared>();
                for (int index = 0; index < coinPackData.Length; index++)
                {
                    IAPOffer offerItem = new IAPOffer(coinPackData[index]);
                    if (string.IsNullOrEmpty(offerItem.UniqueID))
                    {
                        LogService.Log(DebugPage, ZString.Format("[IAP] Error : UniqueID == Empty : Disregarding : {0}", offerItem.UniqueID), Color.red);
                        continue;
                    }

                    if (offerItem.Goody == null)
                    {
                        LogService.Log(DebugPage, ZString.Format("[IAP] Error : Goody == null : Disregarding : {0}", offerItem.UniqueID));
                        continue;
                    }
                    
                    if (offerItem.Goody.AgeVerification > 0 && !(!Services.User.IsAgeVerified && Services.User.UserClaimedAgeAppropriate && Services.User.AgeVerificationData.RequiresPayment()))
                    {
                        continue;   // Skip if requesting player is not over 18
                    }

                    if (offerItem.FreeItem)
                    {
                        IAPOfferList.Add(offerItem);
                        continue;
                    }

                    if (string.IsNullOrEmpty(offerItem.ProductID))
                    {
                        LogService.Log(DebugPage, ZString.Format("[IAP] Error : ProductID == Empty : Disregarding : {0}", offerItem.ProductID), Color.red);
                        continue;
                    }

                    // A later paid entry with an already kept UniqueID is dropped and logged. For
                    // a new UniqueID whose ProductID matches a kept offer, that first matching
                    // offer gets a StoreShared, created once and indexed by m_SharedList.Count,
                    // and the new offer reuses it. For example, offers a, b and c with product p1
                    // all end up on shared item 0.
                    IAPOffer matchingUniqueID = IAPOfferList.Find(x => x.UniqueID == offerItem.UniqueID);
                    if (matchingUniqueID == null)
                    {
                        IAPOffer matchingProductID = IAPOfferList.Find(x => x.ProductID == offerItem.ProductID);
                        if (matchingProductID != null)
                        {
                            if (matchingProductID.SharedItem == null)
                            {
                                StoreShared newShared = new StoreShared(matchingProductID.ProductID, m_SharedList.Count);
                                m_SharedList.Add(newShared);
                                matchingProductID.SetSharedItem(newShared);
                            }
                            
                            offerItem.SetSharedItem(matchingProductID.SharedItem);
                        }

                        IAPOfferList.Add(offerItem);
                    }
                    else
                    {
                        LogService.Log(DebugPage, ZString.Format("[IAP] Error : Duplicate Coin Pack : Disregarding : {0} : {1}", offerItem.UniqueID, offerItem.ProductID), Color.red);
                    }
                }

                // Only a non-empty list counts as success and goes on to popup parsing; otherwise
                // Error becomes Client_EmptyItemList and falls through to the error log.
                if (IAPOfferList.Count > 0)
                {
                    LogService.Log(DebugPage, ZString.Format("OnRequestStoreFront : StoreItems:{0} - SharedItems:{1}", IAPOfferList.Count, m_SharedList.Count), Color.green);
                    ProcessOnDemandData(request);
                    return;
                }

                Error = eErrorSetup.Client_EmptyItemList;
            }
            
            // Reached on every failure path; ErrorMessage holds the text set by ValidateRequest.
            LogService.LogError(ZString.Format("Error - unable to process iap packs : Error:{0} - ErrorMsg:{1} - Status:{2}", Error, ErrorMessage ?? "None", request.StatusCode));
        }

        /// <summary>
        /// Validates the request, steps into the storefront object and returns the array stored
        /// under dataType. ErrorMessage is overwritten on every call, and coinPackData stays null
        /// when validation or the storefront lookup fails.
        /// </summary>
        private eErrorSetup ProcessStoreData(IWebRequest request, string dataType, out Dictionary<string, object>[] coinPackData)
        {
            coinPackData = null;
            eErrorSetup error = ValidateRequest(request, out string msg);
            ErrorMessage = msg;
            if (error != eErrorSetup.None)
            {
                return error;
            }

            Dictionary<string, object> responseData = request.ResponseData;
            // responseData is reused to hold the storefront object; both a missing entry and an
            // empty one give Client_EmptyStoreFront.
            if (!responseData.GetValidEntry("storefront", out responseData) || responseData != null && responseData.Count == 0)
            {
                return eErrorSetup.Client_EmptyStoreFront;
            }
            
            responseData.GetValidEntry(dataType, out coinPackData);
            if (coinPackData == null || coinPackData.Length == 0)
            {
                return eErrorSetup.Client_ResponseDataEmpty;
            }
            
            return eErrorSetup.None;
        }

        /// <summary>
        /// Accepts only an HTTP 200 request whose response dictionary is non-null and non-empty.
        /// </summary>
        private static bool ValidRequest(IWebRequest request)
        {
            if (request is { StatusCode: (int)HttpStatusCode.OK })
            {
                Dictionary<string, object> responseData = request.ResponseData;
                if (responseData == null)
                {
                    return false;
                }
                return responseData.Count > 0;
            }

            return false;
        }
        
        /// <summary>
        /// Checks in this order: null request, non-200 status with the message taken from the error
        /// header, empty response dictionary, then an error entry in the body whose text becomes
        /// errorMsg.
        /// </summary>
        private static eErrorSetup ValidateRequest(IWebRequest request, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (request == null)
            {
                return eErrorSetup.Client_WebRequestNull;
            }
            
            if (request.StatusCode != (int)HttpStatusCode.OK)
            {
                errorMsg = IAPSubscription.ExtractErrorHeader(request);
                return eErrorSetup.Client_FailedWebservice;
            }
            
            Dictionary<string, object> responseData = request.ResponseData;
            if (responseData != null && responseData.Count == 0)
            {
                return eErrorSetup.Client_ResponseDataEmpty;
            }

            if (request.ResponseData.GetValidEntry("error", out errorMsg))
            {
                return eErrorSetup.Client_WebserviceError;
            }

            return eErrorSetup.None;
        }

        /// <summary>
        /// Keeps popups that are valid, of category IAPv2 and that name a kept offer. It hands them
        /// to the on-demand manager at once, or when the manager reports ready. m_PopupData is
        /// replaced only when the response has a non-empty popups array.
        /// </summary>
        private void ProcessOnDemandData(IWebRequest request)
        {
            request.ResponseData.GetValidEntry("popups", out Dictionary<string, object>[] ondemandsData);
            if (ondemandsData is { Length: > 0 })
            {
                m_PopupData = new List<OnDemandData>(ondemandsData.Length);
                for (int index = 0; index < ondemandsData.Length; index++)
                {
                    OnDemandData data = new OnDemandData(ondemandsData[index]);
                    if (data.IsValid && data.Category == OnDemandData.eCategory.IAPv2 && OnDemandHasIAPPack(data.CustomDict))
                    {
                        m_PopupData.Add(data);
                    }
                }
                
                if (m_PopupData.Count > 0)
                {
                    if (Services.Main.OnDemandManager == null || !Services.Main.OnDemandManager.IsLoaded)
                    {
                        // The handler reads m_PopupData when the event fires, not when it is
                        // subscribed.
                        OnDemandManager.IsReadyEvent -= OnDemandManagerReady;
                        OnDemandManager.IsReadyEvent += OnDemandManagerReady;
                    }
                    else
                    {
                        Services.Main.OnDemandManager.AddPlacements(m_PopupData, false);
                    }
                }
            }
        }

        /// <summary>
        /// True only when the popup's custom data has a coinPack object whose new entry equals the
        /// UniqueID of an offer in IAPOfferList. This relies on the offer list being built before
        /// popups are parsed.
        /// </summary>
        private bool OnDemandHasIAPPack(IDictionary<string, object> data)
        {
            if (data is not { Count: > 0 })
            {
                return false;
            }

            if (IAPOfferList == null || IAPOfferList.Count == 0)
            {
                return false;
            }

            if (!data.GetValidEntry("coinPack", out Dictionary<string, object> packData))
            {
                return false;
            }

            return packData.GetValidEntry("new", out string uniqueId) && IAPOfferList.Find(item => item.UniqueID == uniqueId) != null;
        }

        /// <summary>
        /// Replaces BaseOffer.DefaultTags only with a non-empty tag array. The listener is removed
        /// whenever the value is found, even if its tags are empty, so later changes to IAPTags are
        /// not applied.
        /// </summary>
        private static void IAPTagsListener(string s, Configuration.ValueOverrideLevel level)
        {
            if (Services.Configuration.GetValue("IAPTags", out IAPTagsConfig tagsConfig))
            {
                string[] tags = tagsConfig?.DefaultTags;
                if (tags is { Length: > 0 })
                {
                    BaseOffer.DefaultTags = new List<string>(tags);
                }
                Services.Configuration.RemoveListener("IAPTags", IAPTagsListener);
            }
        }

        /// <summary>
        /// Returns true at the first paid offer that carries one of the default tags, whose alert
        /// time has passed and whose notification is unseen.
        /// </summary>
        public bool ShowOfferAlerts()
        {
            if (IAPOfferList == null || IAPOfferList.Count == 0)
            {
                return false;
            }
            
            foreach (IAPOffer item in IAPOfferList)
            {
                if (item != null && !item.FreeItem && BaseOffer.DefaultTags.Contains(item.Tag) && item.ShouldShowPlayerAlert() && !item.NotificationSeen)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Counts paid, default-tag offers that are in their expiry warning window and unseen. It
        /// raises OnExpiringOffersCountChanged only when the count differs from the last one; for
        /// example, counts of 2, 2, 1 raise the event for 2 and then for 1.
        /// </summary>
        private int GetExpiringOfferCount()
        {
            int expiringOffers = 0;
            if (IAPOfferList == null || IAPOfferList.Count == 0)
            {
                return expiringOffers;
            }
            
            foreach (IAPOffer item in IAPOfferList)
            {
                if (item != null && !item.FreeItem && BaseOffer.DefaultTags.Contains(item.Tag) && item.IsExpiring() && !item.NotificationSeen)
                {
                    expiringOffers++;
                }
            }

            if (expiringOffers != m_ExpiringOfferCount)
            {
                m_ExpiringOfferCount = expiringOffers;
                OnExpiringOffersCountChanged.AttemptInvoke(m_ExpiringOfferCount);
            }
            return expiringOffers;
        }

        public void IAPOfferViewed()
        {
            GetExpiringOfferCount();    // Force a recalc when in the store, else they still get an notification
        }
        
        public void OfferPurchased(IAPOffer offer)
        {
            OnIAPOfferPurchased.AttemptInvoke(offer);
        }
        
        /// <summary>
        /// Loops with no exit: it waits 2 seconds while there are no offers, otherwise it recounts
        /// expiring offers every 5 seconds.
        /// </summary>
        private IEnumerator CheckForExpiringOffers()
        {
            while (true)
            {
                if (IAPOfferList == null || IAPOfferList.Count == 0)
                {
                    yield return new WaitForSeconds(2);
                    continue;
                }
                
                GetExpiringOfferCount();
                yield return new WaitForSeconds(5);
            }
        }

        /// <summary>
        /// Slot key for a saved pack id; for example, index 3 gives ObservedPackID_3.
        /// </summary>
        private string GetPackKey(int index) => ZString.Concat(NotificationPrefsKeyBase, index);

        /// <summary>
        /// Writes the PackID of each seen, expiring offer into consecutive slots from 0. It then
        /// deletes any slot from the next index up to 19, so slots left by an earlier save with
        /// more entries are removed.
        /// </summary>
        private void SaveNotificationSettings()
        {
            int index = 0;
            foreach (IAPOffer offer in IAPOfferList)
            {
                if (offer.IsExpiring() && offer.NotificationSeen)
                {
                    PlayerPrefManager.Set(GetPackKey(index), offer.PackID, true);
                    index++;
                }
            }

            for (; index < MaxPrefsNotifications; index++)
            {
                string packKey = GetPackKey(index);
                if (PlayerPrefManager.HasKey(packKey))
                {
                    PlayerPrefManager.Delete(packKey, true);
                }
            }
        }

        /// <summary>
        /// Marks as seen every offer whose PackID matches a stored slot; IAPOfferList must already
        /// be filled.
        /// </summary>
        private void LoadNotificationSettings()
        {
            for (int i = 0; i < MaxPrefsNotifications; i++)
            {
                string packKey = GetPackKey(i);
                if (PlayerPrefManager.HasKey(packKey))
                {
                    string packId = PlayerPrefManager.GetString(packKey, "");
                    foreach (IAPOffer offer in IAPOfferList)
                    {
                        if (offer.PackID == packId)
                        {
                            offer.MarkAsSeen();
                        }
                    }
                }
            }
        }
        #endregion
    }
}
