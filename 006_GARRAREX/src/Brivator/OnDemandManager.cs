/*
 * Manages server-driven popups ("on demand" placements) and shows them through Panel_OnDemand.
 * Setup waits for user data, posts the profile to the popup list service, drops entries that are
 * capped or refer to owned or unavailable items, and stores the rest in GetData by placement key,
 * sorted by descending priority. GetData and the flat m_DataList must always hold the same
 * entries. Update prunes expired or deleted entries and runs down the delay timer that
 * CanShowPlacement checks. PushPanel counts session and lifetime views and saves lifetime counts
 * in PlayerPrefs. The insufficient-funds path picks an IAP offer to attach to a popup.
 */
using System;
using System.Collections.Generic;
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using JsonFx.Json;
using GARRAREX;
using GARRAREX.BundlesService;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Data.Resources;
using GARRAREX.IAP;
using GARRAREX.Tutorial;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

namespace Brivator {
   [DebuggableClass(Path = "OnDemand")]
   public class OnDemandManager {
      /// <summary>
      /// Names here are matched against placement keys with ToString and Enum.IsDefined, which are
      /// case-sensitive, as is GetData's default string comparer, so a name must match the server
      /// key exactly.
      /// </summary>
      public enum ePlacement {
         None,
         Initial,
         AppLaunch,
         MainMenu,
         LevelUp,
         EnterApartment,
         ExitApartment,
         EditApartment,
         EditAvakin,
         PurchaseCrownItem,
         PurchaseCoinItem,
         PurchaseGemItem,
         Build_Machine,
         SceneTransitionMopubMediation,
         CollectSentGift,
         CollectSceneReward,
         CollectSceneGems,
         Shop_Launch,
         Mail_Launch,
         Chat_Launch,
         Friends_Launch,
         Friends_Requested,
         Travel_Launch,
         Travel_Own_Launch,
         Travel_Social_Launch,
         Apartment_Shop,
         Bundle_Shop,
         MysteryBoxScreen,
         EarncoinsMenu,
         IAPStore,
         POSTIAP,
         SETTINGS,
         FashionContestMenu,
         FashionContestSubmit,
         Profile_Launch,
         Profile_Edit_Launch,
         MiniGameInfo,
         EditAvakinLaunch,
         VIP_Launch,
         Post_Subscription,
         Interstitial,
         ReconversionOffer,
         Groups_LaunchNew,
         Groups_LaunchExisting,
         Tutorial_Inscene
      }

      /// <summary>
      /// Only a placement mapped to Default is blocked after it has been seen. A placement with no
      /// rule, or mapped to Unlimited, is never blocked by the seen list.
      /// </summary>
      private enum ePlacementRule {
         Default,
         Unlimited
      }

      /// <summary>
      /// Raised on every successful ShowPlacement, with None when the key is not an ePlacement name
      /// or when raw data is shown.
      /// </summary>
      public static event Action<ePlacement> showEvent;
      /// <summary>
      /// Static and set to null after its one invocation, so every current subscriber is called
      /// once per successful load and then dropped.
      /// </summary>
      public static event Action IsReadyEvent;

      public string Signature { get; private set; }

      /// <summary>
      /// False while Setup's request is pending, then true whether or not the request succeeded.
      /// Set to true at once when the feature is disabled.
      /// </summary>
      public bool IsLoaded { get; private set; }
      /// <summary>
      /// Set by PushPanel even if the panel's Setup fails. Cleared only through
      /// Panel_OnDemandClosing.
      /// </summary>
      public bool ShowingPanel { get; private set; }
      /// <summary>
      /// Placement key to entries sorted by descending priority. Index 0 is the entry that gets
      /// shown. RemoveData(OnDemandData) removes a key once its list empties, so a key being
      /// present implies content.
      /// </summary>
      public Dictionary<string, List<OnDemandData>> GetData { get; }

      /// <summary>
      /// Static, so it is shared by all instances. It is kept current by the MaintenanceMonitor
      /// event.
      /// </summary>
      private static bool m_IsInMaintenance;

      /// <summary>
      /// Shows per ContentfulID across sessions, saved as JSON under OnDemandLifeTimeData after
      /// every counted show.
      /// </summary>
      private Dictionary<string, int> m_LifetimeFrequencyDict;
      /// <summary>
      /// Shows per ContentfulID since construction. It is held only in memory.
      /// </summary>
      private Dictionary<string, int> m_SessionFrequencyDict;
      /// <summary>
      /// The same entries as GetData in one list, in insertion order. Update scans it for expiry
      /// and FindInAppPlacementOnDemand searches it.
      /// </summary>
      private List<OnDemandData> m_DataList;
      private List<ePlacement> m_SeenPlacements;

      /// <summary>
      /// Seconds left in the gap between popups. It is reset to m_DelayTime on each show and
      /// counted down to 0 in Update.
      /// </summary>
      private float m_CurrentTimer;
      private int m_DelayTime;

      private Dictionary<ePlacement, ePlacementRule> m_PlacementRules;
      /// <summary>
      /// Interstitial adverts counted since the last interstitial upsell was shown.
      /// </summary>
      private int m_InterstitialCooldownCount;

      /// <summary>
      /// Assigned only in DataRetrieved, from the last NewFeature entry it parses.
      /// </summary>
      private string m_FoundNewFeatureID;

