/*
 * Step panel for the group name. Initialise configures a GroupInputField with the config's name
 * limits, two localisation keys and a callback that passes every value on to OnNameAction.
 * Validity and availability are read straight from the field, so they reflect its latest state.
 */
using System;
using BrunoMikoski.AnimationSequencer;
using DG.Tweening;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.Groups
{
    public class Panel_GroupCreateName : Panel_GroupCreateBase
    {
        #region Enums, Structs, Delegates & Events

        #endregion

        #region Inspector Variables
        
        [Header("Name Input"), SerializeField] 
        private GroupInputField m_NameInputField;
        #endregion

        #region Properties & Variables

        #endregion

        #region Unity Methods

        #endregion

        #region Base Class Methods

        #endregion
        
        #region Event Handling

        #endregion

        #region Buttons

        #endregion

        #region UI Methods

        #endregion

        #region Public Methods

        public Action<string> OnNameAction;
        public bool IsNameValid => m_NameInputField.IsInputValid;
        /// <summary>
        /// Read from the field on each access; this panel does not run the availability check
        /// itself.
        /// </summary>
        public bool IsNameAvailable => m_NameInputField.IsNameAvailable;

        public void Initialise(GroupsConfig config)
        {
            m_NameInputField.SetInputLimits(config.NameLimits);
            m_NameInputField.SiftErrorKey = LocalisationKeys.GroupsGroupNameSiftError;
            m_NameInputField.CheckNameKey = LocalisationKeys.GroupsGroupNameCheckAvailability;
            m_NameInputField.SetCallback(OnNameCallback);
        }

        public void SetName(string value)
        {
            // Returns early when the field already holds value, so echoing a reported value back
            // does not write the field again.
            if (m_NameInputField.InputValue == value)
            {
                return;
            }
            
            m_NameInputField.SetInputValue(value);
        }

        private void OnNameCallback(string value)
        {
            OnNameAction.AttemptInvoke(value);
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
