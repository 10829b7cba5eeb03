/*
 * Keeps a reference-counted table of named control locks: each lock name maps to the set of owners
 * holding it, and the first hold and last release of a name switch a game or UI system off or on.
 * SetLocks and UnsetLocks first split compound names such as "avakin_interaction:a:b" into
 * single-parameter names, then update the owner sets. The group names "fullscreen" and "hud" have
 * no effect of their own; they pass the same owner on to a fixed list of child locks.
 * SetControlLock is the one place that maps a name to its effect, and top-bar locks are applied
 * later, after an async wait. Destroy switches off the effect of every held name, whoever owns it.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using GARRAREX.InputHandler;
using static GARRAREX.Services;
using GARRAREX.Tech;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using GARRAREX;

namespace UI.Framework
{
    public class ControlLockManager
    {
        /// <summary>
        /// Calls SetControlLock(false) on every stored name, then drops all ownership, so later
        /// UnsetLock calls find nothing to release. Group names also reach SetControlLock here, but
        /// they fall into the default branch and do nothing.
        /// </summary>
        public void Destroy()
        {
            foreach (var lockItem in _lockOwnerMap.Keys)
            {
                SetControlLock(lockItem, false);
            }

            _lockOwnerMap.Clear();
        }

        /// <summary>
        /// True while at least one owner holds the name, because entries are removed as soon as
        /// their owner set becomes empty. Compound names are not split here, so pass the
        /// single-parameter form.
        /// </summary>
        public bool IsLocked(string lockItem) => _lockOwnerMap.ContainsKey(lockItem);
        
        /// <summary>
        /// Releases every lock this owner holds by passing a copy of the current names to
        /// UnsetLocks. Other owners' holds are untouched, so locks shared with them stay in effect.
        /// </summary>
        public void ClearLocks(string owner) => UnsetLocks(new List<string>(_lockOwnerMap.Keys), owner);

        /// <summary>
        /// Reports whether the owner holds any lock at all by scanning every owner set, so the cost
        /// grows with the number of held names.
        /// </summary>
        public bool CheckLocks(string owner)
        {
            foreach (var owners in _lockOwnerMap.Values)
            {
                if(owners.Contains(owner))  
                {
                    return true;
                }
            }
            
            return false;
        }

        public void SetLock(string lockName, string owner) => SetLocks(new[] { lockName }, owner);

        public void SetLocks(IEnumerable<string> lockList, string owner)
        {
            // Compound names are expanded first, so "topbar_button:a:b" is handled as
            // "topbar_button:a" and "topbar_button:b", and duplicate names in the list collapse to
            // one.
            lockList = CheckMultiLocks(lockList);
            foreach (var lockItem in lockList)
            {
                // If the name is already held, only the owner set grows and no effect is
                // reapplied, because the effect is already active or, for top-bar locks, still
                // pending.
                if (_lockOwnerMap.TryGetValue(lockItem, out var lockOwnerList))
                {
                    lockOwnerList.Add(owner);
                    // A group name re-enters SetLocks for its children, so each child's owner set
                    // also gains this owner. Releasing the group later removes the owner from
                    // those same children.
                    if (lockItem == Fullscreen)
                    {
                        SetLocks(FullscreenLocks, owner);
                    }
                    else if (lockItem == Hud)
                    {
                        SetLocks(HudLocks, owner);
                    }
                }
                else
                {
                    // NoLock stays in place for the group names: their entry only records
                    // ownership, while the children carry the effect.
                    var status = LockStatus.NoLock;

                    switch (lockItem)
                    {
                        case Fullscreen:
                            SetLocks(FullscreenLocks, owner);
                            break;
                        case Hud:
                            SetLocks(HudLocks, owner);
                            break;
                        // Top-bar locks are deferred, and their effect waits in TopBarCheck until
                        // no top-bar menu is open or the area is playing.
                        case HudTopButtons:
                            status = LockStatus.TopBarCheck;
                            break;
                        default:
                            // Any other name, compound forms such as "avakin_interaction:a"
                            // included, is applied at once unless it starts with the topbar_button
                            // prefix.
                            status = lockItem.StartsWith(TopBarButton) ? LockStatus.TopBarCheck : LockStatus.Lock;
                            break;
                    }
                    // For a group, the entry is added after the recursion, so the children are
                    // recorded and applied before the group name itself appears in the map. The
                    // entry is also added before TopBarCheck starts, so its final ownership test
                    // can find it.
                    _lockOwnerMap.Add(lockItem, new HashSet<string> { owner });
                    
                    switch (status)
                    {
                        case LockStatus.Lock:
                            SetControlLock(lockItem, true);
                            break;
                        case LockStatus.TopBarCheck:
                            // Forget() lets the wait run on its own, without this method awaiting
                            // it.
                            TopBarCheck(lockItem, owner).Forget();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Splits names of the avakin_interaction, sidebar_front and topbar_button families that
        /// carry colon-separated parameters into one name per parameter, each keyed by the first
        /// segment. Example: "sidebar_front:a:b" yields "sidebar_front:a" and "sidebar_front:b".
        /// Names starting with "sidebar_front_" also start with "sidebar_front", so they are
        /// excluded by name and pass through whole. A family name with no parameter gives a single
        /// segment and is left out of the result. Every other name is copied as it is, and the
        /// returned set removes duplicates.
        /// </summary>
        private IEnumerable<string> CheckMultiLocks(IEnumerable<string> lockList)
        {
            var returnLocks = new HashSet<string>();
            foreach (string lockItem in lockList)
            {
                if ((lockItem.StartsWith(AvakinInteraction) || lockItem.StartsWith(SidebarFront) || lockItem.StartsWith(TopBarButton)) && !lockItem.StartsWith("sidebar_front_"))
                {
                    string[] paramList = lockItem.Split(':', StringSplitOptions.RemoveEmptyEntries);
                    if (paramList.Length >= 2)
                    {
                        string lockKey = paramList[0];
                        for (int i = 1; i < paramList.Length; i++)
                        {
                            // Empty segments are dropped by the split option, so
                            // "topbar_button::a" still yields only "topbar_button:a".
                            string lockPiece = ZString.Concat(lockKey, ':', paramList[i]);
                            returnLocks.Add(lockPiece);
                        }
                    }
                }
                else
                {
                    returnLocks.Add(lockItem);
                }
            }
            return returnLocks;
        }

        /// <summary>
        /// The wait ends once no top-bar menu is open or the area is PLAYING, whichever comes first.
        /// The lock is applied only if this owner still holds it, so an unlock during the wait
        /// means it is never applied.
        /// </summary>
        private async UniTask TopBarCheck(string lockItem, string owner)
        {
            // The condition reads live state, so it is evaluated again until it turns false.
            await UniTask.WaitWhile(() => UIManager.TopBarManager.Current != TopBarManager.Type.None && Services.Main.AreaState != GARRAREX.Main.eAreaState.PLAYING);
            if (_lockOwnerMap.TryGetValue(lockItem, out var ownerList) && ownerList.Contains(owner))
            {
                SetControlLock(lockItem, true);
            }
        }

        public void UnsetLock(string lockName, string owner) => UnsetLocks(new[] { lockName }, owner);

        /// <summary>
        /// Reverses SetLocks for one owner. A name this owner does not hold is skipped, so repeated
        /// or foreign unlocks do nothing, and an effect is removed only when its last owner leaves.
        /// </summary>
        public void UnsetLocks(IEnumerable<string> lockList, string owner)
        {
            lockList = CheckMultiLocks(lockList);

            foreach (var lockItem in lockList)
            {
                if (_lockOwnerMap.TryGetValue(lockItem, out var lockOwnerList) && lockOwnerList.Contains(owner))
                {
                    lockOwnerList.Remove(owner);
                    // When the last owner is gone, the entry is dropped: a group name passes the
                    // release on to its children, and any other name has its effect switched off.
                    if (lockOwnerList.Count == 0)
                    {
                        _lockOwnerMap.Remove(lockItem);

                        switch (lockItem)
                        {
                            case Fullscreen:
                                UnsetLocks(FullscreenLocks, owner);
                                break;
                            case Hud:
                                UnsetLocks(HudLocks, owner);
                                break;
                            default:
                                // This also runs for a top-bar lock still waiting in TopBarCheck;
                                // TopBarCheck then finds no entry and never applies the lock.
                                SetControlLock(lockItem, false);
                                break;
                        }
                    }
                    else if (lockItem == Fullscreen)
                    {
                        UnsetLocks(FullscreenLocks, owner);
                    }
                    else if (lockItem == Hud)
                    {
                        UnsetLocks(HudLocks, owner);
                    }
                }
            }
        }

        /// <summary>
        /// Applies (true) or removes (false) the effect of one single-parameter lock name. It is
        /// called only on the first hold or last release of a name, and from Destroy. Most targets
        /// take an "allowed" or "enabled" flag, hence the frequent !lockState. A name with no
        /// matching case and no recognised command form is ignored, which is how group names pass
        /// through.
        /// </summary>
        private void SetControlLock(string lockItem, bool lockState)
        {
            switch (lockItem)
            {
                case Running:
                    Services.LifeClient.LiveAvatar.LockRunning = lockState;
                    break;
                case Sitting:
                    Services.LifeClient.LiveAvatar.LockSitting = lockState;
                    break;
                case Laying:
                    Services.LifeClient.LiveAvatar.LockLaying = lockState;
                    break;
                case Movement:
                    Services.LifeClient.LiveAvatar.LockMovement = lockState;
                    break;
                case Swimming:
                    Services.LifeClient.LiveAvatar.SetLockSwimming(lockState);
                    break;
                case AnimatedFurniture:
                    Services.LifeClient.LiveAvatar.LockAnimatedFurniture = lockState;
                    break;
                case ChatTalkAnimations:
                    Services.LifeClient.ChatSystem.ChatAnimationAllowed = !lockState;
                    break;
                case Animations:
                    // The animation and interaction lock ids use -1 to mean "not held". These
                    // checks take at most one id of each kind, and release only an id that is
                    // held.
                    if (lockState && _animLockId == -1)
                    {
                        _animLockId = Services.LifeClient.LiveAvatar.Animation.SetLockAnims();
                    }
                    else if (!lockState && _animLockId > -1)
                    {
                        Services.LifeClient.LiveAvatar.Animation.UnsetLockAnims(_animLockId);
                        _animLockId = -1;
                    }
                    if (lockState && _interactionLockId == -1)
                    {
                        _interactionLockId = Services.LifeClient.LiveAvatar.SetLockInteractions();
                    }
                    else if (!lockState && _interactionLockId > -1)
                    {
                        Services.LifeClient.LiveAvatar.UnsetLockInteractions(_interactionLockId);
                        _interactionLockId = -1;
                    }
                    // Both refresh calls run on lock and on unlock, so the HUD and the avatar read
                    // the new lock state.
                    Services.UILiveHUD.UpdateAnimationLock();
                    Services.LifeClient.LiveAvatar.UpdateInteractionLock();
                    break;
                case WorldInput:
                    // Passes eInputLock.NetActor as the input lock kind, which is separate from
                    // the eInputLock.Default that SceneLockManager uses.
                    Services.LifeClient.LiveAvatar.InputHandler.AllowInput(!lockState, eInputLock.NetActor);
                    break;
                case SidebarSnapshot:
                    // LockName names this manager as the requester to the drawer, as in the other
                    // HUD and interaction calls below.
                    Services.UILiveHUD.DrawerController.FrontData.SetButtonLocked("Snapshot", lockState, LockName);
                    break;
                case ContextMenu:
                    var contextMenu = UIManager.Get<Panel_ContextMenu>();
                    // Skipped when no context-menu panel is present; the avatar and interaction
                    // flags below are set either way.
                    if (contextMenu != null)
                    {
                        contextMenu.SetHidden(lockState);
                    }
                    Services.LifeClient.LiveAvatar.Action.ContextMenuControlLock = lockState;
                    Services.ContextInteractionManager.SetControlLock(lockState);
                    break;
                case CameraInput:
                    var cameraOrbit = CameraManager.GetFallbackLiveCameraPhysical().GetCameraOrbit();
                    if (cameraOrbit != null)
                    {
                        // On unlock the orbit is set to Active, not restored to the state it had
                        // before the lock.
                        cameraOrbit.Active = lockState ? CameraOrbit.eCameraState.Inactive : CameraOrbit.eCameraState.Active;
                    }
                    break;
                case Nux:
                    // The NUX manager keeps a block counter, so each increment must be matched by
                    // one decrement. The owner map ensures this by reaching here only on the first
                    // hold and the last release.
                    if (lockState)
                    {
                        GARRAREX.Services.NUXManager.IncrementBlock(NUXManager.eQueue.ALL);
                    }
                    else
                    {
                        GARRAREX.Services.NUXManager.DecrementBlock(NUXManager.eQueue.ALL);
                    }
                    break;
                case Toast:
                    if (lockState)
                    {
                        UIManager.NotificationManager.Lock(Toast);
                    }
                    else
                    {
                        UIManager.NotificationManager.Unlock(Toast);
                    }
                    break;
                case Challenges:
                    Brivator.ChallengeManager.LockChallengePopups = lockState;
                    break;
                case HudSideButtons:
                    Services.UILiveHUD.OverrideLiveDrawerVisibility(!lockState, LockName);
                    break;
                case HudTopButtons:
                    UIManager.TopBarManager.ToggleAllInteractability(!lockState);
                    break;
                case HudTopBar:
                    UIManager.TopBarManager.ToggleVisiblity("top_bar", !lockState);
                    break;
                case HudMinigame:
                    Services.UILiveHUD.ForceHideMiniGameHolder(lockState, this);
                    break;
                case ChatMinMaxMaxed:
                    if (Services.LifeClient.ChatSystem != null && Services.LifeClient.ChatSystem.UI != null)
                    {
                        Services.LifeClient.ChatSystem.UI.SetChatMinMaxEnabled(!lockState, Panel_Chat.eChatMode.Maximise);
                    }
                    break;
                case ChatMinMaxMinimised:
                    if (Services.LifeClient.ChatSystem != null && Services.LifeClient.ChatSystem.UI != null)
                    {
                        Services.LifeClient.ChatSystem.UI.SetChatMinMaxEnabled(!lockState, Panel_Chat.eChatMode.Minimise);
                    }
                    break;
                case ChatEnable:
                    if (Services.LifeClient.ChatSystem != null)
                    {
                        if (lockState)
                        {
                            Services.LifeClient.ChatSystem.DeactivateUI();
                        }
                        else
                        {
                            Services.LifeClient.ChatSystem.ActivateUI();
                        }
                    }
                    break;
                case Minigame:
                    // Unlocking sets the app state to PRELOADING rather than restoring the
                    // previous state.
                    Services.Main.AppState = lockState ? GARRAREX.Main.eAppState.MINIGAME : GARRAREX.Main.eAppState.PRELOADING;
                    break;
                case NameTag:
                    Services.UILiveHUD.ForceHideNameTags(lockState, this);
                    break;
                case NavTarget:
                    Services.LifeClient.LiveAvatar.NavTarget.SetVisible(!lockState);
                    break;
                case SceneNodes:
                    if (lockState)
                    {
                        GARRAREX.Services.NodeManager.HideNodes(false);
                        GARRAREX.Services.NodeManager.SetAllNodesActive(false);
                    }
                    else
                    {
                        // On unlock, node visibility follows the seating-node setting again
                        // instead of being forced on.
                        GARRAREX.Services.NodeManager.HideNodes(!LifeSettings.ShowSeatingNodes);
                        GARRAREX.Services.NodeManager.SetAllNodesActive(true);
                    }
                    break;
                case AvatarSelect:
                    foreach (var obj in GARRAREX.Services.LifeClient.GetAllActionControllers())
                    {
                        // The local user's own controller is skipped, so only other avatars
                        // change.
                        if (obj.SouqaId != User.SouqaID)
                        {
                            obj.AvakinController?.DisableColliderRadius(lockState);
                        }
                    }
                    break;
                default:
                    // The remaining names are "command:param" pairs produced by CheckMultiLocks,
                    // or "sidebar_front_<button>" names. Example: "topbar_button:a" splits into
                    // the command "topbar_button" and the param "a".
                    var commandParts = lockItem.Split(':', StringSplitOptions.RemoveEmptyEntries);
                    if (commandParts.Length == 2)
                    {
                        string command = commandParts[0];
                        string param = commandParts[1];
                        switch (command)
                        {
                            case AvakinInteraction:
                                
                                // The parse ignores case, and an unknown state is logged and not
                                // applied.
                                if (Enum.TryParse(param, true, out AvakinInteractionEvent.State result))
                                {
                                    Services.InteractionManager.SetInteractionLocked(result, lockState, LockName);
                                }
                                else
                                {
                                    LogService.LogWarning("Invalid param for avakin_interaction: " + param);
                                }
                                break;
                            case SidebarFront:
                                Services.UILiveHUD.DrawerController.FrontData.SetButtonLocked(param, lockState, LockName);
                                break;
                            case TopBarButton:
                                // An unknown button type is ignored without a log.
                                if (Enum.TryParse(param, true, out TopBarManager.Type buttonType))
                                {
                                    UIManager.TopBarManager.ToggleButtonInteractability(buttonType, !lockState);
                                }
                                break;
                            default:
                                LogService.LogWarning(ZString.Concat("Command '", command, "' not recognized."));
                                break;
                        }
                    }
                    else
                    {
                        if (lockItem.StartsWith("sidebar_front_"))
                        {
                            // Strips the 14-character "sidebar_front_" prefix, so
                            // "sidebar_front_a" locks the button "a".
                            Services.UILiveHUD.DrawerController.FrontData.SetButtonLocked(lockItem.Remove(0, 14), lockState, LockName);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps each lock name to the owners holding it. An entry exists only while its set is
        /// non-empty, and IsLocked and the first-owner and last-owner checks rely on that.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> _lockOwnerMap = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// Holds -1 while no animation lock id is held; the same rule applies to the interaction id
        /// below.
        /// </summary>
        private int _animLockId = -1;
        private int _interactionLockId = -1;

        /// <summary>
        /// Decides what SetLocks does after recording a new name: nothing for group names, apply at
        /// once, or wait until the top bar is clear.
        /// </summary>
        private enum LockStatus
        {
            NoLock,
            Lock,
            TopBarCheck
        }
        
        public const string WorldInput = "world_input";
        private const string CameraInput = "camera_input";
        public const string Movement = "movement";
        public const string Running = "running";
        private const string Sitting = "sitting";
        private const string Laying = "laying";
        private const string Swimming = "swimming";
        private const string AnimatedFurniture = "animated_furniture";
        private const string ChatTalkAnimations = "chat_talk_animation";
        private const string Animations = "animations";
        public const string ContextMenu = "context_menu";
        public const string HudSideButtons = "hud_side_buttons";
        private const string HudTopButtons = "hud_top_buttons";
        private const string HudTopBar = "hud_top_bar";
        private const string HudMinigame = "hud_minigame";
        public const string ChatEnable = "chat_enable";
        private const string NameTag = "name_tag";
        private const string Toast = "toast";
        private const string Nux = "nux";
        private const string NavTarget = "nav_target";
        private const string Challenges = "challenges";
        private const string ChatMinMaxMaxed = "chat_min_max_maxed";
        private const string ChatMinMaxMinimised = "chat_min_max_minimised";
        private const string Minigame = "mini_game";
        private const string SidebarSnapshot = "sidebar_snapshot";
        private const string SceneNodes = "scene_nodes";
        private const string AvatarSelect = "avatar_select";
        private const string AvakinInteraction = "avakin_interaction";
        private const string SidebarFront = "sidebar_front";
        private const string TopBarButton = "topbar_button";
        
        private const string Fullscreen = "fullscreen";
        private const string Hud = "hud";
        
        /// <summary>
        /// The children of "fullscreen" are the same as those of "hud", plus the context menu.
        /// </summary>
        private static readonly List<string> FullscreenLocks = new List<string>
        {
            ContextMenu, 
            HudSideButtons, 
            HudTopBar, 
            ChatEnable, 
            NameTag, 
            Toast,
            Nux
        };
        
        private static readonly List<string> HudLocks = new List<string>
        {
            HudSideButtons, 
            HudTopBar, 
            ChatEnable, 
            NameTag, 
            Toast,
            Nux
        };
        
        /// <summary>
        /// The requester identifier this manager passes to the HUD, drawer and interaction calls
        /// that take one.
        /// </summary>
        private const string LockName = "control_lock_manager";
    }
}
