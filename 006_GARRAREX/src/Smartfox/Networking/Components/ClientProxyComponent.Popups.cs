/*
 * Turns server-sent client actions into popups, panels, game states, notifications, HUD buttons
 * and camera moves for the parent actor. Each panel handler pushes a UI element keyed by the
 * action's ID and the parent actor's ID. It then records that ID in the shared _currentActions
 * set. The element's close or accept callbacks remove the ID, pop the element and usually notify
 * the server with a ref string from the action's params. Because removal from the set gates the
 * pop and the notify, only the first callback for a given ID has any effect. Notification, chat
 * and HUD handlers finish at once and record nothing. The camera handler waits out photo mode and
 * then runs a DOTween sequence.
 */
using UnityEngine;
using System.Collections;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using static GARRAREX.Services;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using System.Collections.Generic;
using GARRAREX.UI.Panels;
using DG.Tweening;
using System.Linq;
using Brivator;
using Main = GARRAREX.Main;

namespace Smartfox.Networking.Components
{
    /**
    * Handles receiving and executing client actions sent from the server.  These contain actions for showing UI elements and displaying messages.
    * <table class="doc-table">
    * <tr><th colspan="2">Component Information</th></tr>
    * <tr><td>Unique ID:</td><td><b>client_proxy</b></td></tr>
    * <tr><td>Send Position Updates:</td><td>No</td></tr>
    * </table>
    */
    public partial class ClientProxyComponent : NetActorComponent
    {
        IEnumerator UIPanelExchangeDialog(ExecutionContext context, LifeAction lAction)
        {
            // Filled in step by step from the action params and handed to the panel only when the
            // push callback runs.
            var exchangeSetupData = new Panel_ExchangeCurrency.CurrencyPanelSetup();

            // The title is the one required entry; without it the coroutine ends before anything
            // is pushed or recorded in _currentActions.
            if(!lAction.m_Params.GetValidEntry<string>("title_text", out exchangeSetupData.m_title))
            {
                yield break;
            }

            lAction.m_Params.GetValidEntry<string>("description_text", out exchangeSetupData.m_description);
            lAction.m_Params.GetValidEntry<string>("exchange_text", out exchangeSetupData.m_exchange);

            lAction.m_Params.GetValidEntry<string>("icon_from_url", out exchangeSetupData.m_fromIconUrl);
            lAction.m_Params.GetValidEntry<string>("icon_to_url", out exchangeSetupData.m_toIconUrl);
            lAction.m_Params.GetValidEntry<string>("ok_text", out exchangeSetupData.m_acceptText);

            // The trailing 0 is the value these amounts take when the entry is absent, so a
            // missing exchange or balance shows as zero.
            lAction.m_Params.GetValidEntry<int>("exchange_from", out exchangeSetupData.m_exchangeFromValue, 0);
            lAction.m_Params.GetValidEntry<int>("exchange_to", out exchangeSetupData.m_exchangeToValue, 0);

            lAction.m_Params.GetValidEntry<int>("value_from", out exchangeSetupData.m_valueFrom, 0);
            lAction.m_Params.GetValidEntry<int>("value_to", out exchangeSetupData.m_valueTo, 0);

            // These refs are captured by the accept and cancel closures below and sent to the
            // server when the matching button is used.
            lAction.m_Params.GetValidEntry<string>("accept_ref", out string acceptRef);
            lAction.m_Params.GetValidEntry<string>("cancel_ref", out string cancelRef);

            // The ID keys both the pushed panel and the _currentActions entry, so the closures use
            // it for the pop and for the one-shot guard.
            int actionId = lAction.m_ID;

            exchangeSetupData.m_acceptAction = () =>
            {
                // Remove returns true only while the ID is still recorded, so whichever of accept
                // or cancel fires first pops the panel and notifies; a later press does nothing.
                if (_currentActions.Remove(actionId))
                {
                    UIManager.NetActorController.Pop(actionId, ParentActor.ID);
                    Services.LifeClient.NotifyRemote(acceptRef);
                }
            };

            exchangeSetupData.m_cancelAction = () =>
            {
                if (_currentActions.Remove(actionId))
                {
                    UIManager.NetActorController.Pop(actionId, ParentActor.ID);
                    Services.LifeClient.NotifyRemote(cancelRef);
                }
            };

            // The setup data is applied inside the callback because that is where the created
            // panel instance is handed over; the type check skips setup if a different panel type
            // comes back.
            UIManager.NetActorController.PushPanel<Panel_ExchangeCurrency>(actionId, ParentActor.ID, (panel) => {
                if (panel is Panel_ExchangeCurrency panelExchangeCurrency)
                {
                    panelExchangeCurrency.SetupPanel(exchangeSetupData);
                }
            }, ePanelShowType: eShowType.SHOW, _letterboxStyle: eLetterboxStyle.NONE);
            // The ID is recorded after the push, and the button closures above rely on finding it
            // there.
            _currentActions.Add(actionId);
        }

