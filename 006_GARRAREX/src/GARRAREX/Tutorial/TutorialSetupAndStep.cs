/*
 * Reads tutorial configuration dictionaries into two kinds of object. A TutorialSetup decides
 * whether a tutorial may start, using its wait lists, version gate and progression tracking. A
 * TutorialStep describes one step. TutorialSetup keeps the raw step dictionaries in StepData, and
 * the TutorialStep constructor reads one such dictionary plus an index to get its type, metric,
 * reward, localisation and display settings. A step then finds its target component either at once
 * through Initialise, or by polling with WaitUntilPanelReady and then WaitUntilComponentReady.
 * IsValid reports whether the step can be shown, Info steps hand out text through PopLocalisation,
 * and Reward steps call CollectReward, which awards the reward and shows it through DisplayReward.
 */
#nullable enable annotations

using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using DeepLinking;
using static DeepLinking.Service;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.Utils;

namespace GARRAREX.Tutorial
{
    public partial class TutorialSetup
    {
        /// <summary>
        /// A Version at or below this value means there is no version requirement, so
        /// IsVersionCompliant passes every user.
        /// </summary>
        private const int DEFAULT_VERSION = 0;
        public         bool                                        Enabled            { get; }
        public         bool                                        TriggerAutomatically   { get; }
        public         string                                      State                  { get; }
        /// <summary>
        /// Optional list of game state class names. It stays null when the config has no readable
        /// State_Wait entry, and IsStateWait treats that as no wait.
        /// </summary>
        private        List<string>?                               StateWait              { get; }
        /// <summary>
        /// Optional list of panel names checked by IsPanelWait; it stays null when Panel_Wait is
        /// absent.
        /// </summary>
        private        List<string>?                               PanelWait              { get; }
        public         string                                      NuxID                  { get; }
        public         bool                                        TriggerProgression     { get; }
        public         int                                         Version                { get; }
        private        bool                                        HasVersion             => Version > DEFAULT_VERSION;
        /// <summary>
        /// Raw per-step dictionaries in config order. When there is no Steps entry this is null,
        /// and GivesRewards and GetRewards then iterate an empty list instead.
        /// </summary>
        public         List<Dictionary<string, object>>?           StepData               { get; }

        /// <summary>
        /// Each flag defaults to true when its key is missing, Version defaults to DEFAULT_VERSION
        /// and the strings default to empty. A config holding only an Id therefore gives an
        /// enabled, automatic, progression-tracked tutorial with no version gate.
        /// </summary>
        public TutorialSetup(Dictionary<string, object> data)
        {
                data.GetValidEntry("Enabled", out bool enabled, true);
                Enabled = enabled;
                
                data.GetValidEntry("Version", out int version, DEFAULT_VERSION);
                Version = version;

                data.GetValidEntry("TrackProgression", out bool triggerProgression, true);
                TriggerProgression = triggerProgression;

                data.GetValidEntry("Automatic", out bool triggerAutomatically, true);
                TriggerAutomatically = triggerAutomatically;

                data.GetValidEntry("Id", out string id, string.Empty);
                NuxID = id;

                data.GetValidEntry("State", out string state, string.Empty);
                State = state;

                // The wait lists and the steps are copied into new lists only when GetValidEntry
                // reports the entry; otherwise these properties keep their null default.
                if (data.GetValidEntry("State_Wait", out string[] stateWait, null))
                {
                        StateWait = new List<string>( stateWait );
                }
                
                if (data.GetValidEntry("Panel_Wait", out string[] panelWait, null))
                {
                        PanelWait = new List<string>( panelWait );
                }

                if (data.GetValidEntry("Steps", out Dictionary<string, object>[] stepData, null))
                {
                        StepData = new List<Dictionary<string, object>>( stepData );
                }
        }

