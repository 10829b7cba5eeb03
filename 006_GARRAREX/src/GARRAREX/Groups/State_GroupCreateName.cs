/*
 * Drives the name step, the first screen of the group creation flow. It pushes a name panel and
 * writes each edit into the shared CreateStateData. Next is enabled only once the name is
 * non-empty, long enough, passes the panel's character check and is reported available by the
 * panel. Only Next and help are wired here. Leaving from this screen goes through the base's
 * background exit, which closes without a confirmation popup while the current step is the name
 * step.
 */
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Groups
{
    /// <summary>
    /// Screen where the user defines the name for the group in the create
    /// group flow.
    /// </summary>
    public class State_GroupCreateName : GameState
    {
        private const string IdKey = "State_GroupCreateName";

        private Panel_GroupCreateName Panel { get; set; }
        private State_GroupCreateBase.CreateStateData StateData { get; set; }
        private GroupsConfig Config { get; set; }

        #region Valid
        
        /// <summary>
        /// Flag to indicate if the current name is valid
        /// </summary>
        private enum eIsValid
        {
            /// <summary>
            /// IsValid checks these in this order and returns the first rule that fails; only Valid
            /// enables Next.
            /// </summary>
            NameEmpty,
            NameLength,
            NameNotValid,
            NameNotAvailable,
            Valid
        }
        #endregion
        
        public State_GroupCreateName()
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
            // IsValid reads both Config and the initialised panel, so both must be ready before
            // the first SetNextInteractive call.
            Config = Services.GroupManager.Config;
            
            Panel = Services.UIManager.Push<Panel_GroupCreateName>();
            Panel.Initialise(Config);
            Panel.SetNextInteractive(IsValid() == eIsValid.Valid);

            // Set the user interactions
            Panel.OnNameAction = OnNameAction;
            Panel.OnNextAction = OnNextAction;
            Panel.OnInfoAction = OnInfoAction;
        }

        /// <inheritdoc cref="GameState.OnExit"/>
        protected override void OnExit()
        {
            Services.UIManager.Pop<Panel_GroupCreateName>();
        }
        
        protected override void OnSuspend()
        {
            Panel.Hide(transition: false);
        }

        protected override void OnResume()
        {
            Panel.Animation = StateData.AnimateForward ? Panel_GroupCreateBase.eAnimate.Right : Panel_GroupCreateBase.eAnimate.Left;
            // Refilled from shared data because the base clears the name and returns here when the
            // server rejects it; an empty name then gives NameEmpty and Next stays disabled.
            Panel.SetName(StateData.NewGroupData.Name);
            Panel.SetNextInteractive(IsValid() == eIsValid.Valid);
            Panel.Show();
        }
        
        #region Validate Name

        /// <summary>
        /// Get form validation
        /// </summary>
        /// <returns></returns>
        private eIsValid IsValid()
        {
            // Validate the name is empty
            if (string.IsNullOrEmpty(StateData.NewGroupData.Name))
            {
                return eIsValid.NameEmpty;
            }
            
            // Validate the char count
            if (StateData.NewGroupData.Name.Length < Config.NameLimits.MinCount)
            {
                return eIsValid.NameLength;
            }
            
            // Validate the character type
            if (!Panel.IsNameValid)
            {
                return eIsValid.NameNotValid;
            }
            
            // Validate that the name is available
            if (!Panel.IsNameAvailable)
            {
                return eIsValid.NameNotAvailable;
            }

            return eIsValid.Valid;
        }
        
        #endregion
        
        private void OnNameAction(string name)
        {
            // Validation reruns on each change the panel reports, so Next tracks the current text.
            StateData.NewGroupData.Name = name;
            Panel.SetNextInteractive(IsValid() == eIsValid.Valid);
        }

        private void OnNextAction()
        {
            Panel.Animation = Panel_GroupCreateBase.eAnimate.Right;
            StateData.OnNextAction.AttemptInvoke();
        }
        
        private static void OnInfoAction()
        {
            // Three help pages, shown in this order.
            Services.NUXManager.OpenNUX(new[]
            {
                LocalisationKeys.GroupsCreateNameNux01.Localise(),
                LocalisationKeys.GroupsCreateNameNux02.Localise(),
                LocalisationKeys.GroupsCreateNameNux03.Localise()
            });
        }
    }
}
