/*
 * Drives the new-account wizard as a nested state machine: body selection, then optional
 * customisation and username steps. AttachData must supply LaunchStepData before OnEnter runs.
 * OnEnter builds the ordered step list from the sign-up config and creates one shared
 * StateAttachData holding next and back callbacks. It also prepares the camera, highlight and
 * avatar rotation, optionally requests a suggested username, and pushes the first step. Child
 * states call those callbacks to move one place in the list, and PushState pops or pushes child
 * states to match. Reaching Exit or Completed invokes the launch data's cancel or complete
 * callback instead of pushing a child state.
 */
using System;
using System.Collections.Generic;
using static AvakinBody.AvakinEnums;
using Cysharp.Text;
using Brivator.Metrics;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI.Panels;
using static GARRAREX.WebService.WebServices;
using UnityEngine;

namespace GARRAREX
{
    /// <summary>
    /// During this state, the user will pick their account details
    /// 
    /// This state is terminated, if the user signup is cancelled.
    /// </summary>
    public class State_NewUserSetupFlow : StateWithStateMachine
    {
        /// <summary>
        /// OnEnter places these values in StateMapping. Exit and Completed sit at the two ends and
        /// end the flow, and None is only the value CurrentState has before the first push.
        /// </summary>
        public enum State
        {
            Exit,
            SelectBody,
            Customise,
            Username,
            Completed,
            None
        }

        /// <summary>
        /// Handed to every child step state, so the steps share the callbacks, camera, avatar data
        /// and step list without referencing the parent state.
        /// </summary>
        public class StateAttachData
        {
            public bool ShowRandomiseButton { get; set; } = true;
            
            public bool PrepopulateUsername { get; set; } = true;

            public Action OnNextAction { get; }
            
            public Action OnBackAction { get; }
            
            public CameraSystem2.ICameraBase CameraSignUp { get; set; }
            
            public List<State> StateMapping { get; set; }

            public State_NewUser.Data NewUserData { get; set; }

            public StateAttachData(Action onNext, Action onBack)
            {
                OnNextAction = onNext;
                OnBackAction = onBack;
            }

            /// <summary>
            /// Shows only the avatar at SelectionIndex, resetting its position with true, and hides
            /// every other one. This leaves a single avatar on screen for customising and naming.
            /// </summary>
            public void ReadyAvatarForCustomisation()
            {
                for (int i = 0; i < NewUserData.AvakinList.Count; ++i)
                {
                    if (i == NewUserData.SelectionIndex)
                    {
                        NewUserData.AvakinList[i].ResetAvatarPosition(true);
                        NewUserData.AvakinList[i].UIAvakin.Show();
                    }
                    else
                    {
                        NewUserData.AvakinList[i].UIAvakin.Hide();
                    }
                }
            }
            
            /// <summary>
            /// Shows every avatar again. The selected one is reset with false and then focused,
            /// returning the view to choosing between bodies.
            /// </summary>
            public void ReadyAvatarForSelection()
            {
                for (int i = 0; i < NewUserData.AvakinList.Count; ++i)
                {
                    if (i == NewUserData.SelectionIndex)
                    {
                        NewUserData.AvakinList[i].ResetAvatarPosition(false);
                        NewUserData.AvakinList[i].FocusAvatarPosition();
                        NewUserData.AvakinList[i].UIAvakin.Show();
                    }
                    else
                    {
                        NewUserData.AvakinList[i].UIAvakin.Show();
                    }
                }
            }

            /// <summary>
            /// Restores each avatar from the AvatarDisplayData entry at the same index, so that
            /// config list needs at least as many entries as AvakinList.
            /// </summary>
            public void ReadyRecoverAvatar()
            {
                SignUpFlow signUpFlow = SignUpFlow.GetConfig();

                if (signUpFlow == null)
                {
                    throw new Exception("Config is null.");
                }
                
                for (int i = 0; i < NewUserData.AvakinList.Count; ++i)
                {
                    NewUserData.AvakinList[i].RecoverDefaultAvakin(signUpFlow.AvatarDisplayData[i]);
                }
            }

            public string GetButtonText(State currentState)
            {
                // The entry before Completed is the last visible step and gets the "let's go"
                // text. With [Exit, SelectBody, Customise, Username, Completed], Count - 2 is 3,
                // so Username gets it; with Username removed, Customise does.
                State lastState = StateMapping[StateMapping.Count - 2];
                return currentState == lastState ? LocalisationKeys.SignupLetsGo.Localise() : LocalisationKeys.Next.Localise();
            }

