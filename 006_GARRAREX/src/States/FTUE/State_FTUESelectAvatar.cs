/*
 * Runs a first-time-user avatar chooser: a state that lines up several prepared avatars in front
 * of a tripod camera, lets the player tap one, and applies the chosen look to the live avatar. The
 * nested AttachSelectData is built from a parameters dictionary and handed in through AttachData
 * before the state enters. It positions the parent container, builds one AvatarSelectData per
 * holder and carries the accept and back callbacks. OnEnter starts Initialise, which waits for the
 * loading screen, camera and avatars before selecting a default and pushing the panel. Confirming
 * or going back pops this state, and OnExit then tears down the panel and the lineup.
 */
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using DG.Tweening;
using Brivator;
using GARRAREX;
using GARRAREX.FTUE;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using UI.Overhaul.Panel.FTUE;
using UnityEngine;
using UnityEngine.EventSystems;

namespace States.FTUE
{
    public class State_FTUESelectAvatar : State
    {
        private Panel_FTUESelectAvatar Panel { get; set; }

        private CameraSystem2.ICameraBase CameraBase { get; set; }

        private const string IdKey = "State_FTUESelectAvatar";

        /// <summary>
        /// The avatar currently stepped forward and highlighted; replaced in SelectAvakin and
        /// cleared on back.
        /// </summary>
        private AvatarSelectData SelectedAvakin { get; set; }
        /// <summary>
        /// Setup supplied through AttachData; OnEnter pops the state immediately if it is still
        /// null.
        /// </summary>
        private AttachSelectData StateData { get; set; }

        /// <summary>
        /// Clone of the live avatar's config taken in OnEnter, before any selection is applied.
        /// </summary>
        private AvakinConfig RevertConfig { get; set; }

        public State_FTUESelectAvatar()
        {
            Id = IdKey;
        }

        /// <summary>
        /// An argument that is null or of another type leaves the previous StateData in place,
        /// since the as-cast yields null.
        /// </summary>
        public override void AttachData(object attachData)
        {
            var data = attachData as AttachSelectData;
            if (data != null) StateData = data;
        }
        protected override void OnEnter()
        {
            // Without setup data there is nothing to show, so the state removes itself instead of
            // running Initialise.
            if (StateData == null)
            {
                DebugAssert.Message("StateData is null");
                Services.GameStateManager.PopExact<State_FTUESelectAvatar>();
                return;
            }

            Services.InteractionHighlightSystem.Clear();

            RevertConfig = Services.LifeClient.LiveAvatar.Avakin.m_AvakinConfig.Clone();
            // Fire-and-forget: OnEnter returns at once while Initialise continues across frames.
            Initialise().Forget();
        }

        protected override void OnExit()
        {
            // Panel is null when the state exits before Initialise reaches InitPanel, so there is
            // no delegate to deregister.
            if (Panel != null)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
            }

            Services.UIManager.Pop<Panel_FTUESelectAvatar>(true);
            // Restores the live avatar hidden during Initialise; HideAvatars then returns any
            // borrowed live avatar to the actor root and moves the other lineup avatars to layer
            // 31.
            DisplayLiveAvatar(true);

            StateData?.HideAvatars();
        }

        private async UniTask Initialise()
        {
            // Hidden first so the live avatar does not appear alongside the lineup, unless it is
            // reused as one of the choices (see DisplayLiveAvatar).
            DisplayLiveAvatar(false);

            await UniTask.WaitUntil(() => !Services.UIManager.IsActive<Panel_LoadingScreen>());

            // The tripod camera must be pushed before InitCamera, which caches whatever exclusive
            // camera is active at that moment for the tap raycasts.
            await StateData.CameraSetup.PushTripodCamera();

            InitCamera();

            SetupSelectionHighlight();
            // Avatars are shown and one selected only after all report ready, since selection
            // animates their transforms and controllers.
            await WaitForSelectableAvatars();


            StateData.ShowAvatars();

            // With no previous choice, the first avatar in the list is selected; otherwise it is
            // the one whose Id matches SelectedId. Audio is off because this is not a player
            // action.
            SelectAvakin(string.IsNullOrEmpty(StateData.SelectedId) ? StateData.AvatarList?.FirstOrDefault() : StateData.GetAvakin(StateData.SelectedId), false);

            // The panel comes last, so confirm and tap callbacks only arrive after the initial
            // selection attempt.
            InitPanel();
        }