      /// <summary>
      /// The maintenance handler is static, so the subscription holds no reference to this
      /// instance. IsEnabled runs before Setup because it also fills m_PlacementRules and
      /// m_DelayTime.
      /// </summary>
      public OnDemandManager() {
         m_LifetimeFrequencyDict      = new Dictionary<string, int>();
         m_SessionFrequencyDict       = new Dictionary<string, int>();
         GetData                      = new Dictionary<string, List<OnDemandData>>();
         m_DataList                   = new List<OnDemandData>();
         m_SeenPlacements             = new List<ePlacement>();
         m_PlacementRules             = new Dictionary<ePlacement, ePlacementRule>();
         MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceStatusChanged;
         if (IsEnabled()) {
            Setup().Forget();
         } else {
            // Disabled: nothing loads, GetData stays empty, and every CanShowPlacement fails at
            // HasPlacementData.
            IsLoaded = true;
         }
      }

      /// <summary>
      /// Returns false when there is no config, leaving m_DelayTime at 0 and no rules.
      /// </summary>
      private bool IsEnabled()
      {
          var config = OnDemandPopups.GetConfig();
          if (config == null) return false;

          if (config.placement_rules != null)
          {
              // Rules are parsed case-insensitively. Pairs that fail to parse are skipped. TryAdd
              // keeps the first rule when two keys parse to the same placement, e.g. "LevelUp" and
              // "levelup".
              foreach (var pair in config.placement_rules)
              {
                  if (Enum.TryParse<ePlacement>(pair.Key, true, out var placement) &&
                      Enum.TryParse<ePlacementRule>(pair.Value, true, out var rule))
                  {
                      m_PlacementRules.TryAdd(placement, rule);
                  }
              }
          }
          
          m_DelayTime = config.time_between_popups;
          // Enabled when the platform is enabled and "ondemand.disabled" is either absent or
          // false.
          return config.IsPlatformEnabled() && (!Services.Configuration.GetValue("ondemand.disabled", out bool disableOnDemand) || !disableOnDemand);
      }
      
      
      /// <summary>
      /// Lets placements with the Default rule show again.
      /// </summary>
      public void ClearSeenList() {
         m_SeenPlacements.Clear();
      }

      private static void OnMaintenanceStatusChanged(bool isInMaintenance) {
         m_IsInMaintenance = isInMaintenance;
      }

      
      private async UniTask Setup() {
         IsLoaded = false;
         // The request body carries the profile, so the fetch cannot start before user data
         // exists.
         await UniTask.WaitUntil(() => Services.Main.HasUserData);
         var fields = new Dictionary<string, object>()
         {
             { "profile", Services.Main.UserData }
         };

         var request = WebServices.CreateRequest(
             "ws/1/popup/1/list",
             fields,
             eWebRequestType.RequiresSession |
             eWebRequestType.Replayable |
             eWebRequestType.RawJSONContent |
             eWebRequestType.Microservice |
             eWebRequestType.SSLPinned,
             eHTTPMethod.POST);
         
         WebServices.SubmitRequest(request, WebServices.eRequestChannel.OnDemandService);
         await request.ToUniTask();
         // Set before the status check, so anything waiting on IsLoaded continues even when the
         // fetch fails.
         IsLoaded = true;

         // On failure GetData stays empty and IsReadyEvent is not raised.
         if (request == null || request.StatusCode != 200 || request.ResponseBytes.Length == 0) {
            return;
         }

         // Lifetime counts are reloaded before parsing because ExcludeData reads them to drop
         // capped entries.
         m_LifetimeFrequencyDict  = new Dictionary<string, int>();
         if (PlayerPrefs.HasKey(PlayerPrefKeys.OnDemandLifeTimeData)) {
            var jsonString          = PlayerPrefManager.GetString(PlayerPrefKeys.OnDemandLifeTimeData, "");
            if (!string.IsNullOrEmpty(jsonString) && jsonString.TryGetJsonData(out var jsonData)) {
               foreach (KeyValuePair<string, object> pair in jsonData) {
                  m_LifetimeFrequencyDict.Add(pair.Key, Convert.ToInt32(pair.Value));
               }
            }
         }

         Signature = Convert.ToString(request.ResponseData["signature"]);
         var backgroundURLs = new List<string>();
         // The popup array sits under "popups" inside the top-level "popups" object. If it is not
         // an array, nothing is added, yet precaching, sorting and IsReadyEvent still run.
         var data = ((Dictionary<string, object>)request.ResponseData["popups"])["popups"] as object[];
         if (data != null) {
            for (int i = 0; i < data.Length; i++) {
               var onDemandData = new OnDemandData((Dictionary<string, object>)data[i]);
               if (!onDemandData.IsValid) {
                  continue;
               }

               if (ExcludeData(onDemandData)) continue;
               // Distinct background URLs are gathered so that each is precached only once.
               if (onDemandData.CustomDict.GetValidEntry("background_url", out string backgroundURL, null) &&
                                            !string.IsNullOrEmpty(backgroundURL)                           &&
                   !backgroundURLs.Contains(backgroundURL)) {
                  backgroundURLs.Add(backgroundURL);
               }
               // Entries are appended in response order. SortByPriority sets the final order
               // afterwards.
               if (GetData.TryGetValue(onDemandData.Placement, out var dataList)) {
                  dataList.Add(onDemandData);
               } else {
                  GetData.Add(onDemandData.Placement, new List<OnDemandData> {onDemandData});
               }

               m_DataList.Add(onDemandData);
            }
         }
         PreCacheBackgrounds(backgroundURLs);
         SortByPriority();
         IsReadyEvent.AttemptInvoke();
         IsReadyEvent = null;
      }