            public string GetPanelIndexText(State currentState)
            {
                string panelType;
                switch (currentState)
                {
                    case State.SelectBody:
                        panelType = LocalisationKeys.BodyType.Localise();
                        break;
                    case State.Customise:
                        panelType = LocalisationKeys.Appearance.Localise();
                        break;
                    case State.Username:
                        panelType = LocalisationKeys.AvakinName.Localise();
                        break;
                    default:
                        return string.Empty;
                }
                // The step number is its StateMapping index, which starts at 1 because Exit holds
                // index 0. With all steps, Customise renders as "Appearance (2/3)".
                return ZString.Format("{0} ({1}/{2})", panelType, GetStateIndex(currentState), GetMaxStateCount());
            }

            public bool HasState(State currentState)
            {
                return StateMapping.Contains(currentState);
            }

            private int GetStateIndex(State currentState)
            {
                return StateMapping.FindIndex(state => state == currentState);
            }

            private int GetMaxStateCount()
            {
                // Counts the visible steps between Exit and Completed. With all steps Completed is
                // at index 4, giving 3; with Customise removed it is at 3, giving 2.
                return StateMapping.FindIndex(state => state == State.Completed) - 1;
            }
        }

        private const string IdKey = "State_NewUserSetupFlow";
        
        /// <summary>
        /// Static so the static camera helpers share it. UpdateCameraSettings replaces it.
        /// </summary>
        private static CameraFocusSetting SelectBodyCamera { get; set; }=

                new CameraFocusSetting(eSlots._INVALID,0.5f,2f,0.8f, 5f,0f,false, 0f);
                
        private State_NewUser.LaunchStepData LaunchStepData { get; set; }

        private StateAttachData StateData { get; set; }

        /// <summary>
        /// The same list instance is given to StateData, so the parent and the child panels read
        /// one ordering.
        /// </summary>
        private List<State> StateMapping;

        private State CurrentState { get; set; } = State.None;

        public State_NewUserSetupFlow() => Id = IdKey;

        public override void AttachData(object obj)
        {
            // Any other object is ignored, and OnEnter then throws because LaunchStepData is still
            // null.
            if (obj is State_NewUser.LaunchStepData launchStepData)
            {
                LaunchStepData = launchStepData;
            }
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            
            if (LaunchStepData == null)
            {
                throw new Exception("LaunchStepData is null");
            }
            
            // Some account flows may skip some of the steps
            StateMapping = new List<State>
            {
                State.Exit,
                State.SelectBody,
                State.Customise,
                State.Username,
                State.Completed,
            };
            
            SignUpFlow signUpFlowConfig = SignUpFlow.GetConfig();
            
            // Only Username and Customise can be removed, so Exit stays first, SelectBody second
            // and Completed last.
            if (!signUpFlowConfig.ShowUsername)
            {
                StateMapping.Remove(State.Username);
            }
            
            if (!signUpFlowConfig.ShowCustomise)
            {
                StateMapping.Remove(State.Customise);
            }
            
            StateData = new StateAttachData(OnNextState, OnBackState)
            {
                CameraSignUp = SetupUICamera(),
                NewUserData = LaunchStepData.NewUserData,
                StateMapping = StateMapping,
                ShowRandomiseButton = signUpFlowConfig.ShowRandomiseButton,
                PrepopulateUsername = signUpFlowConfig.PrepopulateUsername,
            };
            
            // The highlight renders through the sign-up camera, so CameraSignUp must already be
            // set by SetupUICamera in the initializer above.
            StateData.NewUserData.HighlightSystem.SetTargetCamera(StateData.CameraSignUp.GetPhysicalCamera().GetUnityCamera());
            StateData.NewUserData.HighlightSystem.SetThickness(0.008f);

            foreach (NewAccountAvakin avakin in LaunchStepData.NewUserData.AvakinList)
            {
                // Each avatar's rotation is set up relative to the sign-up camera's transform.
                avakin.InitialiseAvatarRotation(StateData.CameraSignUp.m_Transform);
            }
            
            if (signUpFlowConfig.PrepopulateUsername)
            {
                SuggestedUsernames.Initialise();
                // The suggestion is written into NewUserData from the callback and marked Default,
                // which lets the username step prefill it.
                SuggestedUsernames.TryGetUsername((UsernameData data) =>
                {
                    StateData.NewUserData.UsernameData = data;
                    StateData.NewUserData.UsernameDisplayType = UsernameComponent.DisplayType.Default;
                });  
            }
            else
            {
                // Without prepopulation the name starts empty and the display type is Custom.
                StateData.NewUserData.UsernameData = null;
                StateData.NewUserData.UsernameDisplayType = UsernameComponent.DisplayType.Custom;
            }
                
            // Index 1 is always SelectBody after the removals above, so the flow starts at body
            // selection.
            PushState(StateMapping[1]);
        }

        protected override void OnReset()
        {
            // The child steps are cleared first, then the avatars are restored to config defaults
            // and shown for selection. OnEnter then rebuilds the step list and StateData and
            // starts again at the first step.
            m_StateMachine.Terminate();
            StateData.ReadyRecoverAvatar();
            StateData.ReadyAvatarForSelection();
            OnEnter();
        }

