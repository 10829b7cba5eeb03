using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using Brivator;
using Brivator.Metrics;

namespace GARRAREX.Groups
{
    /// <summary>
    ///  The base for the group created
    /// </summary>
    public class State_GroupCreateBase : GameStateWithStateMachine
    {
        /// <summary>
        /// Used both as this state's Id and as the spinner key, so PushSpinner and PopSpinner in
        /// OnCreateGroupComplete refer to the same spinner.
        /// </summary>
        private const string IdKey = "State_GroupCreateBase";
        private Panel_GroupCreateBackground PanelBg { get; set; }

        private State_Groups.GroupStateData Data { get; set; }
        private CreateStateData StateData { get; set; }

        /// <summary>
        /// The order matches the flow: OnNextState and OnBackState each move one entry. None only
        /// exists before the first step is pushed.
        /// </summary>
        private enum CreationState
        {
            None,
            Name,
            Description,
            Language,
            Interests,
            Options,
            Overview,
        }

        private CreationState CurrentState { get; set; }
        
        public State_GroupCreateBase()
        {
            Id = IdKey;
        }
        
        public override void AttachData(object obj)
        {
            if (obj is State_Groups.GroupStateData state)
            {
                Data = state;
            }
        }
        
        protected override void OnEnter()
        {
            base.OnEnter();
            
            // We push the background now and then manage it within each state
            // This hides doing complex logic in this base or within the pop states
            PanelBg =Services.UIManager.Push<Panel_GroupCreateBackground>();
            // The background stays pushed for the whole flow. Each step only changes its index
            // through SetState, and OnExit pops it.
            PanelBg.Initialise();
            // Wait for the panel action
            PanelBg.OnExitAction = OnExitPressed;
            
            // We need to match the NUX otherwise our graphics don't fit :)
            Localisation.Language language = Localisation.GetLanguage;
            // Only the Language field gets this replacement. Location below is taken from the
            // unreplaced Localisation.GetLanguage.
            if (language == Localisation.Language.USEnglish)
            {
                // The NUX flow doesn't allow for USEnglish, so if it is USEnglish then replace with English
                // If it's not left as-is
                language = Localisation.Language.English;
            }
            
            // At worst we default into the user location and language. Note, USEnglish and English will be replaced by NUX default
            GroupData data = new GroupData
            {
                Language = language,
                Location = Localisation.GetLanguageFlag(Localisation.GetLanguage),
            };
            
            // One instance is shared by reference with every step state. Steps write their input
            // straight into NewGroupData, so going back keeps earlier answers.
            StateData = new CreateStateData
            {
                OnNextAction = OnNextState,
                OnBackAction = OnBackState,
                OnCreateGroup = OnCreateGroup,
                NewGroupData = data
            };
            
            // Starting from None, this pushes the Name step. It has to run after StateData is
            // built, because SetState writes StateData.AnimateForward.
            OnNextState();
        }
        
        protected override void OnExit()
        {
            base.OnExit();
            
            // Matches the background pushed in OnEnter.
            Services.UIManager.Pop<Panel_GroupCreateBackground>(true);
        }
        
        /// <summary>
        /// Request to purchase the group (if allowed). Then request the SFS to create the group.
        /// We don't wait on this task. This will enqueue the create request
        /// It will display the popup if the group is created successfully.
        /// </summary>
        private void OnCreateGroup()
        {
            // Not awaited, so the press returns at once. Results and errors are shown from inside
            // CreateGroup.
            CreateGroup(StateData.NewGroupData).Forget();
        }

        #region Group State Management

        /// <summary>
        /// This manages the transition from one state to the next. The
        /// Pop has a transition set with the state specified.
        /// </summary>
        private void OnNextState()
        {
            // Overview is the last step, so Next does nothing there. Creation only starts through
            // OnCreateGroup.
            switch (CurrentState)
            {
                case CreationState.None:
                    SetState(CreationState.Name);
                    break;
                case CreationState.Name:
                    SetState(CreationState.Description);
                    break;
                case CreationState.Description:
                    SetState(CreationState.Language);
                    break;
                case CreationState.Language:
                    SetState(CreationState.Interests);
                    break;
                case CreationState.Interests:
                    SetState(CreationState.Options);
                    break;
                case CreationState.Options:
                    SetState(CreationState.Overview);
                    break;
                case CreationState.Overview:
                    break;
            }
        }