      /// <summary>
      /// With removeExisting true, every placement named in data first loses all its current
      /// entries, so the incoming entries replace them. Otherwise entries are merged, and an
      /// incoming entry replaces the existing one with the same ContentfulID in that placement.
      /// Example: LevelUp holds [A(id1), B(id2)] and C(id1) arrives with removeExisting false, so A
      /// leaves both collections and LevelUp becomes [B, C] before sorting.
      /// </summary>
      public void AddPlacements(List<OnDemandData> data, bool removeExisting = false) {
         if (data is not { Count: > 0 }) {
            return;
         }
         bool isAdd = false;
         if (removeExisting) {
            for (int i = 0; i < data.Count; i++) {
               m_DataList.RemoveAll(x => x.Placement == data[i].Placement);
               RemoveData(data[i].Placement);
            }
         } else {
            isAdd = true;
         }

         var backgroundURLs = new List<string>();
         for (int i = 0; i < data.Count; i++) {
            // In replace mode, an excluded incoming entry still leaves its placement emptied,
            // since the old entries were removed above.
            if (ExcludeData(data[i])) continue;
            if (GetData.ContainsKey(data[i].Placement)) {
               if (isAdd) {
                  var list = GetData[data[i].Placement];
                  int index = list.FindIndex(x => x.ContentfulID == data[i].ContentfulID);
                  if (index >= 0) {
                     m_DataList.Remove(list[index]);
                     list.RemoveAt(index);
                  }
               }

               GetData[data[i].Placement].Add(data[i]);
            } else {
               GetData.Add(data[i].Placement, new List<OnDemandData> {data[i]});
            }

            m_DataList.Add(data[i]);
            if (data[i].CustomDict.GetValidEntry("background_url", out string backgroundURL, null) &&
                                                        !string.IsNullOrEmpty(backgroundURL)                           &&
                !backgroundURLs.Contains(backgroundURL)) {
               backgroundURLs.Add(backgroundURL);
            }
         }
         PreCacheBackgrounds(backgroundURLs);
         SortByPriority();
      }

      /// <summary>
      /// Returns the first match in insertion order, not by priority. An IAPv2 entry matches when
      /// its coinPack "new" id equals uniqueId. An IAPMulti entry matches when it has a non-empty
      /// multiOffers array and its placement equals uniqueId.
      /// </summary>
      public OnDemandData FindInAppPlacementOnDemand(string uniqueId) {
         if (string.IsNullOrEmpty(uniqueId)) {
            return null;
         }

         foreach (var onDemandData in m_DataList) {
            switch (onDemandData.Category) {
               case OnDemandData.eCategory.IAPv2 when onDemandData.CustomDict is { Count: > 0 } && onDemandData.CustomDict.GetValidEntry("coinPack", out Dictionary<string, object> coinPackDict) &&
                                                      coinPackDict.GetValidEntry("new", out string newCoinPackId)                                                 &&
                                                      uniqueId == newCoinPackId:
               case OnDemandData.eCategory.IAPMulti when onDemandData.CustomDict is {Count: > 0} && onDemandData.CustomDict.GetValidEntry("multiOffers", out string[] offerIDs) && offerIDs.Length > 0 && onDemandData.Placement == uniqueId:
                  return onDemandData;
            }
         }

         return null;
      }


      /// <summary>
      /// Must be called each frame by the owner. The loop runs backwards because RemoveData shrinks
      /// m_DataList.
      /// </summary>
      public void Update() {
         for (int i = m_DataList.Count - 1; i >= 0; i--) {
            var data = m_DataList[i];
            // Grouping is (!Forever && past EndDate) || Delete, so a Delete flag removes even
            // Forever entries.
            if (!data.Forever && WebServices.ServerTime > data.EndDate || data.Delete) {
               RemoveData(data);
            }
         }

         if (m_CurrentTimer > 0) {
            m_CurrentTimer -= Time.deltaTime;
            if (m_CurrentTimer < 0) {
               m_CurrentTimer = 0;
            }
         }
      }

      /// <summary>
      /// With display false the placement is checked and recorded (seen list, cooldown) but its
      /// panel is not pushed. With validateHasItems false an IAPv2 placement is not checked for its
      /// coin pack in the store.
      /// </summary>
      public bool ShowPlacement(ePlacement type, bool force = false, Panel_OnDemand panelOverride = null, bool display = true, bool validateHasItems = true) {
         return ShowPlacement(type.ToString(), force, panelOverride, display, validateHasItems);
      }