        /// <summary>
        /// Reports the first PanelWait entry whose panel GetActivePanel currently returns. Each
        /// returned panel is tested as a bool, so a panel that isn't active fails the filter. With
        /// a null or empty list, waitPanel is empty and the result is false.
        /// </summary>
        public bool IsPanelWait(out string waitPanel)
        {
                waitPanel   = string.Empty;
                
                if (PanelWait == null || PanelWait.Count == 0)
                {
                        return false;
                }
                
                foreach (string wait in PanelWait.Where(panelName => Services.UIManager.GetActivePanel(panelName)))
                {
                        waitPanel = wait;
                        return true;
                }
                
                return false;
        }

        /// <summary>
        /// Compares each StateWait entry with the runtime class name of the current game state,
        /// without its namespace, and returns the first match. The current state is fetched again
        /// for every entry tested.
        /// </summary>
        public bool IsStateWait(out string waitState)
        {
                waitState   = string.Empty;
                
                if (StateWait == null || StateWait.Count == 0)
                {
                        return false;
                }
                
                foreach (string wait in StateWait.Where(wait => Services.GameStateManager.GetCurrentState<State>().GetType().Name == wait))
                {
                        waitState = wait;
                        return true;
                }
                
                return false;
        }

        /// <summary>
        /// With Version 0 every user passes. With Version 3, a userVersion of 2 fails and a
        /// userVersion of 3 or more passes.
        /// </summary>
        public bool IsVersionCompliant(int userVersion)
        {
                return !HasVersion || userVersion >= Version;
        }
        
        /// <summary>
        /// Tutorials that don't track progression can always be triggered again. Tracked ones can
        /// be triggered only until the tutorial manager reports this NuxID as complete.
        /// </summary>
        public bool CanTriggerNUX()
        {
                if (!TriggerProgression)
                {
                        return true;
                }
                
                return Services.TutorialManager.IsNUXComplete(NuxID) == false;
        }

        /// <summary>
        /// Looks only at the first enabled step whose Type is Reward and answers whether that step
        /// has a Reward entry; later reward steps are never examined. A step with no Enabled entry
        /// counts as enabled.
        /// </summary>
        public bool GivesRewards()
        {
                foreach (Dictionary<string, object> step  in StepData ?? new List<Dictionary<string, object>>())
                {
                        step.GetValidEntry("Enabled", out bool stepEnabled, true);

                        if (stepEnabled 
                            && step.GetValidEntry("Type", out string? type, null)
                            && type == TutorialStep.TutorialType.Reward.ToString() )
                        {
                                return step.ContainsKey(TutorialStep.RewardKey);
                        }
                }

                return false;
        }

        /// <summary>
        /// Collects the Reward ID of every enabled step that has one, whatever the step's Type, in
        /// step order. An entry that reads as empty raises a debug assert and is left out of the
        /// list.
        /// </summary>
        public List<string> GetRewards()
        {
                List<string>  returnData = new List<string>();
                
                foreach (Dictionary<string, object> step  in StepData ?? new List<Dictionary<string, object>>())
                {
                        step.GetValidEntry("Enabled", out bool stepEnabled, true);

                        if (stepEnabled && step.GetValidEntry(TutorialStep.RewardKey, out string? challengeID, null))
                        {
                                if (!string.IsNullOrEmpty(challengeID))
                                {
                                        returnData.Add(challengeID);
                                }
                                else
                                {
                                        DebugAssert.Message("The tutorial step is missing the reward");
                                }
                        }
                }

                return returnData;
        }
    }
    
    public partial class TutorialStep
    {
        public                 TutorialType                 Type              { get; }
        /// <summary>
        /// Button, Image and HitArea stay null until Initialise or WaitUntilComponentReady resolves
        /// them, and only the property matching Type is ever set.
        /// </summary>
        public                 GARRAREXButton?                  Button            { get; private set; }
        public                 Image?                       Image             { get; private set; }
        public                 GARRAREXHitArea?                 HitArea           { get; private set; }
        
        /// <summary>
        /// Challenge ID for Reward steps. CollectReward empties it, immediately on the debug path
        /// or when the web request finishes, after which IsValid no longer accepts the step.
        /// </summary>
        private                    string?                  Reward            { get; set; }


