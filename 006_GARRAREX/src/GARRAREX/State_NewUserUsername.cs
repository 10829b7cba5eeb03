/*
 * Runs the username step of the sign-up flow with the StateAttachData given by
 * State_NewUserSetupFlow. On entry it opens the username panel and fills it with the current name
 * data. It then wires the panel's next, back and change callbacks, shows only the selected avatar
 * and focuses the camera. Each callback copies the panel's latest name data into the shared
 * NewUserData and sends a details metric. Next and back move the parent flow through the shared
 * callbacks, and next only moves on when the name validates.
 */
using Brivator.Metrics;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.Metrics;
using GARRAREX.UI;
using static GARRAREX.WebService.WebServices;

namespace GARRAREX
{
    public class State_NewUserUsername : State
    {
        public State_NewUserUsername() => Id = IdKey;
        
        private const string IdKey = "State_NewUserUsername";

        private Panel_NewUserUsername Panel { get; set; }

        private State_NewUserSetupFlow.StateAttachData StateData { get; set; }
        
        private State_NewUser.Data NewUserData { get; set; }
        
        public override void AttachData(object obj)
        {
            // Other objects are ignored, leaving StateData and NewUserData unset.
            if (obj is State_NewUserSetupFlow.StateAttachData stateData)
            {
                StateData = stateData;
                NewUserData = StateData.NewUserData;
            }
        }

        protected override void OnEnter()
        {
            Panel = Services.UIManager.Push<Panel_NewUserUsername>();
            // GetDisplayNameType makes the panel start in Randomised mode when no name data exists
            // yet.
            Panel.Initialise(NewUserData.UsernameData, GetDisplayNameType(), StateData.ShowRandomiseButton,  StateData.PrepopulateUsername);
            Panel.SetPanelOrder(StateData.GetPanelIndexText(State_NewUserSetupFlow.State.Username));
            Panel.OnNextAction = OnNextPressed;
            Panel.OnBackAction = OnBackPressed;
            Panel.OnUsernameAction = OnUsernameChanged;
            StateData.ReadyAvatarForCustomisation();

            NewUserData.GetSelectedAvakin.PlayReaction(true);
            
            // The device back action routes to the same handler as the panel's back button.
            Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnBackPressed);
            
            State_NewUserSetupFlow.SetCameraMode(CameraFocusSetting.eFocus.SignUp, true);
        }

        protected override void OnExit()
        {
            Services.UIManager.Pop<Panel_NewUserUsername>();
        }

        private void OnNextPressed()
        {
            // Pressing next does nothing unless the panel has processed a name and that name
            // validates.
            if(Panel.LastProcessedUsernameData != null && Panel.LastProcessedUsernameData.Validate())
            {
                NewUserData.UsernameData = Panel.LastProcessedUsernameData;
                TriggerMetrics(LoginNewAccountDetails.ActionType.Continue);
                StateData.OnNextAction.AttemptInvoke();
            }
        }
        
        private void OnBackPressed()
        {
            // Going back keeps a valid name and clears an invalid one. When the panel has no
            // processed name, the stored name is left as it was.
            if(Panel.LastProcessedUsernameData != null)
            {
                NewUserData.UsernameData = Panel.LastProcessedUsernameData.Validate() ? Panel.LastProcessedUsernameData : null;
            }
            
            TriggerMetrics(LoginNewAccountDetails.ActionType.Back);   
            
            NewUserData.UsernameDisplayType = Panel.DisplayNameType;
            
            StateData.OnBackAction.AttemptInvoke();
        }

        private void OnUsernameChanged()
        {
            NewUserData.UsernameData = Panel.LastProcessedUsernameData;
            NewUserData.UsernameDisplayType = Panel.UsernameComponent.DisplayNameType;
            
            // Only a randomised name change sends a metric.
            if (NewUserData.UsernameDisplayType == UsernameComponent.DisplayType.Randomised)
            {
                TriggerMetrics(LoginNewAccountDetails.ActionType.Randomise);   
            }
        }

        private void TriggerMetrics(LoginNewAccountDetails.ActionType actionType)
        {
            // A missing name is reported as an empty string.
            new LoginNewAccountDetails(
                NewUserData.UsernameData == null ? string.Empty : NewUserData.UsernameData.Username,
                NewUserData.UsernameDisplayType,
                actionType
            ).Send();
            
            if (actionType == LoginNewAccountDetails.ActionType.Continue)
            {
                HandleMetricsOnContinue();
            }
        }

        private void HandleMetricsOnContinue()
        {
            if (NewUserData.UsernameDisplayType == UsernameComponent.DisplayType.Custom)
            {
                // For custom names, adds a handler to OnInitialisationListeners. When those
                // listeners run, the handler sends the completion event to AppsFlyer and Firebase
                // with the same parameters.
                GARRAREXMetrics.OnInitialisationListeners += () =>
                {
                    var customNameCompletedAppsFlyer = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "action", "continue" },
                        { "display_name_type", "custom" },
                    };
                    
                    Services.GARRAREXMetrics
                        .GetPlatform(GARRAREXMetrics.Platform.AppsFlyer)
                        .SendAppEvent("af_custom_name_complete", customNameCompletedAppsFlyer);
                    
                    Services.GARRAREXMetrics
                        .GetPlatform(GARRAREXMetrics.Platform.Firebase)
                        .SendAppEvent("fb_custom_name_complete", customNameCompletedAppsFlyer);
                };
            }
        }
        
        private UsernameComponent.DisplayType GetDisplayNameType()
        {
            // When name data is missing, Randomised is returned whatever display type is stored.
            if (NewUserData.UsernameData != null)
            {
                return NewUserData.UsernameDisplayType;
            }
            
            return UsernameComponent.DisplayType.Randomised;
        }
    }
}