      /// <summary>
      /// After CanShowPlacement passes, the top entry is recorded and shown, and the delay timer
      /// restarts.
      /// </summary>
      public bool ShowPlacement(string key, bool force = false, Panel_OnDemand panelOverride = null, bool display = true, bool validateHasItems = true) {
         LogService.Log(ZString.Format("OnDemandManager - ShowPlacement - attempting to show {0}", key));
         var placement = ePlacement.None;
         // Keys that are not exact enum names stay None. They can still show, but they never enter
         // the seen list and showEvent receives None.
         if (Enum.IsDefined(typeof(ePlacement), key)) {
            placement = (ePlacement)Enum.Parse(typeof(ePlacement), key, true);
         }
         
         if (!CanShowPlacement(key, validateHasItems)) {
            return false;
         }
         // Safe, because CanShowPlacement returned true only after HasPlacementData confirmed an
         // entry.
         var data = GetData[key][0];
         
         if (data.Category == OnDemandData.eCategory.Link && !Services.MessageManager.FeatureEnabled) {
            return false;
         }
         
         if (placement != ePlacement.None && !m_SeenPlacements.Contains(placement)) {
            m_SeenPlacements.Add(placement);
         }

         showEvent?.Invoke(placement);

         // Until the timer expires, CanShowPlacement rejects entries whose priority is at or below
         // priority_ignore_time.
         m_CurrentTimer       = m_DelayTime;
         if (data.Category == OnDemandData.eCategory.IAPMulti) {
            // IAPMulti always reuses the Panel_OnDemand the UI manager already holds, replacing
            // any caller override.
            panelOverride = Services.UIManager.Get<Panel_OnDemand>();
         }
         // With display false, PushPanel never runs, so no frequency counts increase and the entry
         // is not removed.
         if (display) {
            PushPanel(data, force, panelOverride);
         }
         return true;
      }

      /// <summary>
      /// Shows the given data directly, skipping the tutorial, seen-list, timer and cap checks in
      /// CanShowPlacement. Only maintenance and the Link feature flag are checked. The panel from
      /// PushPanel is converted to the bool result.
      /// </summary>
      public bool ShowPlacement(OnDemandData data, bool force = false, Panel_OnDemand panelOverride = null, string originUrl = null) {
         if (m_IsInMaintenance) {
            return false;
         }

         if (data.Category == OnDemandData.eCategory.Link && !Services.MessageManager.FeatureEnabled) {
            return false;
         }

         showEvent?.Invoke(ePlacement.None);
         m_CurrentTimer       = m_DelayTime;
         return PushPanel(data, force, panelOverride, originUrl);
      }

      public Panel_OnDemand ShowInsufficientPlacement(int purchasePrice, ShopItem.Types.eCostType costType, Action<bool, bool> onDismissCallback = null,
                                                      bool                                        force = false,      Panel_OnDemand                      panelOverride = null) {
         // The cost type's name, lowercased, is the key into ShopCurrencyDefinitions.
         var currencyString = costType.ToString().ToLower();
         var currencyDefinition = Wallet.ShopCurrencyDefinitions[currencyString];
         
         return ShowInsufficientPlacement(
             purchasePrice,
             currencyDefinition,
             onDismissCallback,
             force,
             panelOverride);
      }
      
      /// <summary>
      /// Chooses a popup group by currency, attaches an offer to its top entry, and falls back to a
      /// generic panel built in code when no popup is pushed. Returns null in maintenance.
      /// </summary>
      public Panel_OnDemand ShowInsufficientPlacement(
          int purchasePrice,
          Wallet.CurrencyDefinition currencyDefinition,
          Action<bool, bool> onDismissCallback = null, 
          bool force = false, 
          Panel_OnDemand panelOverride = null)
      {
         if (m_IsInMaintenance || GetData == null) {
            return null;
         }

         Panel_OnDemand showPanel = null;

         // Work out which placement group to get
         var currencyId = currencyDefinition.Id;
         var popupName = string.Empty;
         // Example: "coins" and "gems" share insufficient_fund_coins, and an unlisted id such as
         // "x" maps to insufficient_fund_x.
         switch (currencyId)
         {
            case "coins":
            case "gems":
               popupName = "insufficient_fund_coins";
               break;
            case "craft_coins":
               popupName = "insufficient_fund_craftcoins";
               break;
            case "crowns":
               popupName = "insufficient_fund_crowns";
               break;
            default:
               popupName = $"insufficient_fund_{currencyId}";
               break;
         }
         
         if (HasPlacementData(popupName)) {
            // A reconversion offer takes precedence, and the store offer is only searched when
            // none qualifies. Both an entry and an offer are required.
            var offer = GetInsufficientFundsReconversionOffer(purchasePrice, currencyDefinition) ??
                         GetInsufficientFundsOffer(purchasePrice, currencyDefinition);
            var data = GetData[popupName][0];
            if (data != null && offer != null) {
               // The offer is stored on the shared entry in GetData and stays there after this
               // call.
               data.OverrideIAP = offer;
               showPanel        = PushPanel(data, force, panelOverride);
            }
         }
         
         
         if (showPanel == null)
         {
            LogService.Log("OnDemandManager - No Suitable Insufficient Pop-Up found");
            var title   = (string)null;
            var subText = (string)null;
            // Only coins, gems, craft_coins and crowns get a localised title. Any other currency
            // passes a null title. Crowns also pass a second text as the panel's button text.
            if (currencyId == "coins" || currencyId == "gems") {
               title = Localisation.GetText("InsufficientPopupNoDealTitle");
            } else if (currencyId == "craft_coins") {
               title = Localisation.GetText("InsufficientPopupNoDealCraftCoins");
            } else if (currencyId=="crowns") {
               title   = Localisation.GetText("InsufficientPopupNoDealCrowns");
               subText = Localisation.GetText("OtherOffers");
            }

            showPanel = ShowGetMoreCoinsPlacement(title, subText, false, panelOverride);
         }
         
         if (showPanel == null || onDismissCallback == null)
         {
            return showPanel;
         }
         
         // The callback is attached only when the panel's controller is an OnDemand_IAP, otherwise
         // it is dropped.
         if (showPanel.CurrentOnDemandController is OnDemand_IAP onDemandIAP)
         {
            onDemandIAP.PurchasedOrVisitedStoreEvent = onDismissCallback;
         }
         
         return showPanel;
      }
      
