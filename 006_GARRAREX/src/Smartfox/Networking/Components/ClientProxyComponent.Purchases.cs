/*
 * Handles client-side net actions sent from the server, each routed by its NetActionProcessor name
 * to an iterator method that reads parameters from lAction.m_Params. Most handlers act once and
 * finish, while the animation, purchase-hint and IAP-hint handlers leave state behind: subscribed
 * callbacks and hint collections that later report back to the server. Results go back either
 * through Services.LifeClient.NotifyRemote calls or by queuing a "nop" LifeAction on the live
 * avatar, with the server-supplied ref as its m_Ref. The three panel helpers share _currentActions
 * and _disposableItems, so that each panel's cleanup runs once per action id.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Norravik.Smartfox;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using Cysharp.Text;
using DeepLinking;
using DG.Tweening;
using Homebrew.Core;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.IAP;
using GARRAREX.Metrics;
using GARRAREX.Network;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;
#endregion

namespace Smartfox.Networking.Components
{
    public partial class ClientProxyComponent : NetActorComponent
    {
        [NetActionProcessor("client_pushwoosh_event")]
        private IEnumerator ActionPushwooshEvent(ExecutionContext context, LifeAction lAction)
        {
            // A missing or malformed "events" entry ends the handler quietly; nothing is posted
            // and nothing is logged.
            if (!lAction.m_Params.GetValidEntry("events", out Dictionary<string, object>[] events))
                yield break;

            foreach (var @event in events)
            {
                // Events lacking a name or an attributes dictionary are skipped one by one, so one
                // bad entry does not stop the rest of the batch.
                if (!@event.GetValidEntry("name", out string eventName))
                    continue;
                
                if (!@event.GetValidEntry("attributes", out Dictionary<string, object> eventAttributes))
                    continue;

                Services.PushwooshNotificator.PostEvent(eventName, eventAttributes);
            }
        }
        
        [NetActionProcessor("client_deeplink")]
        private IEnumerator ActionDeeplink(ExecutionContext a, LifeAction lAction)
        {
            // Without a "deeplink" string the handler simply ends. The travel context is set
            // before the link is processed so the deep-link handling runs with travel_node as its
            // current context.
            if(lAction.m_Params.GetValidEntry("deeplink", out string deeplink))
            {
                TravelIntentUtils.CurrentContext = TravelIntentUtils.Context.travel_node;
                // The returned task is not awaited, so the handler finishes while the deep link is
                // still being processed.
                DeepLinkingService.ProcessDeepLinkAsync(deeplink, true);

                yield break;
            }
        }
        
        [NetActionProcessor("client_update_daily_task")]
        private IEnumerator ActionUpdateDailyTask(ExecutionContext a, LifeAction lAction)
        {
            if (lAction.m_Params.GetValidEntry("task", out string taskRef))
            {
                // Amount falls back to 1 and the key suffix to an empty string, so a bare {"task":
                // "x"} updates task x by one.
                lAction.m_Params.GetValidEntry("amount", out int amount, 1);
                lAction.m_Params.GetValidEntry("key", out string suffix, "");
                TaskManager.eDuplicateState duplicateState = TaskManager.eDuplicateState.None;
                
                // The duplicate state stays None unless the string parses as an eDuplicateState
                // name; an unknown name such as "foo" leaves it None rather than failing.
                if(lAction.m_Params.GetValidEntry("duplicate_state", out string duplicateStateString)
                   &&Enum.TryParse(duplicateStateString, out TaskManager.eDuplicateState state))
                {
                    duplicateState = state;
                }

                TaskManager.UpdateDailyTasks(taskRef, amount, suffix, duplicateState);
            }

            yield break;
        }
        /// <summary>
        /// Returns true only if every tag matches the current user's variables; a null or empty
        /// array passes.
        /// </summary>
        public static bool CheckTags(string[] lTags)
        {
            if (lTags != null)
            {
	            foreach (string t in lTags)
	            {
		            string lTag = t;
		            bool lTagState = true;
		            // A leading "!" flips the test, so the tag's user variable must be zero. For
		            // ["vip", "!banned"], the check passes only when vip is nonzero and banned is
		            // zero.
		            if (lTag.CustomStartsWith("!"))
		            {
			            lTag = lTag.Substring(1);
			            lTagState = false;
		            }

		            // The user var (with 0 passed as its fallback) counts as set when nonzero; any
		            // tag whose set state differs from the wanted state fails the whole check at
		            // once.
		            if ((Services.LifeClient.GetUserVar(User.SouqaID, lTag, 0) != 0) != lTagState)
		            {
			            return false;
		            }
	            }
            }

            return true;
        }
        
        [NetActionProcessor("client_anim_callback")]
        private IEnumerator ActionAnimCallback(ExecutionContext context, LifeAction lAction)
        {
            // The "ref" names both the subscription and the remote notification sent on each
            // matching animation-set change.
            lAction.m_Params.GetValidEntry("ref", out string lRef);
            
            if (lRef.IsNullOrWhiteSpace())
            {
                yield break;
            }

            AnimationController lAnimController            = Services.LifeClient.LiveAvatar.Animation;
            lAction.m_Params.GetValidEntry("action_type", out string actionType, "add");
            // Any existing handler for this ref is unsubscribed first, so there is at most one
            // handler per ref and a repeated "add" replaces rather than stacks.
            if (animationSetChangeEvent.ContainsKey(lRef))
            {
                lAnimController.AnimationSetChanged -= animationSetChangeEvent[lRef];
                animationSetChangeEvent.Remove(lRef);
            }
            
            // Every action_type other than "add" only does the removal above.
            if (actionType != "add")
            {
                yield break;
            }
            
            var validAnimListExist = lAction.m_Params.GetValidEntry("valid_anim_sets", out string[] lValidAnimSets);
            
            void _OnAnimSetChange(string previousAnimSetName, string currentAnimSetName)
            {
                // With no valid_anim_sets list every change is reported. Otherwise a change is
                // reported when either the old or the new set name is in the list, so both
                // entering and leaving a listed set notify.
                if (!validAnimListExist || lValidAnimSets.Contains(previousAnimSetName) ||
                    lValidAnimSets.Contains(currentAnimSetName))
                {
                    Dictionary<string, object> lParams = new Dictionary<string, object>
                    {
                        {
                            "prev_anim_set", previousAnimSetName
                        },
                        {
                            "cur_anim_set", currentAnimSetName
                        }
                    };
                    Services.LifeClient.NotifyRemoteNoPos(lRef, lParams);
                }
            }
            
            // The handler is stored by ref before subscribing, so that a later action with the
            // same ref can find and unsubscribe this exact delegate.
            animationSetChangeEvent.Add(lRef, _OnAnimSetChange);
            lAnimController.AnimationSetChanged += _OnAnimSetChange;
        }
        [NetActionProcessor("client_purchase_hint")]
        private IEnumerator ActionPurchaseHint(ExecutionContext context, LifeAction lAction)
        {
            // action_type defaults to "add"; any other value removes the hint.
            lAction.m_Params.GetValidEntry("action_type", out string actionType, "add");
            lAction.m_Params.GetValidEntry("hint_ref", out string hintRef);
            lAction.m_Params.GetValidEntry("item_ids", out string[] itemIds);

            // A missing hint_ref makes this a no-op. item_ids may be absent, in which case a null
            // list is handed to AddPurchaseHint.
            if (hintRef != null)
            {
                if (actionType == "add")
                {
                    Services.PurchaseManager.AddPurchaseHint(hintRef, itemIds?.ToList());
                    // m_PurchaseHints is a List, so adding the same ref twice keeps two entries
                    // and each removal drops only one.
                    this.m_PurchaseHints.Add(hintRef);
                }
                else
                {
                    Services.PurchaseManager.RemovePurchaseHint(hintRef);
                    this.m_PurchaseHints.Remove(hintRef);
                }
            }

            yield break;
        }

        [NetActionProcessor("client_can_purchase")]
        private IEnumerator ActionCanPurchase(ExecutionContext context, LifeAction lAction)
        {
            // 'item_ids'
            if (!lAction.m_Params.GetValidEntry("item_ids", out string[] itemIDs))
            {
                // Both item_ids and callback_ref are required; without either, nothing is sent
                // back to the server.
                LogService.LogError("ClientProxyCanPurchase", "Can't evaluate user funds as list of item IDs [item_ids] is missing or not an array of type string.");
                yield break;
            }
            
            // 'callback_ref'
            if (!lAction.m_Params.GetValidEntry("callback_ref", out string callbackRef))
            {
                LogService.LogError("ClientProxyCanPurchase", "Callback ref [callback_ref] is missing.");
                yield break;
            }

            // look for the items:
            var future = Services.Shop.GetItemsAsync(itemIDs.ToList());
            // Yields null on each pass until the shop lookup completes, then reads the items.
            while (!future.IsDone)
            {
                yield return null;
            }
            List<ShopItem> shopItems = future.Get();

            LiveAvatarContainer avatarContainer = Services.LifeClient.LiveAvatar;
            // The answer goes back as a queued "nop" action whose m_Ref is the caller's
            // callback_ref, carrying a single can_purchase flag from User.HasBalance over the
            // fetched items.
            avatarContainer.QueueAction(false, new LifeAction
                {
                    m_Action = "nop",
                    m_Ref = callbackRef,
                    m_Params = new Dictionary<string, object>()
                    {
                        { "can_purchase", User.HasBalance(shopItems) },
                    }
                });
        }

        [NetActionProcessor("client_purchase")]
        private IEnumerator ActionPurchase(ExecutionContext context, LifeAction lAction)
        {
            if (!lAction.m_Params.GetValidEntry("item_ids", out string[] itemIDs))
            {
                LogService.LogError("ClientProxyPurchase", "Can't purchase items as list of item IDs [item_ids] is missing or not an array of type string.");
                yield break;
            }

            // A scope_id that is present but empty is rejected the same way as a missing one.
            if (!lAction.m_Params.GetValidEntry("scope_id", out string scopeID) || string.IsNullOrEmpty(scopeID))
            {
                LogService.LogError("ClientProxyPurchase", "Scope identification [scope_id] is empty or missing.");
                yield break;
            }

            lAction.m_Params.GetValidEntry("hint_ref", out string hintRef);
            // are_you_sure defaults to true and is passed on as the confirm flag.
            lAction.m_Params.GetValidEntry("are_you_sure", out bool areYouSure, true);

            // When hint_ref is given, a purchase hint for the same item IDs is registered before
            // the purchase starts. It is also recorded in m_PurchaseHints.
            if (hintRef != null)
            {
                Services.PurchaseManager.AddPurchaseHint(hintRef, itemIDs.ToList());
                this.m_PurchaseHints.Add(hintRef);
            }

            var future = Services.Shop.GetItemsAsync(itemIDs.ToList());
            while (!future.IsDone)
            {
                yield return null;
            }
            List<ShopItem> shopItems = future.Get();

            // Purchases under the ClientProxy scope with the given scopeID, with no friend and no
            // completion callback; this handler does not wait for the purchase result.
            Services.PurchaseManager.AttemptPurchase(
                items: shopItems, 
                friend: null, 
                onPurchaseCallback: null, 
                confirm: areYouSure, 
                scope: PurchaseManager.eScope.ClientProxy, 
                scopeID: scopeID);
        }
        
        [NetActionProcessor("client_iap_hint")]
        private IEnumerator ActionIapHint(ExecutionContext context, LifeAction lAction) 
        {
            lAction.m_Params.GetValidEntry("action_type", out string actionType, "add");
            lAction.m_Params.GetValidEntry("hint_ref", out string hintRef);
            lAction.m_Params.GetValidEntry("iap_names", out string[] iapNames);

            // Without a hint_ref nothing changes for either action type.
            if (hintRef == null) yield break;

            if (actionType == "add") 
            {
                // Dictionary.Add throws on a ref that is already present, so a second "add" with
                // the same ref must be preceded by a removal. A null iap_names list is stored as
                // null, which matches every offer in OnIapPurchase.
                this.m_PurchaseIapHints.Add(hintRef, iapNames?.ToList());
                // The store-front handler is subscribed only once, however many IAP hints are
                // active, with the flag recording whether it is attached.
                if (!this.m_RegisteredIAPPurchaseHandler) 
                {
                    Services.StoreFront.PurchaseEventHandler += this.OnIapPurchase;
                    this.m_RegisteredIAPPurchaseHandler = true;
                }
            } 
            else 
            {
                this.m_PurchaseIapHints.Remove(hintRef);
                // The handler is detached only when the last hint is removed. Removing an unknown
                // ref changes nothing but still triggers the detach when the dictionary is empty.
                if (this.m_RegisteredIAPPurchaseHandler && this.m_PurchaseIapHints.Count == 0)
                {
                    Services.StoreFront.PurchaseEventHandler -= this.OnIapPurchase;
                    this.m_RegisteredIAPPurchaseHandler = false;
                }
            }
        }

        /// <summary>
        /// Reports successful IAP purchases to every hint whose name list matches the purchased
        /// offer.
        /// </summary>
        private void OnIapPurchase(bool successful, IAPOffer iapOffer) 
        {
            // Failed purchases and null offers are ignored.
            if (!successful || iapOffer == null) return;

            foreach (var pair in this.m_PurchaseIapHints) 
            {
                var names = pair.Value;
                // Matching is on iapOffer.UniqueID. With hints {"a": null, "b": ["gems_small"]}
                // and an offer whose UniqueID is "gems_large", only "a" gets an action.
                if (names == null || names.Contains(iapOffer.UniqueID)) 
                {
                    // Each matching ref gets its own queued "nop" action carrying the offer's
                    // goody items and currency data.
                    Services.LifeClient.LiveAvatar.QueueAction(false, 
                        new LifeAction 
                        {
                            m_Action = "nop",
                            m_Ref = pair.Key,
                            m_Params = new Dictionary<string, object>
                            {
                                { "items", iapOffer.Goody.Items },
                                { "currency_amounts", iapOffer.Goody.CurrencyData }
                            }
                        });
                }
            }
        }
        
        [NetActionProcessor("client_dynamic_atlas_destroy")]
        private IEnumerator ActionDestroyDynamicAtlas(ExecutionContext context, LifeAction action)
        {
            action.m_Params.GetValidEntry("id", out string atlasId);

            // An empty or missing id is ignored rather than passed to the atlas manager.
            if (!string.IsNullOrEmpty(atlasId))
            {
                UIManager.DynamicSpriteAtlasManager.DestroyAtlasHandler(atlasId);
            }

            yield break;
        }

        /// <summary>
        /// Ids of panel actions that are still open. The finish and clear callbacks remove an id
        /// before cleaning up, so only the first call for an id does any work.
        /// </summary>
        private readonly HashSet<int> _currentActions = new HashSet<int>();
        /// <summary>
        /// Server variables tracked by this component; the panel callbacks take each one out of
        /// this list before disposing it.
        /// </summary>
        private readonly List<IDisposable> _disposableItems = new List<IDisposable>();
        private readonly HashSet<string> _controlLockOwners = new HashSet<string>();
        private Vector3 m_OriginalCameraPosition = Vector3.zero;
        private readonly List<string> m_PurchaseHints = new List<string>();
        private readonly List<string> m_PhotoModeHints = new List<string>();
        /// <summary>
        /// Maps each IAP hint ref to its offer names, with a null list meaning any offer; while it
        /// holds entries, OnIapPurchase is subscribed.
        /// </summary>
        private readonly Dictionary<string, List<string>> m_PurchaseIapHints = new Dictionary<string, List<string>>();
        private float m_previousFov = 60f;
        private float m_previousNearClip = 0.1f;
        private float m_previousFarClip = 600f;

        #region [ CLIENT_PROXY : ANIMATION ]

        /// <summary>
        /// Maps each anim callback ref to the delegate subscribed for it, so ActionAnimCallback can
        /// unsubscribe that exact delegate later.
        /// </summary>
        private readonly Dictionary<string, AnimationController.OnAnimationSetChanged> animationSetChangeEvent = new Dictionary<string, AnimationController.OnAnimationSetChanged>();
        #endregion

        [NetActionProcessor("client_play")]
        private IEnumerator Play(ExecutionContext context, LifeAction lAction)
        {
            AudioMultiTrackMusic multi = Services.AudioManager.GetMultitrackMusic(MULTITRACK_ID);
            // Each multitrack handler first checks that the music is loaded and only logs
            // otherwise.
            if (!multi)
            {
                LogService.Log("Multitrack", "Cannot call client_play, multitrack not loaded", Color.cyan);
                yield break;
            }

            bool hasTrack = lAction.m_Params.GetValidEntry("track", out int track);

            // Out-of-range tracks are clamped rather than rejected: 7 plays track 3 and -2 plays
            // track 0. A missing track starts at 0.
            multi.StartMultiMusic(0f, hasTrack ? Mathf.Clamp(track, 0, 3) : 0);
        }

        [NetActionProcessor("client_stop")]
        private IEnumerator Stop(ExecutionContext context, LifeAction lAction)
        {
            AudioMultiTrackMusic multi = Services.AudioManager.GetMultitrackMusic(MULTITRACK_ID);

            if (!multi)
            {
                LogService.Log("Multitrack", "Cannot call client_stop, multitrack not loaded", Color.cyan);
                yield break;
            }

            lAction.m_Params.GetValidEntry("instant", out bool instant);

            // A true instant flag stops the music at once; otherwise the non-instant stop is used.
            if (instant)
                multi.StopMultiMusicInstant();
            else
                multi.StopMultiMusic();
        }

        [NetActionProcessor("client_change_track")]
        private IEnumerator ChangeTrack(ExecutionContext context, LifeAction lAction)
        {
            AudioMultiTrackMusic multi = Services.AudioManager.GetMultitrackMusic(MULTITRACK_ID);

            if (!multi)
            {
                LogService.Log("Multitrack", "Cannot call client_change_track, multitrack not loaded", Color.cyan);
                yield break;
            }

            if (!lAction.m_Params.GetValidEntry("track", out int track))
            {
                LogService.Log("Multitrack", "You must pass the \"track\" parameter when calling \"change_track\"", Color.cyan);
                yield break;
            }

            // Unlike client_play, an out-of-range track here is refused and logged rather than
            // clamped, so 5 leaves the current track playing.
            if (track > 3 || track < 0)
            {
                LogService.Log("Multitrack", "the track number cannot be less than 0 or greater than 3", Color.cyan);
                yield break;
            }

            LogService.Log("Multitrack", "Changing track to: " + track, Color.cyan);
            
            // Fades to the chosen track alone, with 1f passed as the fade argument.
            multi.FadeToExclusiveTrack(track, 1f);
        }
        
        [NetActionProcessor("show_feedback")]
        private IEnumerator ShowFeedback(ExecutionContext context, LifeAction lAction)
        {
            // text
            if (!lAction.m_Params.GetValidEntry("text", out string text))
            {
                // text is the only required parameter; the fade and move durations default to
                // 0.25, 0.5 and 2.5.
                LogService.LogError($"ShowFeedback - You must pass the \"text\" parameter when calling \"show_feedback\"");
                yield break;
            }
            
            // path
            lAction.m_Params.GetValidEntry("path", out string path);
            
            // sprite_url
            lAction.m_Params.GetValidEntry("sprite_url", out string spriteUrl);
            
            // fade_in_duration
            lAction.m_Params.GetValidEntry("fade_in_duration", out float fadeInDuration, 0.25f);
            
            // fade_out_duration
            lAction.m_Params.GetValidEntry("fade_out_duration", out float fadeOutDuration, 0.5f);
            
            // move_duration
            lAction.m_Params.GetValidEntry("move_duration", out float moveDuration, 2.5f);

            // A local sprite path wins over sprite_url. A URL is used only when no path is given,
            // and with neither the text is shown without a sprite.
            if (!string.IsNullOrEmpty(path))
            {
                Sprite sprite = ResourceController.GetSpriteFromPath(path, out string _);
                UIManager.ShowFeedback(text, sprite, null, Vector2.zero, fadeInDuration, fadeOutDuration, moveDuration);
            }
            else if (spriteUrl != null)
            {
                // Runs when the download ends, so the feedback for a URL appears later than for a
                // path, and not at all if loading fails (only an error is logged).
                void OnImageDownloadedCallback(bool success, WebPImage image)
                {
                    if (success)
                    {
                        UIManager.ShowFeedback(text, image.Sprite, null, Vector2.zero, fadeInDuration, fadeOutDuration, moveDuration);
                    }
                    else
                    {
                        LogService.LogError($"ShowFeedback - One image failed to load...\nsprite state: {image.State.ToString()}");
                    }
                }
                
                WebPImage webpImg = new WebPImage(spriteUrl, false, 2);
                webpImg.LoadImage(OnImageDownloadedCallback);
            }
            else
            {
                UIManager.ShowFeedback(text, null, Vector2.zero, fadeInDuration, fadeOutDuration, moveDuration);
            }
        }
        
        #region [ CLIENT_PROXY : Career Rota ]
        /// <summary>
        /// Opens the career rota panel and hands it the texts, XP values, images and the finish
        /// callback that releases everything for this action.
        /// </summary>
        private void ShowCareerRotaPanel(int actionId, float duration, Norravik.Smartfox.ServerVariable[] serverVariables, string finishRef, string titleText, string usernameText, string statusText,
            string waitingUserListTitle, Norravik.Smartfox.ServerVariable waitingUserListVariable, Norravik.Smartfox.ServerVariable activeUserListVariable, string careerHeaderText, string careerTitleText, string careerLevelText, float currentLevelStartingXp,
            float currentXp, float nextLevelXpRequired, bool isMaxLevel, WebPImage badgeImg, WebPImage rotaIcon, List<Color> gradientColours, Color levelProgressionFillColour)
        {
            UIManager.ShowFullPanelAsync(PanelID.CareerRota, panel =>
            {
                if (panel is Panel_CareerWorkRota crmPanel)
                {
                    crmPanel.SetupPanel(new Panel_CareerWorkRota.CareerWorkRotaPanelSettings {
                        TitleText = titleText, 
                        UsernameText = usernameText, 
                        StatusText = statusText, 
                        WaitingListText = waitingUserListTitle,
                        FinishAction = () => {
                            // Cleanup runs only if the id is still in _currentActions, so a second
                            // FinishAction call does nothing and the server gets a single finish
                            // notification.
                            if (this._currentActions.Remove(actionId))
                            {
                                UIManager.NetActorController.Pop(actionId, this.ParentActor.ID);
                                Brivator.Localisation.DropLocalizationBucket(this.CreateLocaBucketName(actionId));
                                // The badge and icon textures were handed to the panel at setup,
                                // so they are disposed only here, once the panel has finished.
                                badgeImg.DisposeTexture(); 
                                rotaIcon.DisposeTexture();

                                // Null entries in the variable array are skipped; each remaining
                                // variable leaves _disposableItems before it is disposed.
                                foreach (var item in serverVariables)
                                {
                                    if (item == null) continue;
                                    this._disposableItems.Remove(item);
                                    item.Dispose();
                                }
                                // The finish ref is notified last, after the local resources are
                                // released.
                                Services.LifeClient.NotifyRemote(finishRef, null);
                            }
                        }, 
                        WaitingListVariable = waitingUserListVariable, 
                        ActiveListVariable = activeUserListVariable, 
                        CareerHeaderText = careerHeaderText,
                        CareerTitleText = careerTitleText,
                        CareerLevelText = careerLevelText,
                        CurrentLevelStartingXP = currentLevelStartingXp,
                        CurrentXP = currentXp, 
                        NextLevelXPRequired = nextLevelXpRequired, 
                        isMaxLevel = isMaxLevel,
                        BadgeImg = badgeImg.Texture,
                        RotaIcon = rotaIcon.Texture,
                        GradientColours = gradientColours,
                        LevelProgressionFillColour = levelProgressionFillColour
                    });
                }
            });
        }
        #endregion

        #region [ CLIENT_PROXY : Customer Queue ]
        /// <summary>
        /// Opens the customer queue panel; its finish callback does the same guarded cleanup as the
        /// career rota panel, minus the textures.
        /// </summary>
        private void ShowCustomerQueuePanel(int actionId, float duration, Norravik.Smartfox.ServerVariable[] serverVariables, string finishRef, string titleText, string usernameText, string statusText,
            string waitingUserListTitle, Norravik.Smartfox.ServerVariable waitingUserListVariable, Norravik.Smartfox.ServerVariable activeUserListVariable)
        {
            UIManager.ShowFullPanelAsync(PanelID.CustomerQueue, panel =>
            {
                if (panel is Panel_CustomerQueue queuePanel)
                {
                    queuePanel.SetupPanel(new Panel_CustomerQueue.CustomerQueuePanelSettings {TitleText = titleText, UsernameText = usernameText, StatusText = statusText, WaitingListText = waitingUserListTitle, FinishAction = () =>
                    {
                        if (this._currentActions.Remove(actionId))
                        {
                            UIManager.NetActorController.Pop(actionId, this.ParentActor.ID);
                            Brivator.Localisation.DropLocalizationBucket(this.CreateLocaBucketName(actionId));

                            foreach (var item in serverVariables)
                            {
                                if (item == null) continue;
                                this._disposableItems.Remove(item);
                                item.Dispose();
                            }
                            Services.LifeClient.NotifyRemote(finishRef, null);
                        }
                    }, WaitingListVariable = waitingUserListVariable, ActiveListVariable = activeUserListVariable});
                }
            });
        }
        #endregion

        #region [ CLIENT_PROXY : Salon Teleport ]
        /// <summary>
        /// Opens the salon teleport panel. Accept and decline only notify the server, and cleanup
        /// happens solely in ClearAction.
        /// </summary>
        private void ShowSalonTeleportPanel(int actionId, float duration, string acceptRef, string declineRef, string userID, string titleText, string playerCardUsername, string playerCardCareerTitle, string infoText,
            string declineText, string acceptText, Norravik.Smartfox.ServerVariable startTimeVariable, long timeNow)
        {
            UIManager.ShowFullPanelAsync(PanelID.SalonTeleport, panel =>
            {
                if (panel is Panel_SalonTeleport salonTeleportPanel)
                {
                    salonTeleportPanel.SetupPanel(new Panel_SalonTeleport.SalonTeleportPanelSettings {
                        UserID = userID,
                        TitleText = titleText, 
                        PlayerCardUsername = playerCardUsername, 
                        PlayerCardCareerTitle = playerCardCareerTitle, 
                        InfoText = infoText,
                        DeclineText = declineText,
                        AcceptText = acceptText,
                        AcceptAction = () => {
                            // Accept and decline may each fire without touching _currentActions;
                            // the panel stays registered until ClearAction runs.
                            Services.LifeClient.NotifyRemote(acceptRef, null);
                        }, 
                        DeclineAction = () => {
                            Services.LifeClient.NotifyRemote(declineRef, null);
                        }, 
                        ClearAction = () => {
                            // Guarded by removing the id, so only the first ClearAction call
                            // cleans up; the start-time variable may be null, hence the
                            // conditional dispose.
                            if (this._currentActions.Remove(actionId))
                            {
                                Brivator.Localisation.DropLocalizationBucket(this.CreateLocaBucketName(actionId));
                                this._disposableItems.Remove(startTimeVariable);
                                startTimeVariable?.Dispose();
                                // Here the actor controller entry is popped after the bucket and
                                // variable are released, the reverse of the order in the other two
                                // panels.
                                UIManager.NetActorController.Pop(actionId, this.ParentActor.ID);
                            }
                        },
                        ServerTimeNow = timeNow,
                        StartTimeVariable = startTimeVariable
                    });
                }
            });
        }
        #endregion
    }
}
