/*
 * Step panel for the group description. It configures a GroupInputField from the groups config and
 * passes every value the field reports on to OnDescriptionAction. Initialise has to run before
 * edits are reported, since it is what registers the callback.
 */
#region Using Directives

using System;
using BrunoMikoski.AnimationSequencer;
using DG.Tweening;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using UnityEngine;

#endregion

namespace GARRAREX.Groups
{
    public class Panel_GroupCreateDescription : Panel_GroupCreateBase
    {
        #region Enums, Structs, Delegates & Events

        #endregion

        #region Inspector Variables
        
        [Header("Description Input"), SerializeField] 
        private GroupInputField m_DescriptionInputField;
        #endregion

        #region Properties & Variables

        /// <summary>
        /// Validity is read from the input field on each access, so it always matches the field's
        /// current text.
        /// </summary>
        public bool IsDescriptionValid => m_DescriptionInputField.IsInputValid;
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

        public Action<string> OnDescriptionAction;
        
        public void Initialise(GroupsConfig config)
        {
            m_DescriptionInputField.SetInputLimits(config.DescriptionLimits);
            m_DescriptionInputField.SiftErrorKey = LocalisationKeys.GroupsInputSiftError;
            m_DescriptionInputField.SetCallback(OnDescriptionCallback);
        }

        public void SetDescription(string value)
        {
            // An equal value returns early, so pushing back the value the callback just reported
            // does not write the field again.
            if (m_DescriptionInputField.InputValue == value)
            {
                return;
            }
            
            m_DescriptionInputField.SetInputValue(value);
        }

        private void OnDescriptionCallback(string value)
        {
            OnDescriptionAction.AttemptInvoke(value);
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