      /// <summary>
      /// Among valid store IAP offers with a default tag, picks the cheapest one by localizedPrice
      /// that covers the shortfall, and on equal price the one giving more currency. If none covers
      /// it, returns the offer giving the most currency. Example: shortfall 500, A 400 at 1.99, B
      /// 600 at 4.99, C 1000 at 4.99, so B and C cover and C wins the tie.
      /// </summary>
      private static IAPOffer GetInsufficientFundsOffer(int purchasePrice, Wallet.CurrencyDefinition currencyDefinition) {
         IAPOffer matchingOffer = null;
         IAPOffer bestCoinsOffer = null;

         string currencyId = currencyDefinition.Id;
         // Zero or negative when the balance already suffices, in which case every offer covers
         // and the cheapest wins.
         var missingCoins = purchasePrice - Services.User.Currency.GetValue(currencyId);
         foreach (var offer in Services.StoreFront.StoreList) {
            IAPOffer iapOffer = null;
            if (offer is IAPOffer purchasableOffer) {
               iapOffer = purchasableOffer;
            }

            if (iapOffer?.ItemProduct == null || !iapOffer.IsValid || !BaseOffer.DefaultTags.Contains(offer.Tag)) {
               continue;
            }
            var coins = iapOffer.Goody.GetValue(currencyId);

            // Strict greater-than, so the first offer found keeps its place among equals.
            if (bestCoinsOffer == null)
            {
               bestCoinsOffer = iapOffer;
            }
            else if (coins > bestCoinsOffer.Goody.GetValue(currencyId))
            {
               bestCoinsOffer = iapOffer;
            }

            if (coins < missingCoins) {
               continue;
            }
            if (matchingOffer == null) {
               matchingOffer = iapOffer;
            } else if (offer.ItemProduct.metadata.localizedPrice < matchingOffer.ItemProduct.metadata.localizedPrice) {
               matchingOffer = iapOffer;
            } else if (offer.ItemProduct.metadata.localizedPrice == matchingOffer.ItemProduct.metadata.localizedPrice && coins > matchingOffer.Goody.GetValue(currencyId)) {
               matchingOffer = iapOffer;
            }
         }
         
         return matchingOffer ?? bestCoinsOffer;
      }

      /// <summary>
      /// Returns the ReconversionOffer placement's top coin pack only when both config flags are
      /// on, the pack's "new" id resolves in the store, and it grants at least the shortfall.
      /// </summary>
      private IAPOffer GetInsufficientFundsReconversionOffer(int purchasePrice, Wallet.CurrencyDefinition currencyDefinition)
      {
         Services.Configuration.GetValue("ReconversionConfig", out ReconversionConfig config);
         if (config == null)
         {
            return null;
         }
         if (!config.enabled || !config.enabled_insufficient_funds)
         {
            return null;
         }
         
         var placementKey = ePlacement.ReconversionOffer.ToString();
         if (!HasPlacementData(placementKey))
         {
            return null;
         }
         var data = GetData[placementKey][0];
         IAPOffer iapOffer = null;
         
         if (data.CustomDict.GetValidEntry("coinPack", out Dictionary<string,object> coinPackData))
         {
            if (coinPackData.GetValidEntry("new", out string itemId))
            {
               iapOffer = Services.StoreFront.FindViaUniqueID(itemId);
            }
         }
         
         if (iapOffer == null)
         {
            return null;
         }
         
         // check that coins are sufficient
         var currencyId = currencyDefinition.Id;
         int missingCoins = purchasePrice - Services.User.Currency.GetValue(currencyId);
         if (iapOffer.Goody.GetValue(currencyId) >= missingCoins)
         {
            return iapOffer;
         }
         
         return null;
      }

      /// <summary>
      /// Builds a one-off IAPv2 entry that is never added to GetData. Its empty contentful_id makes
      /// PushPanel skip frequency tracking.
      /// </summary>
      private Panel_OnDemand ShowGetMoreCoinsPlacement(string title, string button = null, bool force = false, Panel_OnDemand panelOverride = null) {
         var dataDict = new Dictionary<string, object>
         {
             { "category", OnDemandData.eCategory.IAPv2.ToString() },
             { "in_game_deep_link", string.Empty },
             { "contentful_id", string.Empty },
             { "placement", "insufficient_fund" },
             { "forever", true },
             { "priority", 0 },
             { "session_frequency", 0 },
             { "lifetime_frequency", 0 },
             { "start_date", DateTime.MinValue },
             { "end_date", DateTime.MinValue },
             {
                 "custom", new Dictionary<string, object>
                 {
                     { "title", title },
                     { "button", button }
                 }
             }
         };

         var data = new OnDemandData(dataDict);
         return PushPanel(data, force, panelOverride);
      }

