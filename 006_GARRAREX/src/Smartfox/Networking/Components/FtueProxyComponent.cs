/*
 * Turns first-time-user actions sent by the server into pushed UI states, and reports the player's
 * choices back through LifeClient.NotifyRemote. Most processors read action refs from the action's
 * params and build attach data whose callbacks notify the server and drop the action id from
 * _currentActions. They then push the state keyed by that id and the parent actor id, and record
 * the id. Avatar generation creates holders under a container that the avatar select screen later
 * reuses. Profile refresh and avakin-detail requests do not push a state; they load data or
 * serialise the live avatar and then notify the given ref. OnDestroy pops whatever states are
 * still open and releases the avatars.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.FTUE;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using States.FTUE;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Data = LifeModel.Events.Data;
using Main = GARRAREX.Main;

namespace Smartfox.Networking.Components
{
    [NetActorComponent("ftue_proxy", 1)]
    public class FtueProxyComponent : NetActorComponent
    {
        private const string ACTION_AVATAR_SELECT = "ftue_avatar_select";
        private const string ACTION_USERNAME_SELECT = "ftue_username_select";
        private const string ACTION_ITEMPICKER_SELECT = "ftue_item_picker_select";
        private const string ACTION_REFRESH_PROFILE = "ftue_refresh_profile";
        private const string ACTION_DIALOGUE = "ftue_dialogue";
        private const string ACTION_GET_AVAKIN_DETAILS = "ftue_get_avakin_details";
        private const string ACTION_GENERATE_AVATARS = "ftue_generate_avatars";

        private const string SPINNER_ID = "ftue_proxy";

        /// <summary>
        /// Ids of actions whose states are currently pushed. Each is added right after its push and
        /// removed by that state's callbacks; OnDestroy pops any ids still left.
        /// </summary>
        private readonly HashSet<int> _currentActions = new HashSet<int>();

        /// <summary>
        /// Parent object for the generated avatars, placed under the actor objects root.
        /// ActionGenerateAvatars creates it and DisposeAvatars destroys it.
        /// </summary>
        private GameObject _avatarContainer;

        /// <summary>
        /// Avatars built from server configs. A non-null list means generation already happened, so
        /// a later generate request only replies to the server.
        /// </summary>
        private List<AvatarHolder> _avatarHolders;

        /// <summary>
        /// Only clears the forced bootup deeplink. It reads nothing from lJsonData and finishes at
        /// once.
        /// </summary>
        protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
        {
            State_FrontEnd.ForceBootupDeeplink = string.Empty;
            yield break;
        }

        protected void OnDestroy()
        {
            // Pops every state still recorded, so a screen whose callbacks never fired is not left
            // on the controller after the component goes away.
            foreach (int actionId in _currentActions)
            {
                UIManager.NetActorController.Pop(actionId, ParentActor.ID);
            }

            _currentActions.Clear();
            UIManager.PopSpinner(SPINNER_ID);
            // Restores the live third-person camera after the spinner and all recorded states are
            // removed.
            CameraManager.SetLiveThirdPersonCamera(true);
            // The disposal is not awaited, so it continues after OnDestroy returns.
            DisposeAvatars().Forget();
        }

        private async UniTask DisposeAvatars()
        {
            if (_avatarHolders == null)
            {
                return;
            }

            // Disposal of the holders runs two frames after the call, not immediately.
            await UniTask.DelayFrame(2);

            foreach (AvatarHolder holder in _avatarHolders)
            {
                holder.Dispose();
            }

            // The list is cleared before the container is destroyed. If the container is already
            // gone, the Unity null check skips Destroy.
            _avatarHolders = null;

            if (_avatarContainer != null)
            {
                Destroy(_avatarContainer);
            }
        }

        #region Action Processors

        [NetActionProcessor(ACTION_DIALOGUE)]
        private IEnumerator ActionDialogue(ExecutionContext context, LifeAction action)
        {
            // Removes any spinner left by ActionGetAvakinDetails before the dialogue is shown.
            UIManager.PopSpinner(SPINNER_ID);
            action.m_Params.GetValidEntry("confirm_action_ref", out string confirmActionRef);
            int actionId = action.m_ID;

            // Both callbacks remove the action id, so answering or backing out of the dialogue
            // both count as closing it. confirm_action_ref is passed separately as the completion
            // ref.
            var attachData = new State_FTUEDialogue.AttachSelectData(action.m_Params)
            {
                OnActionRef = actionRef =>
                {
                    if (actionRef.IsNotNullOrEmpty())
                        Services.LifeClient.NotifyRemote(actionRef);
                    else
                        DebugAssert.Message("Back Action ref is empty");
                    _currentActions.Remove(actionId);
                },
                OnSelectAction = (actionRef, responseId) =>
                {
                    // Sends only when a response id is present, wrapping it as on_response; the
                    // actionRef argument itself is not checked.
                    if (responseId.IsNotNullOrEmpty())
                        Services.LifeClient.NotifyRemote(actionRef, new Dictionary<string, object>
                        {
                            {
                                "on_response", responseId
                            }
                        });
                    else
                        DebugAssert.Message("Select Action ref is empty");
                    _currentActions.Remove(actionId);
                }
            };

            UIManager.NetActorController.PushGameState<State_FTUEDialogue>(actionId, ParentActor.ID, attachData,
                                                                           onCompleteActionRef: confirmActionRef);
            // The id is recorded after the push, so OnDestroy can pop this state later.
            _currentActions.Add(actionId);

            yield break;
        }


        [NetActionProcessor(ACTION_AVATAR_SELECT)]
        private IEnumerator ActionAvatarSelect(ExecutionContext context, LifeAction action)
        {
            UIManager.PopSpinner(SPINNER_ID);

            action.m_Params.GetValidEntry("action_ref", out string actionRef);
            action.m_Params.GetValidEntry("back_action_ref", out string backActionRef);
            int actionId = action.m_ID;

            // Hands over the shared holders and the container's transform. This relies on
            // ActionGenerateAvatars having created them first, because _avatarContainer is
            // dereferenced here.
            var attachData = new State_FTUESelectAvatar.AttachSelectData(_avatarHolders, _avatarContainer.transform,
                                                                         action.m_Params)
            {
                OnAcceptAction = (uuid, avakinConfig) =>
                {
                    if (!string.IsNullOrEmpty(actionRef))
                    {
                        // The payload stays null unless both a uuid and a config come back, in
                        // which case the server gets a bare notify.
                        Dictionary<string, object> payload = null;
                        if (uuid != null && avakinConfig != null)
                        {
                            Dictionary<string, object> config =
                                avakinConfig.CreateJsonAvakin(true, false).ToDictionary();
                            payload = new Dictionary<string, object>
                            {
                                ["selected_id"] = uuid, ["config"] = config
                            };
                        }

                        Services.LifeClient.NotifyRemote(actionRef, payload);
                        _currentActions.Remove(actionId);
                        // Clearing the captured ref means a second accept only logs and does not
                        // notify again.
                        actionRef = null;
                    }
                    else
                    {
                        DebugAssert.Message("Action ref is empty");
                    }
                },
                OnBackAction = () =>
                {
                    // Without a back_action_ref, backing out sends the accept ref instead.
                    Services.LifeClient.NotifyRemote(!string.IsNullOrEmpty(backActionRef) ? backActionRef : actionRef);
                    _currentActions.Remove(actionId);
                }
            };

            UIManager.NetActorController.PushGameState<State_FTUESelectAvatar>(
                actionId, ParentActor.ID, attachData, onCompleteActionRef: actionRef);
            _currentActions.Add(actionId);
            yield break;
        }

        [NetActionProcessor(ACTION_USERNAME_SELECT)]
        private IEnumerator ActionUsernameSelect(ExecutionContext context, LifeAction action)
        {
            UIManager.PopSpinner(SPINNER_ID);
            // If the params carry an error, for example after the server rejects a name, a popup
            // is shown before the username screen is pushed again.
            HandleError(action.m_Params);

            action.m_Params.GetValidEntry("confirm_action_ref", out string confirmActionRef);
            action.m_Params.GetValidEntry("back_action_ref", out string backActionRef);
            int actionId = action.m_ID;

            State_FTUEUsername.AttachUsernameData attachData = new State_FTUEUsername.AttachUsernameData(action.m_Params)
            {
                OnConfirmAction = (payload) =>
                {
                    if (!string.IsNullOrEmpty(confirmActionRef))
                    {
                        Services.LifeClient.NotifyRemote(confirmActionRef, payload);
                        // Clearing the ref stops repeated confirms from resending. The action id
                        // is removed whether or not a ref was present.
                        confirmActionRef = null;
                    }
                    else
                    {
                        DebugAssert.Message("Confirm Action ref is empty");
                    }

                    _currentActions.Remove(actionId);
                },
                OnBackAction = () =>
                {
                    if (!string.IsNullOrEmpty(backActionRef))
                    {
                        Services.LifeClient.NotifyRemote(backActionRef);
                        // Cleared for the same reason: a repeated back press only logs.
                        backActionRef = null;
                    }
                    else
                    {
                        DebugAssert.Message("Back Action ref is empty");
                    }

                    _currentActions.Remove(actionId);
                }
            };

            // The username data is loaded before the state is pushed. The action id is therefore
            // recorded only after this wait finishes.
            yield return attachData.AcquireUsernameData();

            UIManager.NetActorController.PushGameState<State_FTUEUsername>(
                actionId, ParentActor.ID, attachData, onCompleteActionRef: confirmActionRef);
            _currentActions.Add(actionId);
        }


        [NetActionProcessor(ACTION_ITEMPICKER_SELECT)]
        private IEnumerator ActionItemPickerSelect(ExecutionContext context, LifeAction action)
        {
            UIManager.PopSpinner(SPINNER_ID);

            action.m_Params.GetValidEntry("accept_action_ref", out string acceptActionRef);
            action.m_Params.GetValidEntry("cancel_action_ref", out string cancelActionRef);
            int actionId = action.m_ID;

            var attachData = new State_FTUECustomise.AttachSelectData(action.m_Params)
            {
                OnAcceptAction = (config) =>
                {
                    if (!string.IsNullOrEmpty(acceptActionRef))
                    {
                        // A null config gives a notify with no payload; otherwise the avakin JSON
                        // is sent under the config key.
                        Dictionary<string, object> payload = null;
                        if (config != null)
                        {
                            var configData = config.CreateJsonAvakin(true, false).ToDictionary();
                            payload = new Dictionary<string, object>
                            {
                                ["config"] = configData
                            };
                        }

                        Services.LifeClient.NotifyRemote(acceptActionRef, payload);
                        // Clearing the ref makes a repeated accept log instead of notifying twice.
                        acceptActionRef = null;
                    }
                    else
                    {
                        DebugAssert.Message("Accept Action ref is empty");
                    }

                    _currentActions.Remove(actionId);
                },
                OnBackAction = () =>
                {
                    if (!string.IsNullOrEmpty(cancelActionRef))
                    {
                        Services.LifeClient.NotifyRemote(cancelActionRef);
                        cancelActionRef = null;
                    }
                    else
                    {
                        DebugAssert.Message("Back Action ref is empty");
                    }

                    _currentActions.Remove(actionId);
                }
            };

            // Here the cancel ref is used as the completion ref, unlike the other screens, which
            // pass their accept or confirm ref.
            UIManager.NetActorController.PushGameState<State_FTUECustomise>(
                actionId, ParentActor.ID, attachData, onCompleteActionRef: cancelActionRef);
            _currentActions.Add(actionId);

            yield break;
        }

        [NetActionProcessor(ACTION_REFRESH_PROFILE)]
        private IEnumerator ActionRefreshProfile(ExecutionContext context, LifeAction action)
        {
            // The completed login event is sent before the action ref is checked, so it is sent
            // even when the action is rejected.
            new LoginNewConfirm("completed").Send();
            UIManager.PopSpinner(SPINNER_ID);

            action.m_Params.GetValidEntry("action_ref", out string actionRef);
            // show_loading defaults to true when the param is absent; ignore_cache is passed on to
            // the profile request.
            action.m_Params.GetValidEntry("show_loading", out bool showLoading, true);
            action.m_Params.GetValidEntry("ignore_cache", out bool ignoreCache);

            if (string.IsNullOrEmpty(actionRef))
            {
                DebugAssert.Message("Action ref is empty");
                yield break;
            }

            Panel_LoadingScreen loadingScreen = null;

            // loadingScreen stays null when loading is hidden. Every later use is guarded by the
            // same showLoading flag.
            if (showLoading)
            {
                loadingScreen = Panel_LoadingScreen.GetOrPush(type: LoadProgress.LoadingType.new_user_refresh);
                loadingScreen.UpdatePercent(0);
            }

            // Load stuff required that would be checked on login from ingame loading
            var tasks = new List<UniTask>
            {
                LoadProfile(),
                Services.User.GetOwnedItemListAsync(),
                LifeClient.UpdateSfsLoginTokenAsync(),
                Services.User.LoadRootOutfitConfigsAsync()
            };

            // The four loads start together. This loop only watches them and does not await them.
            int taskCompleted = 0;
            int taskTotal = tasks.Count;

            while (taskCompleted < taskTotal)
            {
                // Counts every task that is no longer pending, including faulted or cancelled
                // ones. A failed load therefore still ends the loop.
                taskCompleted = tasks.Count(task => task.Status != UniTaskStatus.Pending);

                if (showLoading)
                {
                    // Progress counts only tasks that succeeded. For example, 3 of 4 succeeded
                    // gives 3 / 4 * 100 = 75; if the fourth then fails, the loop ends with the bar
                    // still at 75.
                    loadingScreen.UpdatePercent((float)tasks.Count(task => task.Status == UniTaskStatus.Succeeded) / taskTotal * 100);
                }

                // Polls once per frame until every task has finished.
                yield return null;
            }

            // Takes the first loaded config. It is applied to the user and the front-end avatar
            // only when IsValid holds.
            ConfigHolder currentConfig = Services.User.Configs.First();
            if (currentConfig.IsValid)
            {
                Services.User.UpdateCurrentConfig(currentConfig);

                FrontendController.FrontEndAvatar.Avakin.SetConfig(currentConfig.Config, false);
                FrontendController.FrontEndAvatar.Avakin.Regenerate().Forget();
            }

            // Takes a new portrait of the live avatar. The live avatar then stops overriding its
            // config.
            GARRAREX.Services.AutoPortraitTaker.TakeAutoPhoto(Services.LifeClient.LiveAvatar);
            Services.LifeClient.LiveAvatar.OverrideConfig = false;

            if (!string.IsNullOrEmpty(actionRef))
            {
                Services.LifeClient.NotifyRemote(actionRef);
            }
            else
            {
                DebugAssert.Message("Action ref is empty");
            }

            // Runs as one of the parallel tasks. The profile is wrapped under user_data before
            // being loaded, and the nickname change is raised only when the response contains a
            // profile entry.
            async UniTask LoadProfile()
            {
                IWebRequest request = WebServices.ProfileGet(ignoreCache: ignoreCache);

                await request.ToUniTask();

                if (request.ResponseData.GetValidEntry("profile", out Dictionary<string, object> profileDictionary))
                {
                    Dictionary<string, object> data = new Dictionary<string, object>
                    {
                        ["user_data"] = profileDictionary
                    };

                    Services.User.LoadProfile(data);

                    Main.NicknameChanged();
                }
            }
        }

        [NetActionProcessor(ACTION_GET_AVAKIN_DETAILS)]
        private IEnumerator ActionGetAvakinDetails(ExecutionContext context, LifeAction action)
        {
            // The confirm event is sent before the action ref is checked.
            new LoginNewConfirm("confirm").Send();
            action.m_Params.GetValidEntry("action_ref", out string actionRef);

            if (actionRef.IsNullOrWhiteSpace())
            {
                DebugAssert.Message("Action ref is empty");
                yield break;
            }


            // The spinner stays up until a later processor or OnDestroy pops it; this method never
            // pops it.
            UIManager.PushSpinner(SPINNER_ID);

            AvakinConfig config = Services.LifeClient.LiveAvatar.Avakin.m_AvakinConfig;
            // This query is lazy and is evaluated only by ToArray when the payload is built.
            // Details without an item id are skipped.
            IEnumerable<string> inventoryItemIds = config.GetDetails()
                                                         .Where(details => details.ItemId.IsNotNullOrEmpty())
                                                         .Select(details => details.ItemId);

            RootConfig rootConfig = new RootConfig(config)
                                    {
                                        Id = Services.User.CurrentConfig.RootId
                                    };
            // The root config reuses the current config's RootId so the server updates the
            // existing body config.
            Dictionary<string, object> rootDictionary = rootConfig.CreateJsonDictionary();


            // The envelope copies uuid, type and version to the top level, while data holds the
            // same dictionary object.
            var bodyConfig = new Dictionary<string, object>
            {
                ["uuid"] = rootDictionary["uuid"],
                ["type"] = rootDictionary["type"],
                ["version"] = rootDictionary["version"],
                ["data"] = rootDictionary
            };

            // Because data refers to the same dictionary, these removals leave the metadata only
            // at the envelope level and not duplicated inside data.
            rootDictionary.Remove("uuid");
            rootDictionary.Remove("type");
            rootDictionary.Remove("version");

            // Build Outfit Config
            OutfitConfig outfitConfig = new OutfitConfig(config)
                                        {
                                            RootId = rootConfig.Id,
                                            Id = Services.User.CurrentConfig.OutfitId
                                        };
            // The outfit is linked to the root config through RootId and keeps the current
            // OutfitId.
            Dictionary<string, object> outfitDictionary = outfitConfig.CreateJsonDictionary();


            var outfitConfigJson = new Dictionary<string, object>
            {
                ["uuid"] = outfitDictionary["uuid"],
                ["type"] = outfitDictionary["type"],
                ["version"] = outfitDictionary["version"],
                ["data"] = outfitDictionary
            };

            // Same pattern as the body config: the metadata is removed from the shared data
            // dictionary after being copied up.
            outfitDictionary.Remove("uuid");
            outfitDictionary.Remove("type");
            outfitDictionary.Remove("version");

            // The items array, user id and both config envelopes go back in one notify.
            Services.LifeClient.NotifyRemote(actionRef, new Dictionary<string, object>
            {
                {
                    "body_config", bodyConfig
                },
                {
                    "outfit_config", outfitConfigJson
                },
                {
                    "items", inventoryItemIds.ToArray()
                },
                {
                    "user_id", Services.User.UserID
                }
            });
        }

        [NetActionProcessor(ACTION_GENERATE_AVATARS)]
        private IEnumerator ActionGenerateAvatars(ExecutionContext context, LifeAction action)
        {
            action.m_Params.GetValidEntry("action_ref", out string actionRef);

            if (actionRef.IsNullOrWhiteSpace())
            {
                DebugAssert.Message("Action ref is empty");
                yield break;
            }

            // If avatar holder already generated avatars then just return, avoids double generation when returning from customise screen to avatar select
            if (_avatarHolders != null)
            {
                Services.LifeClient.NotifyRemote(actionRef);
                yield break;
            }

            // One holder is created per config entry, and each holder's avatar is parented under
            // the new container.
            if (action.m_Params.GetValidEntry("config", out Dictionary<string, object>[] configs))
            {
                _avatarContainer = new GameObject
                                   {
                                       name = "FtueAvatarContainer"
                                   };

                _avatarContainer.transform.SetParent(Services.Main.GetActorObjectsRoot());
                _avatarHolders = new List<AvatarHolder>(configs.Length);

                foreach (Dictionary<string, object> config in configs)
                {
                    _avatarHolders.Add(new AvatarHolder(config, _avatarContainer.transform));
                }

                // Polls once per frame until every holder reports ready. With an empty config
                // array, it moves on immediately.
                while (_avatarHolders.Any(holder => holder.IsReady == false))
                {
                    yield return null;
                }
            }
            else
            {
                // Even without configs, the server is still notified below. _avatarHolders then
                // stays null, so a later request will try to generate again.
                DebugAssert.Message("No config data found to generate avatars");
            }

            Services.LifeClient.NotifyRemote(actionRef);
        }

        #endregion

        /// <summary>
        /// Does nothing unless the params carry a non-empty error. Otherwise it logs the error and
        /// shows an extra-small, auto-dismissing OK popup in the white theme, using error_message
        /// as the text. Only the username screen calls it.
        /// </summary>
        private static void HandleError(Dictionary<string, object> paramData)
        {
            paramData.GetValidEntry("error", out string error);

            if (!string.IsNullOrEmpty(error))
            {
                paramData.GetValidEntry("error_message", out string errorMessage);
                DebugAssert.Message("FTUE Username Select Action received error:" + error + " - " + errorMessage);
                PopupData popupData = PopupDataFactory.GetMessage(
                    PopupDataFactory.eButtonType.OK,
                    message: errorMessage,
                    autoDismiss: true);
                popupData.VisualStyle = PopupData.Style.eTheme.White;
                popupData.TopData = null;
                popupData.AutoDismiss = true;
                popupData.SetSizeToExtraSmall();
                PopupController.Show(popupData);
            }
        }
    }
}