        /// <summary>
        /// Localisation keys consumed front to back by PopLocalisation; null when the step has no
        /// Localisation entry.
        /// </summary>
        private                    List<string>               Localisation      { get; }
        public                     bool                       Enabled           { get; }
        public                     bool                       ActionRequired    { get; }
        public                     bool                       OutlineShow       { get; }
        public                     bool                       OutlineAnimate    { get; }
        public                     bool                       FullScreen        { get; }
        public                     bool                       ShowTooltip       { get; }
        
        private                    string                     Deeplink          { get; }
        
        /// <summary>
        /// Step index passed to the constructor; SendMetricStep sends it together with
        /// MetricDescription.
        /// </summary>
        private                    int                        MetricStep        { get; }
        private                    string                     MetricDescription { get; }
        
        private                    Dictionary<string, object> StepData          { get; }
   
        /// <summary>
        /// When the data is null or empty the constructor returns early with every property at its
        /// default and StepData null. A disabled step also returns right after Enabled is read, so
        /// its Type stays None and IsValid is false for it.
        /// </summary>
        public TutorialStep(Dictionary<string, object> stepData, int stepIndex)
        {
                if (stepData == null || stepData.Count == 0)
                {
                        DebugAssert.Message("No tutorial step data found");
                        return;
                }
                
                StepData = stepData;
                MetricStep = stepIndex;
                
                
                StepData.GetValidEntry(EnabledKey, out bool step_enabled, true);
                Enabled = step_enabled;
                
                if (!Enabled)
                {
                        return;
                }
                
                // Action
               
                StepData.GetValidEntry(ActionKey, out bool actionRequired, false);
                ActionRequired = actionRequired; 

                // Tutorial Type
                
                if (StepData.GetValidEntry(TypeKey, out string? stepType, null))
                {
                        // A type name that doesn't parse becomes None, which IsValid rejects.
                        Type = Enum.TryParse(stepType, out TutorialType type) ? type : TutorialType.None;

                        if (StepData.GetValidEntry(MetricKey, out string metric, null))
                        {
                                MetricDescription = metric;
                        }
                        else
                        {
                                // A missing Metric entry doesn't disable the step; its metrics are
                                // then sent with the description unknown.
                                MetricDescription = "unknown";
                                DebugAssert.Message($"No \"{MetricKey}\" found for tutorial step");
                        }

                        // A Reward step without a reward ID is disabled here, before its
                        // localisation and settings are read.
                        if (Type == TutorialType.Reward)
                        {
                                StepData.GetValidEntry(RewardKey, out string? reward, null);
                                Reward = reward;

                                if (string.IsNullOrEmpty(Reward))
                                {
                                        DebugAssert.Message("No reward data found for tutorial step");
                                        Enabled = false;
                                        return;
                                }
                        }
                        
                        // Localisation
                        
                        if (StepData.GetValidEntry(LocalisationKey, out string[] localisation, null))
                        {
                                Localisation = new List<string>(localisation);
                        }

                        // Defaults depend on Type. A Button step with no Settings gets OutlineShow
                        // true, OutlineAnimate true, FullScreen false and ShowTooltip false. An
                        // Image step gets OutlineAnimate false and FullScreen true.
                        if (StepData.GetValidEntry(SettingsKey, out Dictionary<string, object> settings, null))
                        {
                                settings.GetValidEntry(OutlineShowKey, out bool outlineShow, true);
                                OutlineShow = outlineShow;

                                settings.GetValidEntry(OutlineAnimateKey, out bool outlineAnimate,
                                        Type == TutorialType.Button);
                                OutlineAnimate = outlineAnimate;

                                settings.GetValidEntry(FullScreenKey, out bool fullScreen, Type != TutorialType.Button);
                                FullScreen = fullScreen;

                                settings.GetValidEntry(TooltipKey, out bool tooltip, false);
                                ShowTooltip = tooltip;

                                // When Settings exists but has no Deeplink, Deeplink ends up null
                                // rather than empty; CompleteStep treats both the same way.
                                settings.GetValidEntry(DeeplinkKey, out string? deeplink, null);
                                Deeplink = deeplink;
                        }
                        else
                        {
                                OutlineShow       = true;
                                OutlineAnimate    = Type == TutorialType.Button;
                                FullScreen        = Type != TutorialType.Button;
                                ShowTooltip       = false;
                                Deeplink          = string.Empty;
                        }
                }
                else // no step type
                {
                        // Without a Type the step stays None and disabled, and no metric,
                        // localisation or settings are read.
                        DebugAssert.Message("No \"Type\" found for tutorial step");
                        Enabled = false;
                }
        }