      /// <summary>
      /// Builds a one-off Info entry in the same way. Its background is not precached here.
      /// </summary>
      public Panel_OnDemand ShowMinigameInfo(string title, string backgroundUrl, string thumbnailUrl, string buttonText, bool force = false, Panel_OnDemand panelOverride = null) {
         var dataDict = new Dictionary<string, object>
         {
             { "category", OnDemandData.eCategory.Info.ToString() },
             { "in_game_deep_link", string.Empty },
             { "contentful_id", string.Empty },
             { "placement", ePlacement.MiniGameInfo.ToString() },
             { "forever", true },
             { "priority", 0 },
             { "session_frequency", 0 },
             { "lifetime_frequency", 0 },
             { "start_date", DateTime.MinValue },
             { "end_date", DateTime.MinValue },
             {
                 "custom", new Dictionary<string, object>
                 {
                     { "title", title },
                     { "background_url", backgroundUrl },
                     { "thumbnail_url", thumbnailUrl },
                     { "button", buttonText }
                 }
             }
         };

         var data = new OnDemandData(dataDict);
         return PushPanel(data, force, panelOverride);
      }

      /// <summary>
      /// Show runs before Setup. Counting happens only when Setup succeeds and the entry has a
      /// ContentfulID.
      /// </summary>
      private Panel_OnDemand PushPanel(OnDemandData data, bool force = false, Panel_OnDemand panelOverride = null, string originUrl = null) {
         var panel = panelOverride != null ? panelOverride : Services.UIManager.Push<Panel_OnDemand>();
         panel.Show();
         if (panel.Setup(data, originUrl)) {
            if (m_LifetimeFrequencyDict != null && m_SessionFrequencyDict != null && !string.IsNullOrEmpty(data.ContentfulID)) {
               if (!m_LifetimeFrequencyDict.ContainsKey(data.ContentfulID)) {
                  m_LifetimeFrequencyDict.Add(data.ContentfulID, 0);
               }

               if (!m_SessionFrequencyDict.ContainsKey(data.ContentfulID)) {
                  m_SessionFrequencyDict.Add(data.ContentfulID, 0);
               }

               m_LifetimeFrequencyDict[data.ContentfulID]++;
               m_SessionFrequencyDict[data.ContentfulID]++;

               // force keeps the entry available, but its counts still rise.
               if (!force) {
                  // Grouping is (!Forever && lifetime >= LifetimeFrequency) || session >=
                  // SessionFrequency. Example: SessionFrequency 1 removes even a Forever entry
                  // after its first show in the session, and 0 does the same.
                  if (!data.Forever && m_LifetimeFrequencyDict[data.ContentfulID] >= data.LifetimeFrequency || m_SessionFrequencyDict[data.ContentfulID] >= data.SessionFrequency) {
                     RemoveData(data);
                  }
               }

               var jsonData = JsonWriter.Serialize(m_LifetimeFrequencyDict);
               // Lifetime counts are saved after every counted show, whether or not the entry was
               // removed.
               PlayerPrefManager.Set(PlayerPrefKeys.OnDemandLifeTimeData, jsonData);
            }
         }

         ShowingPanel = true;
         return panel;
      }

      public void Panel_OnDemandClosing() {
         ShowingPanel = false;
      }

      /// <summary>
      /// Reports 0 when no NewFeature id has been recorded or it has no lifetime count.
      /// </summary>
      public string UpdateNewFeatureUsage() {
         var sb = new System.Text.StringBuilder();
         sb.AppendLine("Found New Feature ID: " + m_FoundNewFeatureID);
         int timesSeen = 0;
         if (m_FoundNewFeatureID != null && m_LifetimeFrequencyDict.ContainsKey(m_FoundNewFeatureID))
         {
            timesSeen += m_LifetimeFrequencyDict[m_FoundNewFeatureID];
         }
         sb.AppendLine(ZString.Format("Times Seen: {0}", timesSeen));
         return sb.ToString();
      }
      
      /// <summary>
      /// Removes that feature's lifetime count and rewrites the stored JSON. The report string
      /// built afterwards is discarded.
      /// </summary>
      public void ResetNewFeatureUsage()
      {
         if (m_FoundNewFeatureID != null) {
            m_LifetimeFrequencyDict.Remove(m_FoundNewFeatureID);
         }
         var jsonData = JsonWriter.Serialize(m_LifetimeFrequencyDict);
         PlayerPrefManager.Set(PlayerPrefKeys.OnDemandLifeTimeData, jsonData);
         UpdateNewFeatureUsage();
      }
      