        IEnumerator UIPanelRewardTab(ExecutionContext context, LifeAction lAction)
        {
            // Without a reward_type nothing is shown; any value other than "gems", or "items" with
            // no "items" array, also ends without a panel.
            if (lAction.m_Params.GetValidEntry<string>("reward_type", out string rewardType) == false)
                yield break;

            int actionId = lAction.m_ID;

            if (rewardType == "gems")
            {
                // The gems popup's only callback pops the panel and sends nothing to the server.
                PopupData popupData = PopupDataFactory.GetRewardReceivedGems(() =>
                {
                    if (_currentActions.Remove(actionId))
                    {
                        UIManager.NetActorController.Pop(actionId, ParentActor.ID);
                    }
                });
                
                // The panel is pushed with the HIDE show type, and PopupController then displays
                // the popup through PanelOverride.
                UIManager.NetActorController.PushPanel<Panel_Popup>(actionId, ParentActor.ID,
                    (panel) =>
                    {
                        if (panel is Panel_Popup panelPopup)
                        {
                            popupData.PanelOverride = panelPopup;
                            PopupController.Show(popupData);
                        }
                    },
                    ePanelShowType: eShowType.HIDE);
                _currentActions.Add(actionId);
            }
            else if (rewardType == "items" && lAction.m_Params.GetValidEntry<string[]>("items", out string[] itemsToFind))
            {
                // Capacity is preset to the number of IDs, for example 3 IDs give a list sized for
                // 3 items.
                List<ShopItem> items = new List<ShopItem>(itemsToFind.Length);
                
                foreach (var itemId in itemsToFind)
                {
                    // Items are fetched one after another, each yield waiting for its future, so
                    // the list keeps the order of the IDs; an empty array pushes the panel with no
                    // items.
                    var itemFuture = Services.Shop.GetItemAsync(itemId);
                    yield return itemFuture;
                    items.Add(itemFuture.Get());
                }
                
                UIManager.NetActorController.PushPanel<Panel_AwardItem>(actionId, ParentActor.ID, (panel) =>
                {
                    if (panel is Panel_AwardItem panelAwardItem)
                    {
                        panelAwardItem.Initialise(Localisation.GetText("RewardItemFound"), new List<BaseClaimData>(){new ShopClaimData(items)});

                        // This path closes when the award panel is destroyed rather than on a
                        // button, and it notifies the server of nothing.
                        panelAwardItem.OnPanelDestroyedCallback = () =>
                        {
                            if (_currentActions.Remove(actionId))
                            {
                                UIManager.NetActorController.Pop(actionId, ParentActor.ID);
                            }
                        };
                    }
                }, ePanelShowType: eShowType.SHOW);
                _currentActions.Add(actionId);
            }
        }

        IEnumerator UIPanelInfoPopup(ExecutionContext context, LifeAction lAction)
        {
            // A missing title skips everything, including the push and the record in
            // _currentActions; the other entries are optional.
            if (lAction.m_Params.GetValidEntry<string>("title_text", out string title))
            {
                lAction.m_Params.GetValidEntry<string>("body_text", out string description);
                lAction.m_Params.GetValidEntry<string>("image_url", out string imageUrl);
                lAction.m_Params.GetValidEntry<string>("accept_ref", out string acceptRef);

                int actionId = lAction.m_ID;

                UIManager.NetActorController.PushPanel<Panel_Popup>(actionId, ParentActor.ID, (panel) =>
                        {
                            if (panel is Panel_Popup panelPopup)
                            {
                                // The accept closure notifies the server before popping, the
                                // reverse of the order used by the other handlers.
                                PopupController.ShowClientProxyInfo(title, description, imageUrl, panelPopup, ()=>
                                {
                                    if (_currentActions.Remove(actionId))
                                    {
                                        Services.LifeClient.NotifyRemote(acceptRef);
                                        UIManager.NetActorController.Pop(actionId, ParentActor.ID);
                                    }
                                });
                            }
                        },
                        ePanelShowType: eShowType.HIDE);
                _currentActions.Add(actionId);
            }

            yield break;
        }