        private void InitPanel()
        {
            Panel = Services.UIManager.Push<Panel_FTUESelectAvatar>(null);
            Panel.OnBackPressedAction = OnBackPressed;
            Panel.OnConfirmPressedAction = OnConfirmPressed;
            Panel.OnClickedEvent = OnClickedEvent;

            Panel.SetLocalisation(StateData.Localisation);

            // Back is wired both to the panel button and to the platform back handler; OnExit
            // deregisters the latter.
            if (StateData.EnableBackButton)
            {
                Panel.SetBackButtonActive(true);
                Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnBackPressed, true);
            }
            else
            {
                Panel.SetBackButtonActive(false);
            }
        }

        private void OnBackPressed()
        {
            // Cleared before popping; only the back callback runs on this path, not the accept
            // callback.
            SelectedAvakin = null;
            StateData.OnBackAction.AttemptInvoke();
            Services.GameStateManager.PopExact<State_FTUESelectAvatar>();
        }

        private void OnConfirmPressed()
        {
            if (SelectedAvakin == null)
            {
                DebugAssert.Message("SelectedAvakin is null");
                return;
            }

            // Disabled to block a second confirmation while the update runs or the popup is open;
            // only the popup's No answer turns it back on.
            Panel.SetConfirmInteractable(false);

            // There is no earlier choice to compare against, so the selection is applied straight
            // away.
            if (string.IsNullOrEmpty(StateData.SelectedId))
            {
                OnUpdateActionAsync().Forget();
                return;
            }

            // Re-confirming the avatar already chosen skips ChangeAvakinConfig and the metric, and
            // only moves the live avatar to the lineup spot before reporting.
            if (StateData.SelectedId == SelectedAvakin.Id)
            {
                SetAvatarPositionAndRotation(SelectedAvakin.UIAvatar.Controller);
                StateData.OnAcceptAction.AttemptInvoke(StateData.SelectedId, SelectedAvakin?.UIAvatar.Config);
                Services.GameStateManager.PopExact<State_FTUESelectAvatar>();
                return;
            }

            // When the caller supplied a saved config that differs from the stored config of the
            // previous avatar, the player must confirm before switching. Example: selected_id is
            // avatar A, selected_config is A with edits, the player picks B; the popup appears,
            // Yes runs OnUpdateAction, and No re-enables confirm.
            if (StateData.CheckConfigChange)
            {
                var selectedAvakin = StateData.GetAvakin(StateData.SelectedId);
                var selectedConfig = selectedAvakin?.AvakinData.Holder.Config;
                if (StateData.SelectedConfig != null && !StateData.SelectedConfig.Equals(selectedConfig))
                {
                    // Falls back to MISSING_TEXT when the localisation lacks the key.
                    StateData.Localisation.GetValidEntry("change_avatar_text", out string changeConfigMessage, "MISSING_TEXT");

                    PopupData popupData = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes,
                        string.Empty, changeConfigMessage, OnUpdateAction, () => {Panel.SetConfirmInteractable(true);});
                    popupData.VisualStyle = PopupData.Style.eTheme.White;
                    popupData.TopData = null;
                    popupData.AutoDismiss = true;

                    popupData.SetSizeToExtraSmall();
                    
                    PopupController.Show(popupData);
                    return;
                }
            }

            OnUpdateActionAsync().Forget();
        }

        /// <summary>
        /// Moves the live avatar onto the chosen lineup avatar's world pose, so it continues from
        /// where the player saw it.
        /// </summary>
        private void SetAvatarPositionAndRotation(AvakinController avakinController)
        {
            var position = avakinController.transform.position;
            var rotation = avakinController.transform.rotation;
            Services.LifeClient.LiveAvatar.transform.SetPositionAndRotation(position, rotation);
        }

        private void OnUpdateAction()
        {
            OnUpdateActionAsync().Forget();
        }
        private async UniTask OnUpdateActionAsync()
        {
            // Written before the await, so the stored choice already points at the new avatar
            // while the config change runs.
            StateData.SelectedId = SelectedAvakin.Id;
            // Applies the chosen config to the live avatar; placement, callback, metric and pop
            // follow only after this completes.
            await EditableAvakin.ChangeAvakinConfig(Services.LifeClient.LiveAvatar.Avakin, SelectedAvakin.UIAvatar.Config);
            SetAvatarPositionAndRotation(SelectedAvakin.UIAvatar.Controller);
            StateData.OnAcceptAction.AttemptInvoke(StateData.SelectedId, SelectedAvakin?.UIAvatar.Config);

            TriggerMetric("continue");

            Services.GameStateManager.PopExact<State_FTUESelectAvatar>();
        }

        #region Selection

        private void InitCamera()
        {
            if (CameraBase == null)
            {
                // Fetched once and cached; if none is active, OnClickedEvent asserts and ignores
                // taps.
                CameraBase = Services.CameraManager.GetActiveExclusiveCamera();
                if (CameraBase == null)
                {
                    DebugAssert.Message("BaseCamera is null");
                }
            }
        }

        private void OnClickedEvent(BaseEventData eventData)
        {
            if (CameraBase == null)
            {
                DebugAssert.Message("CameraBase is null");
                return;
            }

            // Casts up to 10 units from the tap and only against layer 8, the layer Show puts
            // lineup avatars on. The AvakinController must sit on the hit transform itself.
            if (Physics.Raycast(CameraBase.PhysicalCamera.GetUnityCamera().ScreenPointToRay((Vector3)GetTouchPosition()), out RaycastHit hit, 10f,  1 << 8))
            {
                AvakinController avakinController = hit.transform.GetComponent<AvakinController>();
                if (avakinController == null) return;
                // GetAvakin returns null for a controller outside the list, which SelectAvakin
                // logs and ignores.
                SelectAvakin(StateData.GetAvakin(avakinController), true);
            }
        }

        private static Vector2 GetTouchPosition()
        {
            // The cast back to Vector3 at the raycast gives a z of 0, which ScreenPointToRay
            // accepts.
            return Input.mousePosition;
        }

        private static void SetupSelectionHighlight()
        {
            // Outline thickness used by every later Apply call made in SetHighlight.
            Services.InteractionHighlightSystem.SetThickness(0.008f);
        }

        private void SetHighlight()
        {
            if (SelectedAvakin != null)
            {
                Services.InteractionHighlightSystem.Apply(SelectedAvakin.UIAvatar.GObject, true, false);
            }
        }

        private void SelectAvakin(AvatarSelectData selectedAvakin, bool playAudio)
        {
            if (selectedAvakin == null)
            {
                LogService.LogError("No avakin selected.");
                return;
            }

            // Reference comparison: tapping the current avatar again does nothing, so there is no
            // second walk-forward and no second view metric.
            if (SelectedAvakin == selectedAvakin)
            {
                LogService.Log("Already selected.");
                return;
            }

            // The previous avatar walks back to its spawn pose and loses its outline before the
            // new one steps forward.
            if (SelectedAvakin != null)
            {
                SelectedAvakin.AnimateBack();
                Services.InteractionHighlightSystem.Clear();
            }

                
            SelectedAvakin = selectedAvakin;

            if (playAudio) Services.SFXManager.PlaySound(SFXManager.eButtonType.Select);

            SelectedAvakin.AnimateForwards();
            SetHighlight();

            // Logs a view metric for each distinct selection, including the automatic one in
            // Initialise.
            TriggerMetric("view");
        }

        private async UniTask WaitForSelectableAvatars()
        {
            // A null list counts as ready, so the wait ends immediately rather than never.
            await UniTask.WaitUntil(() => StateData.AvatarList?.All(avakin => avakin.IsReady) ?? true);
        }

        private void DisplayLiveAvatar(bool visible)
        {
            // Set on every call, whether hiding or showing.
            Services.LifeClient.LiveAvatar.OverrideConfig = true;

            // When a previous choice exists, the live avatar stays visible, because ShowAvatars
            // borrows it in place of the matching holder's avatar.
            if (!visible && StringExtension.IsNotNullOrEmpty(StateData.SelectedId)) return;

            Services.LifeClient.LiveAvatar.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Turns the parameters dictionary into selection setup: preselected id and config,
        /// localisation, callbacks, container pose, lineup avatars and camera setup.
        /// </summary>
        public class AttachSelectData
        {
            #region Data
            public string SelectedId { get; set; }
            public AvakinConfig SelectedConfig { get; }
            public Dictionary<string, object> Localisation { get; }

            public Action<string, AvakinConfig> OnAcceptAction { get; set; }
            public Action OnBackAction { get; set; }
            public bool EnableBackButton { get; }
            /// <summary>
            /// Defaults to true; only an explicit check_confirm_change entry can turn the change
            /// popup off.
            /// </summary>
            public bool CheckConfigChange { get; } = true;
            #endregion

            public List<AvatarSelectData> AvatarList { get; private set; }
            private AnimationReactions Reactions { get; }
            private float OffsetValue { get; }
            private Transform Parent { get; }

            public CameraSetup CameraSetup { get; }

            public AttachSelectData(List<AvatarHolder> avatarHolders, Transform parent, Dictionary<string, object> parameters)
            {
                // Offset and parent are set before the early return, so they hold values even for
                // empty input.
                OffsetValue = CalculateOffsetMultiplier();
                Parent = parent;

                // Empty parameters or an empty holder list leave every later property at its
                // default, including a null AvatarList and CameraSetup.
                if ((parameters != null && parameters.Count == 0) || (avatarHolders != null && avatarHolders.Count == 0)) return;

                if (parameters.GetValidEntry("selected_id", out string id))
                {
                    SelectedId = id;

                    if (parameters.GetValidEntry("selected_config", out string configJson) && configJson.IsNotNullOrEmpty())
                    {
                        // selected_config carries a JWT, and only its decoded payload is turned
                        // into the config.
                        var decodedConfig = JWTHandler.DecodePayload(configJson);
                        SelectedConfig = new AvakinConfig(new AvakinConfigJson(decodedConfig));
                    }
                }

                EnableBackButton = false;
                if(parameters.GetValidEntry("check_confirm_change", out bool checkChange))
                {
                    CheckConfigChange = checkChange;
                }

                // A missing localisation entry yields an empty dictionary, so later GetValidEntry
                // lookups use their fallbacks.
                parameters.GetValidEntry("localisation", out Dictionary<string, object> localisation, null);
                Localisation = localisation ?? new Dictionary<string, object>();

                // Reactions, container pose and avatars all come from the config entry; without it
                // AvatarList stays null.
                if(parameters.GetValidEntry("config", out Dictionary<string, object> config))
                {
                    Reactions = new AnimationReactions(config);
                    ProcessContainer(config);
                    ProcessAvatars(avatarHolders, config);
                }

                CameraSetup = new(parameters);

                if (AvatarList == null || AvatarList.Count == 0)
                {
                    DebugAssert.Message("No valid AvatarConfigs found in parameters");
                }
            }

            /// <summary>
            /// Places the lineup parent. Position needs exactly three numbers, otherwise it is
            /// zero; rotation is a single yaw angle around Y. Example: position [0, 0, 2] and
            /// rotation 180 give local position (0, 0, 2) and local angles (0, 180, 0).
            /// </summary>
            private void ProcessContainer(Dictionary<string, object> config)
            {
                if (!config.GetValidEntry("container", out Dictionary<string, object> container))
                {
                    DebugAssert.Message("No valid container found in parameters");
                    return;
                }

                var position = Vector3.zero;
                var rotation = Vector3.zero;

                if(container.GetValidFloatArray("position", out var positionArray))
                {
                    if(positionArray != null && positionArray.Length == 3)
                    {
                        position = new Vector3(Convert.ToSingle(positionArray[0]), Convert.ToSingle(positionArray[1]),
                            Convert.ToSingle(positionArray[2]));
                    }
                }

                if(container.GetValidEntry("rotation", out float yRotation, 0f))
                {
                    rotation = new Vector3(0, yRotation, 0);
                }

                // Applied even when entries are missing, which resets the parent to zero position
                // and rotation.
                Parent.localPosition = position;
                Parent.localEulerAngles = rotation;
            }
            /// <summary>
            /// Builds one lineup entry per holder, with an x offset taken from the positions array
            /// and scaled by OffsetValue.
            /// </summary>
            private void ProcessAvatars(List<AvatarHolder> avatarHolders, Dictionary<string, object> config)
            {
                if (!config.GetValidFloatArray("positions", out float[] avatarPositionsArray))
                {
                    DebugAssert.Message("No valid positions found in parameters");
                    return;
                }

                if (avatarPositionsArray.Length != avatarHolders.Count)
                {
                    DebugAssert.Message(ZString.Format("Warning: avatar_positions length {0} does not match avatarHolders length {1}"
                        , avatarPositionsArray.Length, avatarHolders.Count));
                }

                // Pairs up only as many items as both lists have: four positions and three holders
                // give three entries, and the extra position is ignored.
                var length = Math.Min(avatarPositionsArray.Length, avatarHolders.Count);
                AvatarList = new List<AvatarSelectData>(length);
                for (int i = 0; i < length; i++)
                {
                    var startingPosition = new Vector3(Convert.ToSingle(avatarPositionsArray[i]), 0f, 0f);
                    // Normalized times magnitude rebuilds the vector, so this is x times
                    // OffsetValue: x = -1.5 with an offset of 1.4 gives -2.1. A zero x stays at
                    // zero.
                    var finalPosition = startingPosition.normalized * OffsetValue * startingPosition.magnitude;
                    AvatarList.Add(new AvatarSelectData(avatarHolders[i], finalPosition, Reactions));
                }
            }

            /// <summary>
            /// Maps the screen aspect ratio to an offset between 1 and 1.4. The ratio is clamped to
            /// 1.25..1.78 and rescaled to 0..1: 16:9 (1.778) gives about 0.996 and an offset near
            /// 1.398, 4:3 (1.333) gives 0.157 and about 1.063, and a square screen clamps to 1.25
            /// and gives 1.
            /// </summary>
            private static float CalculateOffsetMultiplier()
            {
                //This is so that when the screen aspect ratio is tall or square the avatars arnt cropped
                const float RatioMin = 1.25f;
                const float RatioMax = 1.78f;

                const float OffsetMin = 1f;
                const float OffsetMax = 1.4f;

                float ratio = (float)Screen.width / Screen.height;

                if (ratio < RatioMin)
                {
                    ratio = RatioMin;
                }

                if(ratio > RatioMax)
                {
                    ratio = RatioMax;
                }
                ratio = (ratio - RatioMin) / (RatioMax - RatioMin);

                return Mathf.Lerp(OffsetMin, OffsetMax, ratio);
            }

            public void ShowAvatars()
            {
                if (AvatarList == null) return;
                foreach (var avakin in AvatarList)
                {
                    // The avatar matching the previous choice is replaced by the live avatar,
                    // reparented under the lineup container.
                    if (!string.IsNullOrEmpty(SelectedId) && avakin.Id == SelectedId)
                    {
                        avakin.OverrideAvatar(Services.LifeClient.LiveAvatar, Parent);
                    }

                    // Spawn rotation comes after spawn position because it turns the avatar's
                    // current world position toward the camera.
                    avakin.Show();
                    avakin.SetSpawnPosition();
                    avakin.SetSpawnRotation(CameraSetup.Position);
                }
            }

            public void HideAvatars()
            {
                if (AvatarList == null) return;
                foreach (var avakin in AvatarList)
                {
                    avakin.Hide(Parent);
                }
            }

            public AvatarSelectData GetAvakin(AvakinController controller)
            {
                // Returns the first match, or null when there is none or AvatarList was never
                // built.
                return AvatarList?.FirstOrDefault(avakin => avakin.UIAvatar.Controller == controller);
            }

            public AvatarSelectData GetAvakin(string id)
            {
                return AvatarList?.FirstOrDefault(avakin => avakin.Id == id);
            }
        }

        /// <summary>
        /// Wraps one holder in the lineup; UIAvatar resolves to the borrowed live avatar when one
        /// is set, otherwise to the holder's own avatar.
        /// </summary>
        public class AvatarSelectData
        {

            private AvatarHolder Holder { get; }
            public UIAvakin OverrideUIAvatar { get; private set; }
            /// <summary>
            /// An override is usable at once, so it counts as ready regardless of the holder.
            /// </summary>
            public bool IsReady => OverrideUIAvatar != null || Holder.IsReady;

            public UIAvakin UIAvatar => OverrideUIAvatar ?? Holder.UIAvatar;

            public DefaultAvakin AvakinData => Holder.AvakinData;

            private Vector3 SpawnPosition { get; }
            private Vector3 SpawnRotation { get; set; }

            private static float MoveDistanceForward => 0.4f;
            private float MoveDistanceSideways { get; } = 2f;

            private AnimationReactions Reactions { get; }

            /// <summary>
            /// Falls back to Unknown when the holder has no avakin data.
            /// </summary>
            public string Id => AvakinData?.Id ?? "Unknown";

            public AvatarSelectData(AvatarHolder holder, Vector3 position, AnimationReactions reactions)
            {
                // A null holder only triggers the assert and leaves every property unset.
                if (holder == null)
                {
                    DebugAssert.Message("AvatarSelectData: data is null or empty");
                    return;
                }
                Holder = holder;
                Reactions = reactions;

                SpawnPosition = position;
            }

            public void Show()
            {
                // Layer 8 is the only layer the tap raycast in OnClickedEvent hits.
                UIAvatar.GObject.ChangeLayerRecursively(8);
            }

            public void Hide(Transform parent)
            {
                // A borrowed live avatar is moved back under the actor root and the override is
                // cleared, so UIAvatar reverts to the holder's avatar; its layer is left as it is.
                if (OverrideUIAvatar != null)
                {
                    OverrideUIAvatar.GObject.transform.SetParent(Services.Main.GetActorObjectsRoot());
                    OverrideUIAvatar = null;
                    return;
                }
            
                UIAvatar.GObject.ChangeLayerRecursively(31);
            }

            public void OverrideAvatar(LiveAvatarContainer liveAvatar, Transform parent)
            {
                // Wraps the live avatar's controller and current config in a UIAvakin, so
                // SetSpawnPosition and the animations then move the live avatar itself.
                OverrideUIAvatar = new UIAvakin(liveAvatar.AvakinController, liveAvatar.AvakinController.m_AvakinConfig);
                OverrideUIAvatar.GObject.transform.SetParent(parent);
            }
            
            public void SetSpawnPosition()
            {
                UIAvatar.SetPosition(SpawnPosition);
            }

            public void SetSpawnRotation(Vector3 cameraPosition)
            {
                var avatarPosition = UIAvatar.GObject.transform.position;
                var targetPosition = cameraPosition;
                // Flattened to the avatar's height so the rotation is yaw only. Example: an avatar
                // at (2,0,0) and a camera at (0,1.5,-3) give direction (-2,0,-3).
                targetPosition.y = avatarPosition.y;
                var direction = targetPosition - avatarPosition;

                // Skips near-zero directions, where LookRotation has no defined facing;
                // SpawnRotation then keeps its earlier value, which starts as zero angles.
                if (direction.sqrMagnitude > 0.0001f)
                {
                    SpawnRotation = Quaternion.LookRotation(direction, Vector3.up).eulerAngles;
                    UIAvatar.SetRotation(SpawnRotation);
                }
            }

            public void AnimateForwards()
            {
                // Stops any running move or rotate tween from AnimateBack, so two tweens do not
                // drive the same transform.
                DOTween.Kill(UIAvatar.GObject.transform);

                // The target is 0.4 units along the avatar's current forward, measured from
                // wherever it stands now.
                var finalPosition = GetFinalPosition();
                Debug.DrawLine(UIAvatar.GObject.transform.position, finalPosition, Color.green, 5);
                UIAvatar.GObject.transform.DOMove(finalPosition, 0.5f).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    UIAvatar.Controller.ChangeBehaviour("idle", true, 0.3f);
                    PlayReaction();
                });

                // Walk plays during the 0.5 second move; idle and a reaction replace it in
                // OnComplete.
                UIAvatar.Controller.StopActionAnimation();
                UIAvatar.Controller.ChangeBehaviour("walk", true, 0.3f);
            }

            public void AnimateBack()
            {
                DOTween.Kill(UIAvatar.GObject.transform);

                // Returns over 0.5 seconds to the stored spawn position in local space and to
                // SpawnRotation, while the reaction is stopped.
                UIAvatar.GObject.transform.DOLocalMove(SpawnPosition, 0.5f).SetEase(Ease.InOutSine);
                UIAvatar.GObject.transform.DORotate(SpawnRotation, 0.5f).SetEase(Ease.InOutSine);

                UIAvatar.Controller.ChangeBehaviour("idle", true, 0.3f);
                StopReaction();
            }

            private Vector3 GetFinalPosition()
            {
                return (UIAvatar.GObject.transform.position + MoveDistanceForward * UIAvatar.GObject.transform.forward);
            }

            private Vector3 GetOffScreenPosition()
            {
                return (SpawnPosition + MoveDistanceSideways * UIAvatar.GObject.transform.right);
            }

            private const string DefaultReactionMale = "action_stylish01/action_stylish01";
            private const string DefaultReactionFemale = "action_fashion_model02/action_fashion_model02";

            private void StopReaction()
            {
                UIAvatar.Controller.StopActionAnimation();
                UIAvatar.Controller.ChangeMood(eMood.Neutral);
            }

            /// <summary>
            /// Picks a configured reaction for the avatar's gender, and uses the fixed default for
            /// that gender when none is found or no reactions were parsed.
            /// </summary>
            private void PlayReaction()
            {
                var reaction = string.Empty;
                if (Reactions != null)
                {
                    // Get a reaction from the config data.
                    reaction = Reactions.GetRandomReaction(UIAvatar.Config.IsFemale);
                }

                if (string.IsNullOrEmpty(reaction))
                {
                    DebugAssert.Message("Error: unable to find reaction using default");
                    reaction = UIAvatar.Config.IsFemale ? DefaultReactionFemale : DefaultReactionMale;
                }

                UIAvatar.Controller.StopActionAnimation();
                UIAvatar.Controller.ChangeMood(eMood.Happy);
                UIAvatar.Controller.PlayAction(reaction);
            }
        }

        /// <summary>
        /// Sends the selected avatar's gender and id with the action name; with nothing selected it
        /// asserts and sends nothing.
        /// </summary>
        private void TriggerMetric(string action)
        {
            if (SelectedAvakin == null)
            {
                DebugAssert.Message("No avakin selected.");
                return;
            }

            string gender = SelectedAvakin.UIAvatar.Config.Gender;
            string id = SelectedAvakin.Id;
            new LoginNewBodyType(gender, id, action).Send();
        }
        #endregion
    }
}
