/*
 * Lets the new user pick one of the avatars already held in NewUserData.AvakinList by tapping it
 * in the sign-up scene, then hands control back to the setup flow through StateData's next and
 * back actions. On enter it pushes the panel and wires its callbacks, then one frame later runs
 * Load, either at once or behind a loading transition. Load may auto-select an avatar from config.
 * Both taps and auto-select go through SelectAvakin, which animates the previous choice back,
 * records SelectionIndex, applies the highlight and enables Next. OnNextPressed copies the chosen
 * DefaultAvakin into NewUserData and clears the highlight before invoking the next action.
 */
using System.Linq;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX
{
    public class State_NewUserBodySelect : State
    {
        private const string IdKey = nameof(State_NewUserBodySelect);

        private global::Panel_NewUserBodySelect Panel { get; set; }
        private State_NewUserSetupFlow.StateAttachData StateData { get; set; }
        private global::State_NewUser.Data NewUserData { get; set; }
        private NewAccountAvakin SelectedAvakin { get; set; }

        public State_NewUserBodySelect() => Id = IdKey;

        /// <summary>
        /// Only StateAttachData is accepted; anything else leaves StateData and NewUserData unset,
        /// and OnEnter relies on both.
        /// </summary>
        public override void AttachData(object obj)
        {
            if (obj is State_NewUserSetupFlow.StateAttachData data)
            {
                StateData = data;
                NewUserData = data.NewUserData;
            }
        }

        protected override void OnEnter()
        {
            Panel = Services.UIManager.Push<global::Panel_NewUserBodySelect>();
            Panel.OnBackAction = OnBackPressed;
            Panel.OnNextAction = OnNextPressed;
            Panel.OnClickedEvent = OnClickedEvent;
            // The order text and the Next label come from the flow data for the SelectBody step,
            // so the panel reflects where this step sits in the configured flow.
            Panel.SetPanelOrder(StateData.GetPanelIndexText(State_NewUserSetupFlow.State.SelectBody));
            Panel.SetNextButtonText(StateData.GetButtonText(State_NewUserSetupFlow.State.SelectBody));

            // The device back button opens the same confirmation as the panel's back button;
            // OnExit deregisters it using the same panel object as key.
            Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnBackPressed);

            PopLoadingPanelAfterWait(1).Forget();
        }

        protected override void OnExit()
        {
            Services.UIManager.Pop<global::Panel_NewUserBodySelect>();
            Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
        }

        protected override void OnSuspend()
        {
            Panel.Hide(instant: true);
        }

        protected override void OnResume()
        {
            // OnNextPressed clears the highlight before moving on, so returning here readies the
            // avatar again and reapplies the highlight before showing the panel.
            StateData.ReadyAvatarForSelection();
            SetHighlight();
            State_NewUserSetupFlow.SetCameraMode(CameraFocusSetting.eFocus.SignUp);
            Panel.Show();
        }

        private async UniTask PopLoadingPanelAfterWait(int delayFrame)
        {
            // OnEnter passes 1, so this waits a single Update frame before checking for the
            // loading screen.
            await UniTask.DelayFrame(delayFrame, PlayerLoopTiming.Update);

            // With no loading screen active, Load runs at once; otherwise a loading transition
            // plays and Load runs from its OnReady callback.
            if (Services.UIManager.GetActive<Panel_LoadingScreen>() == null)
            {
                Load();
                return;
            }

            Panel_LoadingTransition loadingPanel = Services.UIManager.Push<Panel_LoadingTransition>();
            loadingPanel.OnReady = Load;
            loadingPanel.Play();
        }

        /// <summary>
        /// playAudio is true for taps and false for auto-select, so auto-selection plays no sound.
        /// </summary>
        private void SelectAvakin(NewAccountAvakin selectedAvakin, bool playAudio)
        {
            if (selectedAvakin == null)
            {
                LogService.LogError("No avakin selected.");
                return;
            }

            // Tapping the current avatar again does nothing, so no repeat animation or extra
            // "view" metric is produced.
            if (SelectedAvakin == selectedAvakin)
            {
                LogService.Log("Already selected.");
                return;
            }

            // The previous choice is animated back and its highlight cleared before the new one is
            // applied.
            if (SelectedAvakin != null)
            {
                SelectedAvakin.AnimateBack();
                NewUserData.HighlightSystem.Clear();
            }

            SelectedAvakin = selectedAvakin;
            // SelectionIndex is the position in AvakinList; IndexOf gives -1 for an avatar not in
            // that list.
            NewUserData.SelectionIndex = GetAvakinIndex(SelectedAvakin);
            if (playAudio)
                Services.SFXManager.PlaySound(SFXManager.eButtonType.Select);

            SelectedAvakin.AnimateForwards();
            SetHighlight();
            Panel.SetNextButtonInteractable(true);
            TriggerMetric("view");
        }

        private NewAccountAvakin GetAvakinViaController(AvakinController controller)
        {
            // Maps the hit controller back to its list entry; null when no entry owns that
            // controller, which SelectAvakin logs as an error.
            return NewUserData.AvakinList.FirstOrDefault(avakin => avakin.UIAvakin.Controller == controller);
        }

        private int GetAvakinIndex(NewAccountAvakin avakin)
        {
            return NewUserData.AvakinList.IndexOf(avakin);
        }

        private void SetHighlight()
        {
            if (SelectedAvakin != null)
            {
                SignUpFlow config = SignUpFlow.GetConfig();
                // The highlight is applied only when a config exists and enables it;
                // ShowHighlightIndefinitely is passed through unchanged.
                if (config != null && config.ShowHighlight)
                    NewUserData.HighlightSystem.Apply(SelectedAvakin.UIAvakin.GObject, config.ShowHighlightIndefinitely);
            }
        }

        private void OnClickedEvent(UnityEngine.EventSystems.BaseEventData eventData)
        {
            // The ray runs from the sign-up camera through the pointer, up to 10 units, and the
            // mask 1 << 8 (256) limits hits to layer 8.
            if (Physics.Raycast(StateData.CameraSignUp.PhysicalCamera.GetUnityCamera().ScreenPointToRay(GetTouchPosition()), out RaycastHit hit, 10f, 1 << 8))
            {
                AvakinController controller = hit.transform.GetComponent<AvakinController>();
                if (controller != null)
                    SelectAvakin(GetAvakinViaController(controller), true);
            }
        }

        private static Vector2 GetTouchPosition()
        {
            return Input.mousePosition;
        }

        private void OnBackPressed()
        {
            string message = Localisation.GetText("AvakinEditExitNewUser");
            // The popup callback sends the "back" confirm metric and then invokes the flow's back
            // action when it is set.
            PopupData popup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes, null, message, () =>
            {
                new LoginNewConfirm("back").Send();
                StateData.OnBackAction?.Invoke();
            });
            popup.VisualStyle = PopupData.Style.eTheme.White;
            popup.TopData = null;
            popup.AutoDismiss = true;
            popup.SetSizeToExtraSmall();
            PopupController.Show(popup);
        }

        private void OnNextPressed()
        {
            if (SelectedAvakin == null)
            {
                LogService.LogError("No avakin selected.");
                return;
            }

            // The chosen body's default data is stored before leaving, so later steps read it from
            // the shared NewUserData.
            NewUserData.DefaultAvakin = SelectedAvakin.DefaultAvakin;

            TriggerMetric("continue");

            // If the flow has a Customise step, the hand-off waits behind a loading transition;
            // either way the highlight is cleared just before OnNextAction.
            if (StateData.HasState(State_NewUserSetupFlow.State.Customise))
            {
                var loadingPanel = Services.UIManager.Push<Panel_LoadingTransition>();
                loadingPanel.OnReady = () =>
                {
                    NewUserData.HighlightSystem.Clear();
                    StateData.OnNextAction.Invoke();
                };
                loadingPanel.Play(true);
            }
            else
            {
                NewUserData.HighlightSystem.Clear();
                StateData.OnNextAction.Invoke();
            }
        }

        /// <summary>
        /// The body-type metric carries the gender string and default body id; action is "view" on
        /// selection and "continue" on Next.
        /// </summary>
        private void TriggerMetric(string action)
        {
            if (SelectedAvakin == null)
            {
                DebugAssert.Message("No avakin selected.");
                return;
            }
            
            string gender = SelectedAvakin.EditableAvakin.AvakinGenderString;
            string bodyId = SelectedAvakin.DefaultAvakin.Id;
            new LoginNewBodyType(gender, bodyId, action).Send();
        }

        private void Load()
        {
            // The full loading screen is popped and the sign-up camera restored before any
            // selection happens.
            Services.UIManager.Pop<Panel_LoadingScreen>();
            State_NewUserSetupFlow.SetCameraMode(CameraFocusSetting.eFocus.SignUp);

            SignUpFlow config = SignUpFlow.GetConfig();
            if (config == null)
            {
                DebugAssert.Message("No SignUpFlow config found.");
                return;
            }

            if (config.AutoSelectAvatar)
            {
                try
                {
                    // The configured index selects from AvakinList; a failure such as an
                    // out-of-range index is caught and reported, leaving nothing selected.
                    SelectAvakin(NewUserData.AvakinList[config.GetAutoSelectAvatarIndex()], false);

                }
                catch (System.Exception e)
                {
                    DebugAssert.Message("Error auto selecting avatar: " + e.Message);
                }
            }
            else
            {
                // Without auto-select, Next stays disabled until the first SelectAvakin enables
                // it.
                Panel.SetNextButtonInteractable(false);
            }
        }
    }
}