        IEnumerator UIPanelMiniTravel(ExecutionContext context, LifeAction lAction)
        {
            // All params are passed to the state data's own deserializer, which also supplies
            // ConfirmRef and CloseRef.
            var data = State_MiniTravel.StateData.Deserialize(lAction.m_Params);

            int actionId = lAction.m_ID;

            // The chosen entry's id is sent as "entryID" with ConfirmRef; selecting an entry and
            // closing share the one-shot guard, so only the first of them reaches the server.
            data.OnActionPressedEvent = (id) =>
            {
                if (_currentActions.Remove(actionId))
                {
                    UIManager.NetActorController.Pop(actionId, ParentActor.ID);
                    Services.LifeClient.NotifyRemote(data.ConfirmRef, new Dictionary<string, object>()
                    {
                        {"entryID", id },
                    });
                }
            };

            data.OnClosePressedEvent = () =>
            {
                if (_currentActions.Remove(actionId))
                {
                    UIManager.NetActorController.Pop(actionId, ParentActor.ID);

                    Services.LifeClient.NotifyRemote(data.CloseRef);
                }
            };

            // A game state is pushed rather than a panel, under the same action and actor keys
            // that the closures pop.
            UIManager.NetActorController.PushGameState<State_MiniTravel>(actionId, ParentActor.ID, data);
            _currentActions.Add(actionId);

            yield break;
        }

        IEnumerator UIPanelInformation(ExecutionContext context, LifeAction lAction)
        {
            // Without a title the coroutine ends before the setup data is built.
            if (lAction.m_Params.GetValidEntry<string>("title_text", out string title) == false)
                yield break;

            lAction.m_Params.GetValidEntry<string>("body_text", out string description);

            lAction.m_Params.GetValidEntry<string>("image_url", out string imageUrl);

            lAction.m_Params.GetValidEntry<string>("accept_text", out string acceptButtonText);
            lAction.m_Params.GetValidEntry<string>("accept_ref", out string acceptRef);

            // The panel reads its labels, thumbnail URL, button text and accept action only from
            // this setup object.
            var setupData = new Panel_Information.InformationPanelSetup();
            setupData.m_titleLabel = title;
            setupData.m_bodyLabel = description;
            setupData.m_thumbnailImageURL = imageUrl;
            setupData.m_acceptText = acceptButtonText;
            
            int actionId = lAction.m_ID;

            // Only the accept button is wired, so this panel is closed through accept alone.
            setupData.m_acceptAction = () =>
            {
                if (_currentActions.Remove(actionId))
                {
                    UIManager.NetActorController.Pop(actionId, ParentActor.ID);
                    Services.LifeClient.NotifyRemote(acceptRef);
                }
            };

            UIManager.NetActorController.PushPanel<Panel_Information>(actionId, ParentActor.ID, (panel) =>
            {
                if (panel is Panel_Information panelInformation)
                {
                    panelInformation.SetupPanel(setupData);
                }
            }, ePanelShowType: eShowType.SHOW, _letterboxStyle: eLetterboxStyle.NONE);
            _currentActions.Add(actionId);
        }
        
        IEnumerator UIPanelCustomAdvert(ExecutionContext context, LifeAction lAction)
        {
            int actionId = lAction.m_ID;
            // The params are deserialized into the advert data, which supplies the close, reward,
            // purchase and reload refs.
            var data = States.State_CustomAdvert.CustomAdvertData.Deserialize(lAction.m_Params);

            // Only the back event pops the state and clears the ID; the other three events notify
            // the server and leave the state open, so they can fire more than once.
            data.OnBackEvent += () =>
            {
                if (_currentActions.Remove(actionId))
                {
                    UIManager.NetActorController.Pop(actionId, ParentActor.ID);
                    Services.LifeClient.NotifyRemote(data.CloseRef);
                }
            };

            // Handlers are attached with +=, so they run alongside any already on the data.
            data.OnRewardEvent += () =>
            {
                Services.LifeClient.NotifyRemote(data.RewardRef);
            };

            data.OnPurchaseEvent += () =>
            {
                Services.LifeClient.NotifyRemote(data.PurchaseRef);
            };

            data.OnReloadEvent += () =>
            {
                Services.LifeClient.NotifyRemote(data.ReloadRef);
            };
            
            //check if we need to use the adsAgeGate before loading the ad
            Services.Configuration.GetValue<GARRAREX.ConfigurationClasses.AdsAgeGate>("AdsAgeGate", out var gate);
            // The gate is considered only when it is enabled in configuration and the user has not
            // yet passed the age check.
            if (gate.Enabled && Services.User.AdsAgeGateChecked == false)
            {
                // Either threshold is enough, for example total_sessions 3 with a session count of
                // 3 shows the gate even if the ads session count is lower.
                if (Services.UserStats.SessionCount >= gate.show_condition.total_sessions || 
                    Services.User.GetPastAdsSessionCount() >= gate.show_condition.ads_sessions)
                {
                    // When the gate is shown, the advert state is neither pushed nor recorded; the
                    // gate's callback invokes the reload handlers, which send ReloadRef to the
                    // server.
                    Services.GameStateManager.Push<State_AdsAgeGate>(new System.Action(()=> { data.OnReloadEvent.Invoke(); }));
                    yield break;
                }
            }
            
            // Reached when the gate is disabled, already checked, or below both thresholds.
            UIManager.NetActorController.PushGameState<States.State_CustomAdvert>(actionId, ParentActor.ID, data);
            _currentActions.Add(actionId);
        }