        private void OnBackState()
        {
            // None has no case, so Back before the first step is pushed does nothing. Back on Name
            // leaves the flow the same way as the exit button.
            switch (CurrentState)
            {
                case CreationState.Name:
                    OnExitPressed();
                    break;
                case CreationState.Description:
                    SetState(CreationState.Name, false);
                    break;
                case CreationState.Language:
                    SetState(CreationState.Description, false);
                    break;
                case CreationState.Interests:
                    SetState(CreationState.Language, false);
                    break;
                case CreationState.Options:
                    SetState(CreationState.Interests, false);
                    break;
                case CreationState.Overview:
                    SetState(CreationState.Options, false);
                    break;
            }
        }
        
        /// <summary>
        /// Every call pushes a new step state, even when going back. The background index is the
        /// enum position minus one, from Name = 0 to Overview = 5.
        /// </summary>
        private void SetState(CreationState state, bool forward = true)
        {
            // Set before the push, because the step states read it in OnResume to choose their
            // slide direction.
            StateData.AnimateForward = forward;
            switch (state)
            {
                case CreationState.Name:
                    CurrentState = CreationState.Name;
                    PanelBg.SetCurrentIndex(0);
                    m_StateMachine.Push<State_GroupCreateName>(StateData);
                    break;
                case CreationState.Description:
                    PanelBg.SetCurrentIndex(1);
                    CurrentState = CreationState.Description;
                    m_StateMachine.Push<State_GroupCreateDescription>(StateData);
                    break;
                case CreationState.Language:
                    PanelBg.SetCurrentIndex(2);
                    CurrentState = CreationState.Language;
                    m_StateMachine.Push<State_GroupCreateLanguage>(StateData);
                    break;
                case CreationState.Interests:
                    PanelBg.SetCurrentIndex(3);
                    CurrentState = CreationState.Interests;
                    m_StateMachine.Push<State_GroupCreateInterests>(StateData);
                    break;
                case CreationState.Options:
                    PanelBg.SetCurrentIndex(4);
                    CurrentState = CreationState.Options;
                    m_StateMachine.Push<State_GroupCreateOptions>(StateData);
                    break;
                case CreationState.Overview:
                    PanelBg.SetCurrentIndex(5);
                    CurrentState = CreationState.Overview;
                    m_StateMachine.Push<State_GroupCreateOverview>(StateData);
                    break;
            }
        }

        #endregion
        
        
        /// <summary>
        /// Exit the state
        /// </summary>
        private void OnExitPressed()
        {
            // On the first step only the name can have been entered, so it closes without asking.
            // Later steps ask for confirmation first.
            if (CurrentState == CreationState.Name)
            {
                CloseState();
            }
            else
            {
                // we've progressed through the UI, check to see that they want to exit the entire flow
                GroupData.DisplayPopup( PopupDataFactory.eButtonType.NoYes , LocalisationKeys.GroupsExitCreate, CloseState);
            }
        }
        
        /// <summary>
        /// Pop out of the current state
        /// </summary>
        private void CloseState()
        {
            // Popping this state runs OnExit, which also pops the background.
            m_OwningManager.PopExact<State_GroupCreateBase>();
        }

        #region Create Group