      [DebuggableMethod(Path = "Database/Clear Cache")]
      private void DataRetrieved(IWebRequest request) {
         if (request == null || request.StatusCode != 200 || request.ResponseBytes.Length == 0) {
            return;
         }

         m_LifetimeFrequencyDict  = new Dictionary<string, int>();
         if (PlayerPrefs.HasKey(PlayerPrefKeys.OnDemandLifeTimeData)) {
            var jsonString          = PlayerPrefManager.GetString(PlayerPrefKeys.OnDemandLifeTimeData, "");
            if (!string.IsNullOrEmpty(jsonString) && jsonString.TryGetJsonData(out var jsonData)) {
               foreach (KeyValuePair<string, object> pair in jsonData) {
                  m_LifetimeFrequencyDict.Add(pair.Key, Convert.ToInt32(pair.Value));
               }
            }
         }

         Signature = Convert.ToString(request.ResponseData["signature"]);
         var backgroundURLs = new List<string>();
         var data = ((Dictionary<string, object>)request.ResponseData["popups"])["popups"] as object[];
         if (data != null) {
            for (int i = 0; i < data.Length; i++) {
               var onDemandData = new OnDemandData((Dictionary<string, object>)data[i]);
               if (!onDemandData.IsValid) continue;
               LogService.Log("OnDemandManager: Got popup " + onDemandData.Category + " " + onDemandData.ContentfulID);
               if (onDemandData.Category == OnDemandData.eCategory.NewFeature) {
                  m_FoundNewFeatureID = onDemandData.ContentfulID;
               }
               if (ExcludeData(onDemandData)) {
                  LogService.Log("OnDemandManager: Excluding popup " + onDemandData.Category + " " + onDemandData.ContentfulID);
                  continue;
               }
               if (onDemandData.CustomDict.GetValidEntry("background_url", out string backgroundURL, null) &&
                                                            !string.IsNullOrEmpty(backgroundURL)                           &&
                   !backgroundURLs.Contains(backgroundURL)) {
                  backgroundURLs.Add(backgroundURL);
               }

               if (GetData.ContainsKey(onDemandData.Placement)) {
                  GetData[onDemandData.Placement].Add(onDemandData);
               } else {
                  GetData.Add(onDemandData.Placement, new List<OnDemandData> {onDemandData});
               }

               m_DataList.Add(onDemandData);
            }
         }
         PreCacheBackgrounds(backgroundURLs);
         SortByPriority();
         IsReadyEvent.AttemptInvoke();
         IsReadyEvent = null;
      }

      /// <summary>
      /// Each URL is resolved through Globals.EvaluateCDNUrl and precached as a texture with
      /// resource version 2.
      /// </summary>
      private static void PreCacheBackgrounds(List<string> backgroundURLs) {
         for (int i = 0; i < backgroundURLs.Count; i++) {
            var backgroundURL = backgroundURLs[i];
            if (string.IsNullOrEmpty(backgroundURL)) {
               continue;
            }

            backgroundURL = Globals.EvaluateCDNUrl(backgroundURL);
            Services.ResourceManager.PreCache<Texture2D>(backgroundURL, ResourceOptions.Default().SetVersion(2));
         }
      }

      private void SortByPriority() {
         foreach (var pair in GetData) {
            // Descending by priority, e.g. [3, 10, 5] becomes [10, 5, 3]. List.Sort is unstable,
            // so equal priorities may change order.
            pair.Value.Sort((x, y) => y.Priority.CompareTo(x.Priority));
         }
      }

      /// <summary>
      /// Keeps both collections in step and drops an emptied key so that HasPlacementData turns
      /// false.
      /// </summary>
      private void RemoveData(OnDemandData data) {
         if (GetData.ContainsKey(data.Placement)) {
            GetData[data.Placement].Remove(data);
            if (GetData[data.Placement].Count == 0) {
               GetData.Remove(data.Placement);
            }
         }

         m_DataList.Remove(data);
      }

      /// <summary>
      /// Removes the whole key only when its list is non-empty. It leaves m_DataList alone, so
      /// callers remove those entries themselves, as AddPlacements does.
      /// </summary>
      private void RemoveData(string placement) {
         if (GetData.ContainsKey(placement) && GetData[placement].Count != 0) {
            GetData.Remove(placement);
         }
      }

      /// <summary>
      /// Excluded when the lifetime count has reached the cap (Forever data is exempt from this).
      /// Item data is also excluded when it has no item_id, the item cannot be found, it is owned,
      /// or it is a bundle that is unavailable.
      /// </summary>
      private bool ExcludeData(OnDemandData data) {
         // Example: LifetimeFrequency 3 with a stored count of 3 is excluded. Categories other
         // than Item are only checked against this cap.
         bool exclude = false;
         if (!data.Forever && m_LifetimeFrequencyDict.ContainsKey(data.ContentfulID) && m_LifetimeFrequencyDict[data.ContentfulID] >= data.LifetimeFrequency) {
            exclude = true;
         } else if (data.Category == OnDemandData.eCategory.Item) {
            ShopItem item = null;
            // A missing item_id leaves item null, and the entry is excluded below.
            if (data.CustomDict.GetValidEntry("item_id", out string itemId, null)) {
               item = Services.Shop.GetItemSync(itemId);
            }

            exclude |= item == null || Services.User.IsItemOwned(item, false);
            if (!exclude && item.IsBundle) {
               exclude = !BundlesService.IsBundleAvailable(item.ID);
            }
         }

         return exclude;
      }

      public bool CanShowPlacement(ePlacement placement) {
         return CanShowPlacement(placement.ToString());
      }