        [NetActionProcessor("client_toast_notification")]
        IEnumerator ActionToastNotification(ExecutionContext context, LifeAction lAction)
        {
            // A toast without a message logs an error and shows nothing.
            if (!lAction.m_Params.GetValidEntry<string>("message", out var message))
            {
                LogService.LogError("Toast notification requires 'message'");
                yield break;
            }

            // Both extras default to null; the deep link is applied only when it holds
            // non-whitespace text, and the sound only when non-empty.
            lAction.m_Params.GetValidEntry<string>("deep_link", out var deeplink, null);
            lAction.m_Params.GetValidEntry<string>("sfx_url", out string audioUrl, null);

            int actionId = lAction.m_ID;
            // The panel serves only as a host for the notification data, which is pushed to the UI
            // manager inside the callback.
            UIManager.NetActorController.PushPanel<Panel_Notification>(actionId, ParentActor.ID, (panel) => {
                if (panel is Panel_Notification panelNotification)
                {
                    // Tagged SceneOnly with the General type; the panel instance is passed into
                    // the data's constructor.
                    var data = new NotificationData(NotificationData.eNotificationType.General, panelNotification)
                    {
                        Message = message,
                        Tag = NotificationData.eTag.SceneOnly
                    };

                    if (!string.IsNullOrWhiteSpace(deeplink))
                        data.Deeplink = deeplink;
                    
                    UIManager.PushNotification(data);

                    if (!string.IsNullOrEmpty(audioUrl))
                    {
                        // The second argument is passed as false for every toast sound.
                        Services.SFXManager.HandleAudioUrl(audioUrl, false);
                    }

                    //Close straight away
                    UIManager.NetActorController.Pop(actionId, ParentActor.ID);
                    // The panel is popped and its ID removed in the same callback that shows the
                    // notification.
                    _currentActions.Remove(actionId);
                }
            }, 
            ePanelShowType: eShowType.HIDE, _letterboxStyle: eLetterboxStyle.NONE);
            _currentActions.Add(actionId);
        }

        [NetActionProcessor("client_chat_notification")]
        IEnumerator ActionChatNotification(ExecutionContext context, LifeAction lAction)
        {
            if (lAction.m_Params.GetValidEntry<string>("message", out var message))
            {
                // An absent "temporary" entry leaves the message temporary.
                lAction.m_Params.GetValidEntry<bool>("temporary", out bool isTemporary, true); //default to true
                // Black is the fallback when "color" is missing or cannot be parsed.
                Color colour = Color.black;

                if (lAction.m_Params.GetValidEntry<string>("color", out string htmlColour))
                {
                    // TryParseHtmlString accepts strings such as "#FF0000" for red; on failure the
                    // colour is reset to black.
                    if (!ColorUtility.TryParseHtmlString(htmlColour, out colour))
                    {
                        colour = Color.black;
                    }
                }

                // Sent as a System message with empty sender fields; no panel is pushed and
                // nothing is recorded.
                var chatData = new GARRAREX.Chat.ChatData(string.Empty, string.Empty, message, colour, GARRAREX.Chat.eChatType.System, "")
                {
                    IsTemporary = isTemporary
                };

                Services.LifeClient.ChatSystem.OnAddMessage(chatData);
            }

            yield break;
        }

