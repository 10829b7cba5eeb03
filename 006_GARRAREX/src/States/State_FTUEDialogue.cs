/*
 * Shows one scripted dialogue step: a character speech panel with optional back, confirm and close
 * buttons or a list of responses, plus an optional tripod camera. OnEnter waits until no loading
 * screen is active, then builds the panel from AttachSelectData. Each button or response invokes
 * the caller's callback with the matching action ref and pops the state. OnExit deregisters the
 * back handler, optionally returns to the live third-person camera and pops the panel. An entry
 * counter ties the async OnEnter to the current entry, so an exit during the wait cancels the rest
 * of the setup.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using Brivator;
using UI.Overhaul.Panel.Dialogue;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using GARRAREX.FTUE;

namespace States
{
    namespace FTUE
    {
        public class State_FTUEDialogue : State
        {
            private Panel_Dialogue Panel
            {
                get;
                set;
            }

            private AttachSelectData StateData
            {
                get;
                set;
            }


            private const string IdKey = "State_FTUEDialogue";

            /// <summary>
            /// Incremented on every entry and exit; OnEnter compares its captured value after
            /// awaiting to detect that the state was left or re-entered in the meantime.
            /// </summary>
            private int _entryVersion;

            public State_FTUEDialogue()
            {
                Id = IdKey;
            }

            public override void AttachData(object attachData)
            {
                if (attachData is AttachSelectData data)
                {
                    StateData = data;
                }
            }

            /// <summary>
            /// async void: the state machine does not wait for this setup to finish.
            /// </summary>
            protected override async void OnEnter()
            {
                //stops wall street panel transition being cancelled by loading screen
                //paying for gold cube in wall street. loading screen pops out on purchase
                int entry = ++_entryVersion;
                await UniTask.WaitUntil(() => !UIManager.IsActive<Panel_LoadingScreen>());
                // Example: entry sets the counter to 1 and an exit during the wait raises it to 2,
                // so 1 != 2 and setup stops without pushing a panel.
                if (entry != _entryVersion)
                {
                    return;
                }

                // Without attached data the state pops itself straight away.
                if (StateData == null)
                {
                    DebugAssert.Message("StateData is null");
                    Services.GameStateManager.PopExact<State_FTUEDialogue>();
                    return;
                }

                //stop avatar, utility characters may be moving
                Services.LifeClient.LiveAvatar.StopImmediate();

                //push panel over dressing room walls
                Panel = UIManager.Push<Panel_Dialogue>(letterboxStyle:eLetterboxStyle.NONE);
                Panel.OnBackPressedAction = OnBackPressedAction;
                Panel.OnConfirmPressedAction = OnConfirmPressedAction;
                Panel.OnClosePressedAction = OnClosePressedAction;
                Panel.DidRespond = DidRespond;
                Panel.Speech = StateData.SpeechText;
                Panel.ShowBackgroundFade = StateData.ShowBackgroundFade;
                Panel.ShowBackButton = StateData.ShowBackButton;
                Panel.ShowConfirmButton = StateData.ShowConfirmButton;
                Panel.ShowCloseButton = StateData.ShowCloseButton;

                // With no name the character is hidden; an image URL is applied only when a name
                // is present too.
                if (string.IsNullOrEmpty(StateData.CharacterName))
                {
                    Panel.HideCharacter();
                }
                else
                {
                    Panel.Name = StateData.CharacterName;
                    if (StateData.CharacterImagePath.IsNotNullOrEmpty())
                    {
                        Panel.CharacterImageURL = StateData.CharacterImagePath;
                    }
                }

                // Responses replace the confirm icon; with none, the confirm icon is shown.
                if (StateData.ShowResponses)
                {
                    Panel.InitialiseResponses(StateData.Responses);
                }
                else
                {
                    Panel.SetConfirmIconActive(true);
                }

                CameraSetup cameraSetup = StateData.CameraSetup;
                // Null when the parameters had no camera_setup; the camera push is not awaited.
                cameraSetup?.PushTripodCamera().Forget();

                // ShowBackButton is true whenever a back action ref was given.
                if (StateData.ShowBackButton)
                {
                    //prevents popping out of the state with android back buton 
                    //in case users don't have back button in dressing room
                    Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnBackPressedAction);
                }
            }

            protected override void OnExit()
            {
                // Invalidates any OnEnter still waiting on the loading screen.
                _entryVersion++;

                //deregister android back call
                if (!ReferenceEquals(Panel, null))
                {
                    // Skipped when Panel was never assigned, for example on an exit before OnEnter
                    // finished waiting; the ReferenceEquals test avoids Unity's overloaded null
                    // comparison.
                    Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
                }

                // Set by close, by a response that closes, or by confirm_dismiss in the
                // parameters.
                if (StateData?.ExitCameraModeOnClose == true)
                {
                    CameraManager.SetLiveThirdPersonCamera();
                }

                UIManager.Pop<Panel_Dialogue>();
            }

            private void OnBackPressedAction()
            {
                // Each button handler invokes the shared OnActionRef callback with its own ref,
                // then pops, which runs OnExit.
                StateData.OnActionRef.AttemptInvoke(StateData.BackActionRef);
                Services.GameStateManager.PopExact<State_FTUEDialogue>();
            }

            private void OnConfirmPressedAction()
            {
                StateData.OnActionRef.AttemptInvoke(StateData.ConfirmActionRef);
                Services.GameStateManager.PopExact<State_FTUEDialogue>();
            }

            private void OnClosePressedAction()
            {
                // Close always ends camera mode, so OnExit switches back to the live third-person
                // camera.
                StateData.ExitCameraModeOnClose = true;
                StateData.OnActionRef.AttemptInvoke(StateData.CloseActionRef);
                Services.GameStateManager.PopExact<State_FTUEDialogue>();
            }

            private void DidRespond(string responseId, bool close)
            {
                // The response decides whether the camera resets; the selected response id goes to
                // OnSelectAction alongside the shared response ref.
                StateData.ExitCameraModeOnClose = close;
                StateData.OnSelectAction.AttemptInvoke(StateData.ResponseActionRef, responseId);
                Services.GameStateManager.PopExact<State_FTUEDialogue>();
            }

            /// <summary>
            /// Parsed dialogue settings. A button shows only when its action ref is non-empty, and
            /// responses show only when the array has at least one entry.
            /// </summary>
            public class AttachSelectData
            {
                public Action<string> OnActionRef { get; set; }
                public Action<string, string> OnSelectAction { get; set; }

                public string ConfirmActionRef { get; }

                public string BackActionRef { get; }

                public string ResponseActionRef { get; }

                public string CloseActionRef { get; }

                public string SpeechText { get; }

                public string CharacterName { get; }

                public string CharacterImagePath { get; }

                public bool ShowBackgroundFade { get; }

                public bool ShowBackButton => !string.IsNullOrEmpty(BackActionRef);

                public bool ShowConfirmButton => !string.IsNullOrEmpty(ConfirmActionRef);

                public bool ShowCloseButton => !string.IsNullOrEmpty(CloseActionRef);

                public Dictionary<string, object>[] Responses { get; }

                public bool ShowResponses => Responses is { Length: > 0 };

                public CameraSetup CameraSetup { get; }

                public bool ExitCameraModeOnClose { get; set; }

                public AttachSelectData(Dictionary<string, object> parameters)
                {
                    // Only a non-null, empty dictionary returns early; properties then keep their
                    // defaults, so every ref is null and every button hidden.
                    if (parameters is { Count: 0 })
                    {
                        DebugAssert.Message("No parameters found in AttachSelectData");
                        return;
                    }

                    parameters.GetValidEntry("confirm_action_ref", out string confirmActionRef, string.Empty);
                    ConfirmActionRef = confirmActionRef;

                    parameters.GetValidEntry("back_action_ref", out string backActionRef, string.Empty);
                    BackActionRef = backActionRef;

                    parameters.GetValidEntry("response_action_ref", out string responseActionRef, string.Empty);
                    ResponseActionRef = responseActionRef;
                    
                    parameters.GetValidEntry("close_action_ref", out string closetActionRef, string.Empty);
                    CloseActionRef = closetActionRef;

                    // ExitCameraModeOnClose changes only when GetValidEntry reports the entry; the
                    // handlers can still overwrite it later.
                    if (parameters.GetValidEntry("confirm_dismiss", out bool confirmDismiss, false))
                    {
                        ExitCameraModeOnClose = confirmDismiss;
                    }

                    // Speech and name are given visible placeholder fallbacks.
                    parameters.GetValidEntry("speech", out string speechText, "Error No Speech Found");
                    SpeechText = speechText;

                    parameters.GetValidEntry("name", out string characterName, "Error No Name Found");
                    CharacterName = characterName;

                    parameters.GetValidEntry("character_image_url", out string characterImagePath, "");
                    CharacterImagePath = characterImagePath;

                    parameters.GetValidEntry("show_background_fade", out bool showFade, false);
                    ShowBackgroundFade = showFade;

                    parameters.GetValidEntry("responses", out Dictionary<string, object>[] responses);
                    Responses = responses;

                    if (parameters.HasValidKey("camera_setup"))
                    {
                        // CameraSetup reads its settings from the whole parameter dictionary, not
                        // just the camera_setup entry.
                        CameraSetup = new CameraSetup(parameters);
                    }
                }
            }
        }
    }
}
