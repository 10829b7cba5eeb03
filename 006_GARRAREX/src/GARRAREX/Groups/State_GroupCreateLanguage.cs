using System.Collections.Generic;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;

namespace GARRAREX.Groups
{
    /// <summary>
    /// Screen where the user defines the group language and location in the create
    /// group flow.
    /// </summary>
    public class State_GroupCreateLanguage : GameState
    {
        private const string IdKey = "State_GroupCreateLanguage";

        private Panel_GroupCreateLanguage Panel { get; set; }
        private Panel_GroupSelection PanelSelection { get; set; }
        private State_GroupCreateBase.CreateStateData StateData { get; set; }
        
        public State_GroupCreateLanguage()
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
            Panel = Services.UIManager.Push<Panel_GroupCreateLanguage>();
            Panel.OnBackAction = OnBackAction;
            Panel.OnNextAction = OnNextAction;
            Panel.OnInfoAction = OnInfoPressed;
            // Both selectors open a Panel_GroupSelection and write the choice straight into
            // NewGroupData.
            Panel.OnGroupLanguageAction = OnGroupLanguageSelected;
            Panel.OnGroupLocationAction = OnGroupLocationSelected;
            // On first entry these are the defaults set by the base from the player's own
            // language, so Next is usually enabled at once.
            Panel.SetLanguage(StateData.NewGroupData.Language);
            Panel.SetLocation(StateData.NewGroupData.Location);
            Panel.SetNextInteractive(IsValid());
        }

        /// <inheritdoc cref="GameState.OnExit"/>
        protected override void OnExit()
        {
            Services.UIManager.Pop<Panel_GroupCreateLanguage>();
        }
        
        /// <inheritdoc cref="GameState.OnSuspend"/>
        protected override void OnSuspend()
        {
            Panel.Hide(transition: false);
        }
        
        /// <inheritdoc cref="GameState.OnResume"/>
        protected override void OnResume()
        {
            Panel.Animation = StateData.AnimateForward ? Panel_GroupCreateBase.eAnimate.Right : Panel_GroupCreateBase.eAnimate.Left;
            Panel.Show();
        }
        
        private bool IsValid()
        {
            // None and NONE mean unset. Both the language and the location must be chosen before
            // Next is enabled.
            if (StateData.NewGroupData.Language == Localisation.Language.None)
            {
                return false;
            }

            if (StateData.NewGroupData.Location == eFlagNames.NONE)
            {
                return false;
            }
            
            // Note: We could do the check for no change here, but maybe better to remain flexible
            // as they then get a working create -> no point in wasting their time

            return true;
        }

        /// <summary>
        /// Called when the back button is pressed
        /// </summary>
        private void OnBackAction()
        {
            Panel.Animation = Panel_GroupCreateBase.eAnimate.Left;
            StateData.OnBackAction.AttemptInvoke();
        }
        
        /// <summary>
        /// Called when the next button is pressed
        /// </summary>
        private void OnNextAction()
        {
            Panel.Animation = Panel_GroupCreateBase.eAnimate.Right;
            StateData.OnNextAction.AttemptInvoke();
        }
        
        /// <summary>
        /// Show the NUX if the user pressed help
        /// </summary>
        private static void OnInfoPressed()
        {
            Services.NUXManager.OpenNUX(new[]
                    {
                        LocalisationKeys.GroupsCreateLanguageNux01.Localise()
                    });
        }

        #region Select Group Language
        
        /// <summary>
        /// Triggered to open the language selection panel
        /// </summary>
        private void OnGroupLanguageSelected()
        {
            // Get all languages available
            List<BaseData> languages = GroupData.GenerateLanguageData(StateData.NewGroupData.Language, Panel.FlagData, false);
            
            // Display the panel
            PanelSelection = Services.UIManager.Push<Panel_GroupSelection>();
            PanelSelection.SetTitle(LocalisationKeys.GroupsSelectGroupLanguage);
            // The method group resolves to the SelectionData overload below. The parameterless
            // overload only opens the panel.
            PanelSelection.Initialise(languages, OnGroupLanguageSelected);
        }

        /// <summary>
        /// Select the group language
        /// </summary>
        /// <param name="selected">The selection including the region</param>
        private void OnGroupLanguageSelected(SelectionData selected)
        {
            // Check the state type
            if (selected.Result is Localisation.Language language)
            {
                // Update the state data and the panel
                StateData.NewGroupData.Language = language;
                // Results that are not a Localisation.Language are ignored and leave the current
                // value unchanged.
                Panel.SetLanguage(language);
                Panel.SetNextInteractive(IsValid());
            }
        }
        #endregion

        #region Select Group Location

        /// <summary>
        /// Triggered to select the location selection panel
        /// </summary>
        private void OnGroupLocationSelected()
        {
            // Get all locations available
            List<BaseData> locations = GroupData.GenerateLocationData(StateData.NewGroupData.Location, Panel.FlagData, false);
            
            // Display the panel to capture region
            PanelSelection = Services.UIManager.Push<Panel_GroupSelection>();
            PanelSelection.SetTitle(LocalisationKeys.GroupsSelectGroupLocation);
            // Like the language picker, this resolves to the SelectionData overload, which stores
            // the chosen flag.
            PanelSelection.Initialise(locations, OnGroupLocationSelected);
        }

        /// <summary>
        /// Select the group location
        /// </summary>
        /// <param name="selected">The selection including the region</param>
        private void OnGroupLocationSelected(SelectionData selected)
        {
            // Check the state type
            if (selected.Result is eFlagNames region)
            {
                // Update the state data and the panel
                StateData.NewGroupData.Location = region;
                // Results that are not an eFlagNames value are ignored.
                Panel.SetLocation(region);
                Panel.SetNextInteractive(IsValid());
            }
        }
        #endregion
    }
}