      /// <summary>
      /// Checks, in order: tutorial, maintenance, seen Default-rule placement, data present, delay
      /// timer against priority, notification settings, and coin pack availability.
      /// </summary>
      private bool CanShowPlacement(string key, bool validateHasItems = true) {
         var placement = ePlacement.None;
         if (Enum.IsDefined(typeof(ePlacement), key)) {
            placement = (ePlacement)Enum.Parse(typeof(ePlacement), key, true);
         }
         
         if (TutorialManager.IsTutorialActive)
         {
            return false;
         }
         
         if (m_IsInMaintenance || GetData == null || (m_SeenPlacements.Contains(placement) && m_PlacementRules.ContainsKey(placement) && m_PlacementRules[placement] == ePlacementRule.Default)) {
            return false;
         }

         if (!HasPlacementData(key)) {
            return false;
         }

         var onDemandData = GetData[key][0];
         if (m_CurrentTimer > 0) {
            Services.Configuration.GetValue<OnDemandPopups>("OnDemandPopups", out var config);
            // Falls back to 5 without config. Example: with the timer running and ignore time 5,
            // priority 5 is blocked and priority 6 is allowed.
            int priorityIgnoreTime = config != null ? config.priority_ignore_time : 5;
            if (onDemandData.Priority <= priorityIgnoreTime) {
               return false;
            }
         }

         // For the four named placements, the popup shows only when the user's push setting of
         // that kind is off and device-level availability is on. Other notification placements
         // show only when device-level availability is off.
         if (onDemandData.Category == OnDemandData.eCategory.Notifications) {
            bool deviceLevelAvailability = Services.UIManager.NotificationManager.DeviceLevelAvailability;
            switch (onDemandData.Placement) {
               case "CollectSentGift":
                  if (Services.User.PushGift || !deviceLevelAvailability)
                     return false;
                  break;
               case "Mail_Launch":
                  if (Services.User.PushMails || !deviceLevelAvailability)
                     return false;
                  break;
               case "Friends_Requested":
                  if (Services.User.PushFriends || !deviceLevelAvailability)
                     return false;
                  break;
               case "Chat_Launch":
                  if (Services.User.PushChat || !deviceLevelAvailability)
                     return false;
                  break;
               default:
                  if (deviceLevelAvailability)
                     return false;
                  break;
            }
         }

         // An IAPv2 entry needs a coinPack dictionary. If that dictionary has a "new" id, the
         // result is whether the store finds it, and without one the check passes.
         if (validateHasItems && onDemandData.Category == OnDemandData.eCategory.IAPv2) {
            if (onDemandData.CustomDict == null || onDemandData.CustomDict.Count == 0) {
               return false;
            }

            if (!onDemandData.CustomDict.GetValidEntry("coinPack", out Dictionary<string, object> coinPackDict)) {
               return false;
            }

            if (coinPackDict.GetValidEntry("new", out string newCoinPackId)) {
               return Services.StoreFront.FindViaUniqueID(newCoinPackId) != null;
            }
         }

         return true;
      }

      private bool HasPlacementData(string key) {
         return GetData.ContainsKey(key) && GetData[key].Count > 0;
      }
      
      /// <summary>
      /// Coroutine run after an interstitial advert. It shows the Interstitial upsell only when it
      /// is configured on, its placement is available, the cooldown has passed and a random roll
      /// succeeds.
      /// </summary>
      public System.Collections.IEnumerator InterstitialAdvertShown() {
         LogService.Log("InterstitialAdvertShown - Start");

         if (!Services.Configuration.GetValue("IAPUpsellConfig", out IAPUpsellConfig config) || !config.Upsell.Interstitial.enabled) {
            yield break;
         }

         if (!CanShowPlacement(ePlacement.Interstitial.ToString())) {
            LogService.Log(ZString.Format("InterstitialAdvertShown - Placement {0} is not available", ePlacement.Interstitial));
            yield break;
         }

         // The comparison uses the old count, so with count_required 2 the first three calls stop
         // here and the fourth continues. The counter only rises after CanShowPlacement passes.
         if (m_InterstitialCooldownCount++ <= config.Upsell.Interstitial.count_required) {
            LogService.Log(ZString.Format("InterstitialAdvertShown - limit not hit {0}<={1}", m_InterstitialCooldownCount,
                                          config.Upsell.Interstitial.count_required));
            yield break;
         }

         // The roll is 0–99 and passes when it is at or below show_percentage, so 100 always
         // passes and 0 passes once in 100.
         int chance = UnityEngine.Random.Range(0, 100);
         if (chance > config.Upsell.Interstitial.show_percentage) {
            LogService.Log(ZString.Format("InterstitialAdvertShown - percentage not hit {0}<={1}", chance, config.Upsell.Interstitial.show_percentage));
            yield break;
         }

         // On success the counter resets and the coroutine waits until no on-demand panel, popup
         // or store award is active. On failure the counter stays high, so the next eligible
         // advert goes straight to the roll.
         if (ShowPlacement(ePlacement.Interstitial)) {
            m_InterstitialCooldownCount = 0;
            yield return new WaitUntil(() =>
               !Services.UIManager.IsActive<Panel_OnDemand>() && !Services.UIManager.IsActive<Panel_Popup>() &&
               !Services.StoreFront.IsAwardDisplayed);
         } else {
            LogService.Log("InterstitialAdvertShown - placement not shown");
         }
      }
   }
}