        [NetActionProcessor("client_local_notification")]
        IEnumerator ActionLocalNotification(ExecutionContext context, LifeAction lAction)
        {
            //check params
            if(lAction.m_Params.GetValidEntry<string>("title", out var title) &&
                lAction.m_Params.GetValidEntry<string>("description", out var description) &&
                lAction.m_Params.GetValidEntry<int>("seconds_until", out var secondsUntil, 0) &&
                lAction.m_Params.GetValidEntry<string>("deep_link", out var deeplink) &&
                secondsUntil > 0)
            {
                //create then schedule local notification
                var data = LocalNotification.CreateNotification(title, description, secondsUntil, deeplink);
                // Scheduling happens only when title, description, deep link and a positive
                // seconds_until are all present; a seconds_until of 0 or -5 schedules nothing.
                LocalNotification.ScheduleNotification(data);
            }
            
            yield break;
        }

        [NetActionProcessor("client_enable_help")]
        IEnumerator ActionEnableHelp(ExecutionContext context, LifeAction lAction)
        {
            // Both a ref and a live drawer controller are needed; otherwise the button and the
            // flag stay unchanged.
            if (lAction.m_Params.GetValidEntry<string>("ref", out string lRef))
            {
                if (Services.UILiveHUD.DrawerController != null)
                {
                    // Pressing help sends the ref with "sidebar" set to "help", without position
                    // data.
                    Services.UILiveHUD.DrawerController.FrontData.EnableHelpButton(()=>
                    {
                        Services.LifeClient.NotifyRemoteNoPos(lRef, new Dictionary<string, object>
                        {
                            { "sidebar", "help" }
                        });
                    });
                    // The flag is set only after the button has been enabled, so it follows the
                    // drawer's state.
                    m_EnabledHelpButton = true;
                }
            }

            yield break;
        }

        [NetActionProcessor("client_disable_help")]
        IEnumerator ActionDisableHelp(ExecutionContext context, LifeAction __)
        {
            // With no drawer controller the flag is left as it was.
            if (Services.UILiveHUD.DrawerController != null)
            {
                Services.UILiveHUD.DrawerController.FrontData.DisableHelpButton();
                m_EnabledHelpButton = false;
            }

            yield break;
        }
        
        [NetActionProcessor("client_enable_stats")]
        IEnumerator ActionEnableStats(ExecutionContext context, LifeAction lAction)
        {
            // Same checks as the help button; the stats button sends "sidebar" set to "stats".
            if (lAction.m_Params.GetValidEntry<string>("ref", out string lRef))
            {
                if (Services.UILiveHUD.DrawerController != null)
                {
                    Services.UILiveHUD.DrawerController.FrontData.EnableStatButton(()=>
                    {
                        Services.LifeClient.NotifyRemoteNoPos(lRef, new Dictionary<string, object>
                        {
                            { "sidebar", "stats" }
                        });
                    });
                    // Set only when the drawer existed and the button was enabled.
                    m_EnabledStatsButton = true;
                }
            }

            yield break;
        }

        [NetActionProcessor("client_disable_stats")]
        IEnumerator ActionDisableStats(ExecutionContext context, LifeAction __)
        {
            if (Services.UILiveHUD.DrawerController != null)
            {
                // Disabling also requires the drawer controller, as the flag is only cleared here.
                Services.UILiveHUD.DrawerController.FrontData.DisableStatButton();
                m_EnabledStatsButton = false;
            }

            yield break;
        }

        [NetActionProcessor("client_set_cameraview")]
        IEnumerator ActionSetCameraView(ExecutionContext context, LifeAction action)
        {
            // The coroutine polls once per frame until the app leaves photo mode, so the camera is
            // not moved while a photo is being taken.
            while (Services.Main.AppState == Main.eAppState.PhotoMode)
            {
                yield return null;
            }
         
            //Check which mode should be used.
            if (action.m_Params.GetValidEntry("mode", out string mode, "world_pos") == false)
            {
                // Covers an entry that is present but invalid, so the mode still falls back to
                // "world_pos".
                mode = "world_pos";
            }

            // Calling the mode methods only creates their iterators; none of their code runs until
            // MoveNext, which comes after the state flags are cleared.
            IEnumerator modeEnumerator;
            switch (mode)
            {
                case "world_pos":
                    modeEnumerator = this.SetCameraView_WorldPosMode(context, action);
                    break;

                case "mimic_transform":
                    modeEnumerator = this.SetCameraView_MimicTransformMode(context, action);
                    break;

                default:
                    // An unsupported mode exits before the flags are cleared, so the current
                    // camera state is kept.
                    LogService.Log("Could not set camera view as the mode '{0}' is unsupported.", mode, null, null);
                    yield break;
            }

            //Set current views state to mark if we need to reset.
            this.ClearStateFlags();
         
            //yield the results of the mode now.
            while (modeEnumerator.MoveNext())
            {
                // Each value the mode yields, such as a tween's completion wait, is passed up to
                // the coroutine runner.
                yield return modeEnumerator.Current;
            }
        }

