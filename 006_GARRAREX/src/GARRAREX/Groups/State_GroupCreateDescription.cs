/*
 * Drives the description step of the group creation flow. It pushes a description panel, copies
 * every edit into the shared CreateStateData owned by State_GroupCreateBase, and enables Next only
 * while the text passes validation. Back and Next set the slide direction, then hand control to
 * the base's callbacks, which push the neighbouring step. On resume the panel is refilled from the
 * shared data. So a description the base cleared after a server rejection shows up empty, with
 * Next disabled.
 */
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Groups
{
    /// <summary>
    /// Screen where the user defines the description for the group in the create
    /// group flow.
    /// </summary>
    public class State_GroupCreateDescription : GameState
    {
        private const string IdKey = "State_GroupCreateDescription";

        private Panel_GroupCreateDescription Panel { get; set; }
        /// <summary>
        /// The same instance is shared with every step and holds the group being built, so writes
        /// here are seen by the overview step and by the create request.
        /// </summary>
        private State_GroupCreateBase.CreateStateData StateData { get; set; }
        private GroupsConfig Config { get; set; }
        #region Valid
        
        /// <summary>
        /// Flag to indicate if the current description is valid
        /// </summary>
        private enum eIsValid
        {
            /// <summary>
            /// Listed in the order IsValid checks them and the first failing rule is returned; this
            /// state only compares the result with Valid.
            /// </summary>
            DescriptionEmpty,
            DescriptionLength,
            DescriptionNotValid,
            Valid
        }
        #endregion
        
        public State_GroupCreateDescription()
        {
            Id = IdKey;
        }
        
        /// <inheritdoc cref="GameState.AttachData"/>
        public override void AttachData(object obj)
        {
            if (obj is State_GroupCreateBase.CreateStateData state)
            {
                StateData = state;
            }
        }
        
        /// <inheritdoc cref="GameState.OnEnter"/>
        protected override void OnEnter()
        {
            // Config must be set and the panel initialised before IsValid runs, because validation
            // reads both the length limits and the panel's character check.
            Config = Services.GroupManager.Config;
            
            Panel = Services.UIManager.Push<Panel_GroupCreateDescription>();
            Panel.Initialise(Config);
            Panel.SetNextInteractive(IsValid() == eIsValid.Valid);

            // Set the user interactions
            Panel.OnDescriptionAction = OnDescriptionAction;
            Panel.OnBackAction = OnBackAction;
            Panel.OnNextAction = OnNextAction;
            Panel.OnInfoAction = OnInfoAction;
        }

        /// <inheritdoc cref="GameState.OnExit"/>
        protected override void OnExit()
        {
            Services.UIManager.Pop<Panel_GroupCreateDescription>();
        }
        
        protected override void OnSuspend()
        {
            Panel.Hide(transition: false);
        }
        
        protected override void OnResume()
        {
            // AnimateForward is set by the base's SetState before each push, so the panel slides
            // in from the side the user came from.
            Panel.Animation = StateData.AnimateForward ? Panel_GroupCreateBase.eAnimate.Right : Panel_GroupCreateBase.eAnimate.Left;
            Panel.SetDescription(StateData.NewGroupData.Description);
            Panel.SetNextInteractive(IsValid() == eIsValid.Valid);
            Panel.Show();
        }

        #region Validate Description

        /// <summary>
        /// Get the description form validation
        /// </summary>
        /// <returns></returns>
        private eIsValid IsValid()
        {
            // Validate the description is empty
            if (string.IsNullOrEmpty(StateData.NewGroupData.Description))
            {
                return eIsValid.DescriptionEmpty;
            }
            
            // Validate the min count
            if (StateData.NewGroupData.Description.Length <= Config.DescriptionLimits.MinCount)
            {
                return eIsValid.DescriptionLength;
            }
            
            // Validate the character type
            if (!Panel.IsDescriptionValid)
            {
                return eIsValid.DescriptionNotValid;
            }

            return eIsValid.Valid;
        }
        
        #endregion
        
        private void OnDescriptionAction(string description)
        {
            // Stored on every change the panel reports, so the text survives moving between steps
            // without a separate save.
            StateData.NewGroupData.Description = description;
            Panel.SetNextInteractive(IsValid() == eIsValid.Valid);
        }

        private void OnBackAction()
        {
            Panel.Animation = Panel_GroupCreateBase.eAnimate.Left;
            // The base chooses the target; from this step it goes back to the name step.
            StateData.OnBackAction.AttemptInvoke();
        }
        
        private void OnNextAction()
        {
            Panel.Animation = Panel_GroupCreateBase.eAnimate.Right;
            StateData.OnNextAction.AttemptInvoke();
        }
        
        private static void OnInfoAction()
        {
            Services.NUXManager.OpenNUX(new[]
            {
                LocalisationKeys.GroupsCreateDescriptionNux01.Localise()
            });
        }
    }
}