        /// <summary>
        /// Moving to a step pops the child states of later steps. A step's state is pushed only
        /// when it is absent, so going back resumes an existing step instead of stacking a
        /// duplicate.
        /// </summary>
        private void PushState(State nextState)
        {
            CurrentState = nextState;
            
            switch (CurrentState)
            {
                case State.Exit:
                    // Reached by going back from the first step; control returns to the caller
                    // through the cancel callback.
                    LaunchStepData.OnCancelled.Invoke();
                    break;
                case State.SelectBody:
                    m_StateMachine.PopExact<State_NewUserCustomise>();
                    m_StateMachine.PopExact<State_NewUserUsername>();

                    if (m_StateMachine.GetState<State_NewUserBodySelect>() == null)
                    {
                        m_StateMachine.Push<State_NewUserBodySelect>(StateData);    
                    }
                    
                    break;
                case State.Customise:
                    m_StateMachine.PopExact<State_NewUserUsername>();

                    if (m_StateMachine.GetState<State_NewUserCustomise>() == null)
                    {
                        m_StateMachine.Push<State_NewUserCustomise>(StateData);    
                    }
                    
                    break;
                case State.Username:
                    m_StateMachine.Push<State_NewUserUsername>(StateData);
                    break;
                case State.Completed:
                    // Completion requires a chosen default avatar. Without one it throws before
                    // OnCompleted is invoked.
                    if (StateData.NewUserData.DefaultAvakin == null)
                    {
                        throw new Exception("Default Avakin is null.");
                    }
                    LaunchStepData.OnCompleted.Invoke();

                    break;
                default:
                    // None, or any value not handled above, throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void OnNextState()
        {
            PushState(GetNextState());
        }

        private void OnBackState()
        {
            PushState(GetPreviousState());
        }

        private State GetNextState()
        {
            // Completed stays Completed. Otherwise the result is the next list entry: for example
            // SelectBody at index 1 leads to Customise at 2, or to Username when Customise was
            // removed.
            if (CurrentState == State.Completed)
            {
                return CurrentState;
            }

            int currentIndex = StateMapping.FindIndex(state => state == CurrentState);
            currentIndex++;
            
            return StateMapping[currentIndex];
        }

        private State GetPreviousState()
        {
            // Exit stays Exit. From SelectBody at index 1, going back gives Exit at 0, which
            // cancels the flow.
            if (CurrentState == State.Exit)
            {
                return CurrentState;
            }

            int currentIndex = StateMapping.FindIndex(state => state == CurrentState);
            currentIndex--;
            
            return StateMapping[currentIndex];
        }

        /// <summary>
        /// Applies the shared focus setting to whichever exclusive camera is active. With
        /// cameraOffset, the sign-up camera also receives an offset from the item picker resize
        /// helper and is forced to refresh it.
        /// </summary>
        public static void SetCameraMode(CameraFocusSetting.eFocus focus, bool cameraOffset = false)
        {
            var cameraType = Services.CameraManager.GetActiveExclusiveCameraType();
            SelectBodyCamera.SetCameraFocus(cameraType, focus);
            
            if (cameraOffset)
            {
                float offset = ItemPickerResizeHelper.ResizeHelperCalculateAvatarSizeOffset();
                var camera = Services.CameraManager.GetCamera(CameraSystem2.eCameraType.SignUp);
                camera.TargetCameraSettings.Offset = offset;
                camera.ForceRefreshOffset = true;
            }
        }
        
        /// <summary>
        /// Replaces the shared setting with the given values and applies it at once, without the
        /// avatar offset.
        /// </summary>
        public static void UpdateCameraSettings(float tweenTime, float distance, float height,float y, float offset, CameraFocusSetting.eFocus focus)
        {
            SelectBodyCamera = new CameraFocusSetting(eSlots._INVALID,
                tweenTime,
                distance,
                height,
                y,
                offset,
                false,
                0.0f
            );

            SetCameraMode(focus,false);
        }
    	
        /// <summary>
        /// Finds the UI canvas by its scene path, throwing if it is absent. It registers the canvas
        /// with the UI manager, ensures it has the camera events component, switches to the sign-up
        /// camera and returns that camera.
        /// </summary>
        private static CameraSystem2.ICameraBase SetupUICamera()
        {
            GameObject canvasCamera = GameObject.Find("UGUI(Clone)/Canvas");

            if (canvasCamera == null)
            {
                throw new Exception("Canvas not found.");
            }

            Services.UIManager.Canvas = canvasCamera.GetComponent<Canvas>();
                
            Services.UIManager.Canvas.gameObject.GetOrAddComponent<GARRAREXCameraEvents>();

            Services.CameraManager.SetSignUpCamera();
                
            return Services.CameraManager.GetCamera(CameraSystem2.eCameraType.SignUp);
        }
    }
}