        /// <summary>
        /// Resolves the target component in a single attempt, unlike WaitUntilComponentReady, which
        /// polls. Info, Reward and None steps need no component and are left untouched.
        /// </summary>
        public void Initialise()
        {
                if (StepData == null || StepData.Count == 0)
                {
                        DebugAssert.Message("Tutorial step data missing");
                        return;
                }
                
                switch (Type)
                {
                        case TutorialType.Image:
                                Image = GetComponent<Image>(StepData);
                                break;
                        case TutorialType.Button:
                                Button = GetComponent<GARRAREXButton>(StepData);
                                break;
                        case TutorialType.HitArea:
                                HitArea = GetComponent<GARRAREXHitArea>(StepData);
                                break;
                }

        }

        /// <summary>
        /// Looks the component up in the currently active panel named by the Panel entry. A Tag
        /// entry takes priority: the first active child TutorialTag with that name supplies the
        /// component, which is null if that object has no T. When no tag matches, the method
        /// returns null without trying the Component entry.
        /// </summary>
        private static T? GetComponent<T>(Dictionary<string, object> data ) where T : Component
        {
                if (!data.GetValidEntry(PanelKey, out string panelName, null))
                {
                        DebugAssert.Message("TM: No \"Panel\" data found for tutorial step");
                        return null;
                }

                Panel? panel = Services.UIManager.GetActivePanel(panelName);
                if (panel == null)
                {
                        DebugAssert.Message($"TM: Panel: {panelName} not found for tutorial step");
                        return null;
                }
                
                // we need to find the button in the Panel
                if ( data.GetValidEntry( TagKey, out string tagName, null ) )
                {
                        List<TutorialTag> tutorialTags = new List<TutorialTag>();
                        
                        // Passing false leaves out inactive children, so tags on hidden objects
                        // are not found.
                        panel.GetComponentsInChildren(false, tutorialTags);

                        foreach (TutorialTag tag in tutorialTags.Where(tag => tag.TagName == tagName ))
                        {
                                return tag.GetComponent<T>();
                        }

                        LogService.LogWarning($"TM: Tutorial:{typeof(T).Name} tag:{tagName} not found in panel:{panel.name}");
                        return null;
                }
                
                // backup
                if (!data.GetValidEntry(ComponentKey, out string? componentName, null))
                {
                        LogService.LogWarning("TM: No \"Component\" data found for tutorial step");
                }
                
                T? component = string.IsNullOrEmpty(componentName) ? panel.GetComponent<T>() : panel.GetComponentViaName<T>(componentName!);

                if (component != null)
                {
                        return component;
                }

                LogService.LogWarning($"TM: Tutorial:{typeof(T).Name} component:{componentName} not found in panel:{panel.name}" );
                return null;
        }

        /// <summary>
        /// Info steps stay valid only while localisation keys remain, so popping the last key ends
        /// validity. Reward steps become invalid once Reward is cleared or the challenge is
        /// complete. Button steps also need the button to be active and enabled at the moment of
        /// the check.
        /// </summary>
        public bool IsValid()
        {
                return Type switch
                {
                        TutorialType.Button => Enabled && Button != null && Button!.isActiveAndEnabled,
                        TutorialType.Image  => Enabled && Image != null,
                        TutorialType.HitArea=> Enabled && HitArea != null,
                        TutorialType.Info   => Enabled && HasLocalisation(),
                        TutorialType.Reward => Enabled && !string.IsNullOrEmpty(Reward) && !HasCollectReward(),
                        _                   => false
                };
        }

