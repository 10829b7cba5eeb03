using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Groups
{
    /// <summary>
    /// Screen where the user defines the group interests for the group in the create
    /// group flow.
    /// </summary>
    public class State_GroupCreateInterests : GameState
    {
        private const string IdKey = "State_GroupCreateInterests";

        private Panel_GroupCreateInterests Panel { get; set; }
        private Panel_GroupSelection PanelSelection { get; set; }
        private State_GroupCreateBase.CreateStateData StateData { get; set; }
        
        #region Flags

        /// <summary>
        /// Three interest slots. The exclusion list holds the other two, hence a capacity of
        /// InterestsMaxCount - 1.
        /// </summary>
        private const int InterestsMaxCount = 3;
        #endregion
        
        public State_GroupCreateInterests()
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
            Panel = Services.UIManager.Push<Panel_GroupCreateInterests>();
            Panel.OnBackAction = OnBackAction;
            Panel.OnNextAction = OnNextAction;
            Panel.OnInfoAction = OnInfoPressed;
            Panel.OnGroupInterestAction = OnInterestSelected;
            // Loads the slots saved from any earlier visit to this step.
            Panel.SetInterest(StateData.NewGroupData.Interests);
            Panel.SetNextInteractive(IsValid());
        }

        /// <inheritdoc cref="GameState.OnExit"/>
        protected override void OnExit()
        {
            Services.UIManager.Pop<Panel_GroupCreateInterests>();
        }
        
        /// <inheritdoc cref="GameState.OnSuspend"/>
        protected override void OnSuspend()
        {
            Panel.Hide(transition: false);
        }
        
        /// <inheritdoc cref="GameState.OnResume"/>
        protected override void OnResume()
        {
            // The interests are not reloaded here; the panel is refreshed on each selection
            // instead.
            Panel.Animation = StateData.AnimateForward ? Panel_GroupCreateBase.eAnimate.Right : Panel_GroupCreateBase.eAnimate.Left;
            Panel.Show();
        }
        
        /// <summary>
        /// Every slot must be filled: [A, B, NONE] fails. All returns true for an empty list.
        /// </summary>
        private bool IsValid() => StateData.NewGroupData.Interests.All(interest => interest != eInterests.NONE);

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
                        LocalisationKeys.GroupsCreateInterestsNux01.Localise()
                    });
        }

        #region Select Interests
        
        /// <summary>
        /// Triggered when the selection panel has been updated
        /// </summary>
        /// <param name="index">The index that has been updated</param>
        private void OnInterestSelected(int index)
        {
            // Build a list of the current interest exclusions - prevents the user from selecting duplicates
            List<eInterests> exclusions = new List<eInterests>(InterestsMaxCount-1);
            
            // The current interest (must always be fetched from the `StateData.NewGroupData.Interests` directly as the local copy can change).
            eInterests currentInterest = StateData.NewGroupData.Interests[index];
            
            // Add all exception, this makes a copy of StateData as that may change whilst the panel is active
            exclusions.AddRange(StateData.NewGroupData.Interests.Where((t, i) => i != index));
            
            // Generate the available options
            List<BaseData> interests =GroupData.GenerateInterestData(currentInterest, exclusions, false);
            
            // Display the panel and return the selected state - this may be a copy than from the original action.
            PanelSelection = Services.UIManager.Push<Panel_GroupSelection>();
            // The exclusions are the other slots. With slots [A, B, NONE] and index 1, they are
            // [A, NONE], so A cannot be picked twice.
            PanelSelection.SetTitle(LocalisationKeys.GroupsSelectGroupInterest);
            // The index is captured by the lambda, so the choice is written back to the slot that
            // was opened.
            PanelSelection.Initialise(interests, selected2 => OnGroupInterestSelected(index, selected2));
        }
        
        /// <summary>
        /// Select the group interest
        /// </summary>
        /// <param name="index">The index that has been updated</param>
        /// <param name="selected">The selection including the interest</param>
        private void OnGroupInterestSelected(int index, SelectionData selected)
        {
            // Check the state type
            if (selected.Result is eInterests interest)
            {
                // Update the state data and the panel
                StateData.NewGroupData.Interests[index] = interest;
                // The slot is written first so the panel and IsValid both see the new value.
                Panel.SetInterest(StateData.NewGroupData.Interests);
                Panel.SetNextInteractive(IsValid());
            }
        }
        #endregion
    }
}