        /** World Position Mode - This mode allows specifying a {@link LifeLib.SmartfoxData.Components.NetActorComponentPositionData Position} where the camera will be moved to, and optionally the position that it will be looking at. */
        private IEnumerator SetCameraView_WorldPosMode(ExecutionContext context, LifeAction action)
        {
            //Get the values to use with the camera.
            var physicalCamera = CameraManager.GetFallbackLiveCameraPhysical();
            // The orbit, collision and auto-correct components all come from the fallback physical
            // camera.
            var cameraOrbit = physicalCamera.GetCameraOrbit();
            var cameraCollision = physicalCamera.GetCameraCollision();
            var cameraAutoCorrect = physicalCamera.GetCameraAutoCorrect();

            //Setup the new camera state.
            CameraManager.EnableFallbackCameraOrbit();

            // All three are switched off before tweening and are not switched back on in this
            // method.
            cameraOrbit.enabled = false;
            cameraCollision.enabled = false;
            cameraAutoCorrect.enabled = false;

            // Targeting the orbit transform ties the sequence to that object for DOTween's
            // target-based lookups.
            Sequence action_seq = DOTween.Sequence().SetTarget(cameraOrbit.transform);
            if (action.m_Params.GetValidEntry<float>("duration", out var duration) == false)
            {
                // With no valid duration each tween lasts one second.
                duration = 1.0f;
            }

            Ease ease = Ease.Linear;
            if (action.m_Params.GetValidEntry<string>("easing", out string easingMethod))
            {
                // Easing stays linear unless an easing name is given and mapped.
                ease = GetDOTweenEaseType(easingMethod);
            }

            //Apply the position to move the camera too.
            if (action.m_Params.GetValidEntry("position", out object cameraPosition))
            {
                // The pre-change position is saved only on the first modification, so a second
                // camera action keeps the earliest saved position.
                if (!m_ModifyingCameraView)
                {
                    m_OriginalCameraPosition = GetCameraPositionRelativeToPlayer();
                    m_ModifyingCameraView = true;
                }

                var endPosition = LifeClient.GetVector3(cameraPosition);
                // Movement is the first step appended to the sequence; the rotations below are
                // joined so they run during it.
                var moveTween = cameraOrbit.transform.DOMove(endPosition, duration).SetEase(ease);
                action_seq.Append(moveTween);

                if (action.m_Params.GetValidEntry("look_at_position", out object lookAtPosition))
                {
                    // The rotation faces from the end position, not the current one; for example
                    // an end of (0,5,-10) and a target of (0,0,0) give angles near (26.57, 0, 0),
                    // a downward tilt.
                    Vector3 lookAtPos = Quaternion.LookRotation(LifeClient.GetVector3(lookAtPosition) - endPosition).eulerAngles;
                    var lookAtTween = cameraOrbit.transform.DORotate(lookAtPos, duration).SetEase(ease);
                    action_seq.Join(lookAtTween);
                }

                // Looking at an actor uses its position at the time of this call; a missing actor
                // system or unknown ID adds no rotation.
                if (action.m_Params.GetValidEntry("look_at_actor", out string lookAtActorID))
                {
                    NetActorSystem netActorSystem = this.ParentActor.NetActorSystem;
                    if (netActorSystem != null)
                    {
                        var targetActor = netActorSystem.GetActor(lookAtActorID);
                        if (targetActor != null)
                        {
                            Vector3 lookAtPos = Quaternion.LookRotation(targetActor.transform.position - endPosition).eulerAngles;
                            var lookAtTween = cameraOrbit.transform.DORotate(lookAtPos, duration).SetEase(ease);
                            action_seq.Join(lookAtTween);
                        }
                    }
                }
            }

            // Without a "position" entry the sequence has no tweens, and the coroutine still waits
            // on it.
            yield return action_seq.WaitForCompletion();
        }
    }
}
