/*
 * Step panel for the group options: private, requires approval and age verified. Each option's
 * state is simply whether its tick object is active, so the properties read activeSelf and the
 * press handlers flip it. Making a group private clears approval and dims that option, and while
 * the group is private, pressing approval shows a tooltip instead. Press handlers raise
 * OnOptionsAction after a change; the Set methods do not.
 */
using System;
using BrunoMikoski.AnimationSequencer;
using DG.Tweening;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.Groups
{
    public class Panel_GroupCreateOptions : Panel_GroupCreateBase
    {
        #region Enums, Structs, Delegates & Events

        #endregion

        #region Inspector Variables

        [Header("Private Options"), SerializeField] 
        private GameObject m_PrivateTick;

        [Header("Requires Approval"), SerializeField]
        private RectTransform m_ApproveRect;
        [SerializeField] private CanvasGroup m_ApproveCanvas;
        [SerializeField] private GameObject m_ApproveTick;
        
        [Header("Age Verified"), SerializeField] 
        private GameObject m_AgeVerified;
        [SerializeField] private GameObject m_AgeVerifiedTick;

        #endregion

        #region Properties & Variables
        
        public bool IsPrivateGroup => m_PrivateTick.activeSelf;
        public bool IsApprovalRequired => m_ApproveTick.activeSelf;
        public bool IsAgeVerified => m_AgeVerifiedTick.activeSelf;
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

        public void SetPrivateOption(bool active)
        {
            // Only the tick changes here. Unlike OnPrivatePressed, this leaves the approval tick
            // and its alpha as they are.
            m_PrivateTick.SetActive(active);
        }
        
        public void SetApprovalOption(bool active)
        {
            m_ApproveTick.SetActive(active);
        }
        
        /// <summary>
        /// Shows or hides the whole age verified option; its tick is set separately through
        /// SetAgeVerified.
        /// </summary>
        public void ShowAgeVerifiedOption(bool active)
        {
            m_AgeVerified.SetActive(active);
        }

        public void SetAgeVerified(GroupData.AgeVerifiedState state)
        {
            // The tick is on only for RESTRICTED, and every other state clears it.
            m_AgeVerifiedTick.SetActive(state == GroupData.AgeVerifiedState.RESTRICTED);
        }
        public Action OnOptionsAction;
        public void OnPrivatePressed()
        {
            m_PrivateTick.SetActive(!IsPrivateGroup);

            if (IsApprovalRequired)
            {
                m_ApproveTick.SetActive(false);
            }
            
            // Alpha 0.5 dims the approval option while the group is private. Turning private off
            // restores it to 1 but leaves approval unticked.
            m_ApproveCanvas.alpha = IsPrivateGroup ? 0.5f : 1f;
            OnOptionsAction.AttemptInvoke();
        }
        
        public void OnApprovalPressed()
        {
            // While private, this shows a text tooltip at the approval rect and returns without
            // changing the tick or raising OnOptionsAction.
            if (IsPrivateGroup)
            {
                Panel_TextTooltip.Spawn(m_ApproveRect, this, string.Empty, 
                                        LocalisationKeys.GroupsApprovalRequiredTooltip);
                return;
            }
            
            m_ApproveTick.SetActive(!IsApprovalRequired);
            OnOptionsAction.AttemptInvoke();
        }
        
        public void OnAgeVerifiedPressed()
        {
            m_AgeVerifiedTick.SetActive(!IsAgeVerified);
            OnOptionsAction.AttemptInvoke();
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