        /// <summary>
        /// Request to the SFS server to create a new group. If successful the panel will display.
        /// </summary>
        /// <param name="data"></param>
        private async UniTask CreateGroup(GroupData data)
        {
            // With null data, both the purchase prompt and the server request are skipped.
            bool request = data != null;
            if (request)
            {
                // by default we shouldn't have a purchasable group - but just in case remote config
                // update the panels cost for this group 
                request = await ShowPurchaseController();
            }
            
            // False here means the user declined, funds were short or the config is off. No server
            // request is made and the flow stays on the current step.
            if (request)
            {
                // We've now got the purchase
                GroupManager.CreateState status = await Services.GroupManager.CreateGroup(data);
                // Each rejection resets or clears the offending field first, then returns to that
                // step with a backward animation, then shows the error.
                switch (status)
                {
                    case GroupManager.CreateState.Success:
                        // We do not await this, useful for the caller so that they can refresh script on group creation
                        OnCreateGroupComplete().Forget();
                        break;
                    // No step change here; the user stays on the current screen.
                    case GroupManager.CreateState.InvalidFunds:
                        // Shouldn't happen as we do the request before purchasing.
                        GroupData.DisplayErrorPopup(LocalisationKeys.InsufficientFunds, Services.GroupManager.LastErrorMessage);
                        break;
                    case GroupManager.CreateState.InvalidGroupName:
                        // Wipe out the name as it's invalid and transition to the name screen.
                        // This will check to see if name is not there, then display uniqueness, length etc
                        StateData.NewGroupData.Name = string.Empty;
                        // The name was cleared just before, so the Name step finds it empty
                        // (NameEmpty) and Next stays disabled until a new name is typed.
                        SetState(CreationState.Name, false);
                        GroupData.DisplayErrorPopup(LocalisationKeys.GroupsGroupNameCheckAvailability, Services.GroupManager.LastErrorMessage);
                        break;
                    case GroupManager.CreateState.InvalidGroupDescription:
                        // Wipe out the description as it's invalid and transition to the screen.
                        // This will check to see if description is not there, then display uniqueness, etc
                        StateData.NewGroupData.Description = string.Empty;
                        // The description was cleared just before, so the Description step shows
                        // it empty with Next disabled.
                        SetState(CreationState.Description, false);
                        GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Services.GroupManager.LastErrorMessage);
                        break;
                    case GroupManager.CreateState.InvalidPrivacy:
                        // Change the group to open and transition to the options
                        StateData.NewGroupData.Privacy = GroupData.PrivacyState.OPEN;
                        // Privacy was reset to OPEN just before, so the Options step shows the
                        // value the server can accept.
                        SetState(CreationState.Options, false);
                        GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Services.GroupManager.LastErrorMessage);
                        break;
                    case GroupManager.CreateState.InvalidAgeVerification:
                        // Change the group to open and transition to the options
                        StateData.NewGroupData.AgeVerified = GroupData.AgeVerifiedState.UNRESTRICTED;
                        SetState(CreationState.Options, false);
                        GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Services.GroupManager.LastErrorMessage);
                        break;
                    // Any other status stays on the current step and only shows the server
                    // message.
                    default:
                        GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Services.GroupManager.LastErrorMessage);
                        break;
                }
            }
        }

        /// <summary>
        /// Determine if the panel has remote config enabled to show the purchase panel; if so wait
        /// for the user to confirm their purchase
        /// </summary>
        /// <returns>Whether to continue with the verification</returns>
        private static async UniTask<bool> ShowPurchaseController()
        {
            GroupsConfig config = Services.GroupManager.Config;
            // A false return silently abandons the create request; no popup is shown from here.
            if (!config.IsEnabled)
            {
                // Although should never happen. This panel can never exist if the group feature isn't enabled 
                return false;
            }

            // Get the cost type
            ShopItem.Types.eCostType? costType = config.CreateConfig.GetCostType();
            if (costType == null)
            {
                // Should never happen, its not been set -> not enabled
                return false;
            }
            
            // We want to capture the user's confirmation from the Purchase Panel
            bool? purchaseGroup = null;
            // The callback is the only thing that sets purchaseGroup. The panel must invoke it on
            // every way out, or the wait below never ends.
            Panel_GroupPopup.ShowPurchase(LocalisationKeys.GroupsPurchaseGroup.Localise(), 
                string.Empty, costType.Value, config.CreateConfig.Cost,
                (purchased) =>
                {
                    purchaseGroup = purchased;
                }
            );

            // Polls once per frame until the panel reports the user's choice.
            await UniTask.WaitWhile(() => purchaseGroup == null);
            // Short-circuits, so a declined purchase never checks funds or shows the insufficient
            // funds panel.
            return purchaseGroup.Value && CanPurchaseGroup(config);
        }

        /// <summary>
        /// Confirms if the user has currency to purchase this group
        /// </summary>
        /// <param name="config">The groups configuration holding the cost type and amount</param>
        /// <returns>Returns True if they have the correct currency</returns>
        private static bool CanPurchaseGroup(GroupsConfig config)
        {
            // Reads the balance using the CostType property, while the panel shown below uses
            // GetCostType().
            long currency = Services.User.Currency.GetValue(config.CreateConfig.CostType);
            // Equal counts as enough: a cost of 500 with a balance of 500 passes, while 499 fails
            // and shows the panel below.
            if (currency >= config.CreateConfig.Cost)
            {
                // All good
                return true;
            }
            
            // Get the cost type
            ShopItem.Types.eCostType? costType = config.CreateConfig.GetCostType();
            if (costType != null)
            {
                // Should never happen as this is checked before
                InsufficientFunds.Show(config.CreateConfig.Cost, costType.Value, null, null);
            }
            
            return false;
        }

        /// <summary>
        /// Executed when we get confirmation the group has been created
        /// </summary>
        private async UniTask OnCreateGroupComplete()
        {
            // Notify the user it's complete, this will close all the create panels
            await DisplayNewGroupCreated( StateData.NewGroupData);
            
            // Request now to get the current group information
            Services.UIManager.PushSpinner(IdKey);
            // The spinner covers only this fetch. It is pushed and popped with the same key.
            bool request = await Services.GroupManager.GetCurrentGroup();
            Services.UIManager.PopSpinner(IdKey);

            // The metric is sent at most once, guarded by HasTriggeredMetric.
            if (request)
            {
                // So we have a group. Send the metric to let it know the group has been joined. The reason we use this as SFS does not tell
                // us this event.
                if (!Services.GARRAREXMetrics.HasTriggeredMetric("joined_group"))
                {
                    Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent("joined_group");
                }
            }
            else
            {
                GroupData.DisplayErrorPopup(LocalisationKeys.GenericError, Services.GroupManager.LastErrorMessage);
            }
        }
        
        #endregion
        
        /// <summary>
        /// Debug to display the group panel
        /// </summary>
        public static void TestDisplayNewGroupPopup()
        {
            // We should have a valid group at this point with the name
            DisplayNewGroupCreated(new GroupData
            {
                Name = "Test Group Name"
            }, true).Forget();
        }
        
        /// <summary>
        /// Displays the panel that the user has given a group a name and now has benefits etc
        /// </summary>
        private static async UniTask DisplayNewGroupCreated(GroupData groupData, bool force = false)
        {
            // A null group only logs an error; no popup is shown and the task completes at once.
            if(groupData == null)
            {
                LogService.LogError("Error: unable to display group reward `groupData == null`");
                return;
            }

            GroupsConfig.CreateRewardConfiguration rewardConfig = Services.GroupManager.Config.CreateRewardConfig;
            if (rewardConfig == null)
            {
                LogService.LogError("Error: reward config is missing `rewardConfig == null`");
                return;
            }
            
            // force skips the enabled flag, so TestDisplayNewGroupPopup can show the popup even
            // when the config disables it.
            if (!rewardConfig.IsEnabled && !force)
            {
                LogService.LogWarning("New Group Popup is disabled");
                return;
            }

            // Captured by the dismissal callback. The task below finishes only when the user
            // closes the award panel.
            bool flowComplete; // This will capture our callback from ultimate user dismissal
            // Rich-text bold: a name of "Test Group Name" becomes "<b>Test Group Name</b>".
            string textDisplayed = ZString.Format("<b>{0}</b>", groupData.Name);
            
            List<BaseClaimData> claimData = new List<BaseClaimData>();
            // The same URL is used for both images. An empty hex colour falls back to white
            // instead of being parsed.
            BaseClaimData.RewardUI image = new BaseClaimData.RewardUI()
            {
                TitleText = textDisplayed,
                MessageText = LocalisationKeys.GroupsCreateRewardTitle.Localise(),
                ImageURL = rewardConfig.ImageURL,
                BaseImageURL = rewardConfig.ImageURL,
                EffectColour = string.IsNullOrEmpty(rewardConfig.EffectHexColour) ? UnityEngine.Color.white : ColorExtension.FromHexString(rewardConfig.EffectHexColour),
                ImageDimension = 512
            };
            
            CustomClaimData claimDataCustom = new CustomClaimData(image, rewardConfig.BackgroundURL)
            {
                ShadowType = BaseClaimData.Shadow.Shadow,
            };
            claimData.Add(claimDataCustom);

            // This panel is pushed without being popped here; its own dismissal runs the callback.
            Panel_AwardItem awardPanel = Services.UIManager.Push<Panel_AwardItem>();
            awardPanel.Initialise(string.Empty,  claimData, 
                () =>
                {
                    // User has dismissed the popup
                    flowComplete = true;
                });
            
            // Wait until the action is complete
            flowComplete = false;
            await UniTask.WaitUntil(() => flowComplete);
        }
        
        /// <summary>
        /// Common data passed between states
        /// </summary>
        public class CreateStateData
        {
            /// <summary>
            /// Step states call these through AttemptInvoke and never change them. The base sets
            /// all three in OnEnter.
            /// </summary>
            public Action OnNextAction;
            public Action OnBackAction;
            public Action OnCreateGroup;
            public bool AnimateForward { get; set; }
            public GroupData NewGroupData { get; set; }
        }
    }
}