        /// <summary>
        /// Does nothing when processButton is false. Otherwise a configured deep link is processed
        /// in place of the button click, and a step with neither a button nor a deep link does
        /// nothing.
        /// </summary>
        public void CompleteStep(bool processButton)
        {
                if (processButton)
                {
                        if (string.IsNullOrEmpty(Deeplink))
                        {
                                Button?.onClick.Invoke();
                        }
                        else
                        {
                                Services.DeepLinkingService.ProcessDeepLinkAsync(Deeplink, true, eOrigin.None);
                        }
                }
        }

        /// <summary>
        /// Returns null only when the step has no Panel entry; otherwise it waits until the
        /// configured panel is active.
        /// </summary>
        public async UniTask<Panel?> WaitUntilPanelReady()
        {
                return await PanelWaitUntilReady( StepData );
        }
        
        /// <summary>
        /// Waits for the component matching Type, assigns it to the matching property, then returns
        /// IsValid. A TutorialType value outside the listed cases throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public async UniTask<bool> WaitUntilComponentReady( Panel panel )
        {
                switch (Type)
                {
                        case TutorialStep.TutorialType.Image:
                                Image =  await ComponentWaitUntilReady<Image>( panel, StepData );
                                break;
                        case TutorialStep.TutorialType.Button:
                                Button = await ComponentWaitUntilReady<GARRAREXButton>( panel, StepData );
                                break;
                        case TutorialStep.TutorialType.HitArea:
                                HitArea = await ComponentWaitUntilReady<GARRAREXHitArea>( panel, StepData );
                                break;
                        case TutorialStep.TutorialType.None:
                        case TutorialStep.TutorialType.Info:
                        case TutorialStep.TutorialType.Reward:
                                break;
                        default:
                                throw new ArgumentOutOfRangeException();
                }

                return IsValid();
        }

        /// <summary>
        /// Polls every DELAY_TIME milliseconds with no timeout, so the loop keeps running while the
        /// panel never opens. The delay also runs after the successful lookup, so each call takes
        /// at least 100 ms.
        /// </summary>
        private static async UniTask<Panel?> PanelWaitUntilReady( Dictionary<string, object> data )
        {
                if (!data.GetValidEntry(PanelKey, out string panelName, null))
                {
                        DebugAssert.Message("TM: WaitUntilReady - No \"Panel\" data found for tutorial step");
                        return null;
                }
                
                Panel? panel = null;

                while (panel == null)
                {
                        panel = Services.UIManager.GetActivePanel(panelName);
                        await UniTask.Delay(DELAY_TIME);
                }

                return panel;
        }

        /// <summary>
        /// Polls every DELAY_TIME milliseconds with no timeout until a component is found. Unlike
        /// GetComponent, only a non-empty Tag value selects the tag search; an empty or missing tag
        /// uses the Component name, or the panel's own component when there is no name.
        /// </summary>
        private static async UniTask<TComponent?> ComponentWaitUntilReady<TComponent> (Panel panel, Dictionary<string, object> data) where TComponent : Component
        {
                TComponent? component = null;
                
                if ( data.GetValidEntry( TagKey, out string? tagName, null ) && !string.IsNullOrEmpty(tagName) )
                {
                        while (component == null)
                        {
                                List<TutorialTag> tags = new List<TutorialTag>();
                                panel.GetComponentsInChildren(false, tags);

                                // Every matching active tag is visited, so the component of the
                                // last match is kept rather than the first.
                                foreach ( var tag in tags.Where( tutorialTag => tutorialTag.TagName == tagName ) )
                                {
                                        // When the last matching tag lacks TComponent this stores
                                        // null, so the loop keeps waiting.
                                        component =  tag.GetComponent<TComponent>();
                                }
                                
                                await UniTask.Delay(DELAY_TIME);
                        }

                        return component;
                }
                
                // backup
                if (!data.GetValidEntry(ComponentKey, out string? componentName, null))
                {
                        LogService.LogWarning("TM: No \"Component\" data found for tutorial step");
                }

                while (component == null)
                {
                        component = string.IsNullOrEmpty(componentName)
                                ? panel.GetComponent<TComponent>()
                                : panel.GetComponentViaName<TComponent>(componentName!);
                        
                        await UniTask.Delay(DELAY_TIME);
                }

                return component;
        }

        
        public bool HasLocalisation()
        {
                return Localisation != null && Localisation.Count > 0;
        }

        /// <summary>
        /// Removes the first remaining key and returns its text. With keys [a, b] the first call
        /// consumes a and leaves [b], the second consumes b, and a third returns an empty string.
        /// </summary>
        public string PopLocalisation()
        {
                if (!HasLocalisation())
                {
                        return string.Empty;
                }

                string key = Localisation[0];
                Localisation.RemoveAt(0);
                return GetLocalisation(key);
        }

        /// <summary>
        /// Returns the localised text when the key is known to the localisation system, and the key
        /// itself otherwise; an empty key gives an empty string.
        /// </summary>
        private static string GetLocalisation(string key)
        {
                if (string.IsNullOrEmpty(key))
                {
                        return string.Empty;
                }

                return Brivator.Localisation.IsKeyLocalised(key) ? Brivator.Localisation.GetText(key) : key;
        }
        
        /// <summary>
        /// The debug reward flag makes this always false, so the reward stays collectable. Reward
        /// must be non-null here, which IsValid ensures by checking it first.
        /// </summary>
        private bool HasCollectReward()
        {
                return !TutorialManager.DebugReward && Brivator.ChallengeManager.IsChallengeComplete(Reward!);
        }

        /// <summary>
        /// Returns false for non-Reward steps or an empty Reward. Otherwise it returns true at
        /// once, before the reward is shown. It pushes the tutorial spinner that DisplayReward
        /// later pops.
        /// </summary>
        public bool CollectReward( Action onComplete )
        {
                if (Type != TutorialType.Reward)
                {
                        return false;
                }
 
                if (string.IsNullOrEmpty(Reward))
                {
                        return false;
                }
                
                LogService.Log($"TM: Collecting reward: {Reward}");
                Services.UIManager.PushSpinner(TutorialSpinner);
                
                // debug
                if (TutorialManager.DebugReward || Reward == "avakinlife_TutorialReward_Fake")
                {
                        Reward = string.Empty;

                        Dictionary<string, object> responseData = new Dictionary<string, object>
                        {
                                ["balance"] = new Dictionary<string, object>
                                {
                                        ["coins"] = Services.User.Currency.Coins + 499,
                                        ["gems"]  = 150,
                                },
                                ["balance_coins"] = Services.User.Currency.Coins + 499,
                                ["monetary_value"]   = 499,
                                ["balance_update"]   = new Dictionary<string, object>(),
                                ["reward"]           = Reward
                        };
                        
                        DisplayReward( onComplete, responseData).Forget();
                        
                        return true;
                }
                
                // The web path clears Reward only when the request finishes, so until then the
                // step still holds its reward ID.
                IWebRequest webRequest = WebServices.AwardReward(Reward!, false, false);
                webRequest.OnFinished += (webRequest2) =>
                {
                        Reward = string.Empty;
                        DisplayReward( onComplete, webRequest2.ResponseData).Forget();
                };

                return true;
        }

        /// <summary>
        /// Applies the response to the user's inventory, turns each positive currency change into a
        /// claim entry, fetches shop items for any granted item IDs, and adds XP. The spinner is
        /// popped only after the item fetch completes.
        /// </summary>
        private static async UniTask DisplayReward(Action onComplete, Dictionary<string, object> responseData)
        {
                Brivator.User.InventoryChange inventoryChange = Services.User.UpdateInventoryItems(responseData);
                List<BaseClaimData> rewards = new List<BaseClaimData>();

                if (inventoryChange.HasCurrencyChanged())
                {
                        if (inventoryChange.Crowns > 0)
                        {
                                // Currency amounts are cast to int when they are placed in claim
                                // entries.
                                rewards.Add(new CurrencyClaimData("crowns", (int)inventoryChange.Crowns));
                        }
                        
                        if (inventoryChange.Coins > 0)
                        {
                                rewards.Add(new CurrencyClaimData("coins", (int)inventoryChange.Coins));
                        }
		
                        if (inventoryChange.Gems > 0)
                        {
                                rewards.Add(new CurrencyClaimData("gems", (int)inventoryChange.Gems));
                        }

                        if (inventoryChange.SuperBoostTokens > 0)
                        {
                                rewards.Add(new CurrencyClaimData("bmachine_super", (int)inventoryChange.SuperBoostTokens));
                        }

                        if (inventoryChange.NormalBoostTokens > 0)
                        {
                                rewards.Add(new CurrencyClaimData("bmachine_normal", (int)inventoryChange.NormalBoostTokens));
                        }
                }

                if (inventoryChange.HasItems())
                {
                        // Item IDs are copied into a new list for the shop lookup, and a claim
                        // entry is added only when at least one item comes back.
                        List<ShopItem>? items = await Services.Shop.GetItemsUniTask(new List<string>( inventoryChange.ItemIDs ));
                        if (items is { Count: > 0 })
                        {
                                rewards.Add(new ShopClaimData(items));
                        }
                }

                // AddXPToRewards is attached only for the duration of HandleXPResponse, so only XP
                // reported during that call is added to the rewards. The nested xp dictionary is
                // used when present; otherwise the whole response is passed.
                Services.XPManager.m_XPIncreaseCallback += AddXPToRewards;
                Services.XPManager.HandleXPResponse( responseData.GetValidEntry( "xp", out Dictionary<string, object> xpResponseData, null )
                        ? xpResponseData
                        : responseData );
                Services.XPManager.m_XPIncreaseCallback -= AddXPToRewards;
                
                Services.UIManager.PopSpinner(TutorialSpinner);

                // The award panel is shown, with onComplete handed to it, only when something was
                // granted; otherwise onComplete is invoked straight away.
                if (rewards.Count > 0)
                {
                        Services.UIManager.Push<Panel_AwardItem>()
                                .Initialise( LocalisationKeys.FreeRewardClaimedTitle.Localise(), rewards, onComplete );
                }
                else
                {
                        onComplete.AttemptInvoke();
                }

                return;

                // Adds a badge entry for positive XP gains only; zero or negative amounts are
                // ignored.
                void AddXPToRewards(int inXp, bool visible)
                {
                        if (inXp > 0)
                        {
                                BaseClaimData.RewardUI rewardUI = new BaseClaimData.RewardUI
                                {
                                        MessageText = ZString.Format("{0} Xp", Brivator.Localisation.ConvertNumber(inXp)),
                                        ImageURL = "cdn://content/rewards/xp/Icon_XP_256px.webp",
                                        BaseImageURL = "cdn://content/rewards/xp/Icon_XP_256px.webp",
                                        EffectColour = UIUtils.GetColourFromHTML( Color.white, "#1FD7FF" ),
                                        ImageDimension = 600
                                };

                                BadgeClaimData? badgeClaimData = new BadgeClaimData(inXp, rewardUI)
                                {
                                        BackgroundColor = Color.black,
                                        ShadowType = BaseClaimData.Shadow.Shadow
                                };
                                        
                                rewards.Add(badgeClaimData);
                        }
                }
        }
        
        /// <summary>
        /// Maps the tutorial id to its NUX value through TutorialManager, then reports this step's
        /// index and metric description.
        /// </summary>
        public void SendMetricStep(string id)
        {
                TutorialManager.TutorialNUX nuxID = TutorialManager.GetTutorialNux(id);

                Services.TutorialManager.SendMetricStep( nuxID, MetricStep, MetricDescription );
        }
    }
}
