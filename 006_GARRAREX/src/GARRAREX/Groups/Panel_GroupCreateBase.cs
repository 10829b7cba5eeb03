/*
 * Base class for the create-group step panels. It forwards the Next, Back and Info buttons to
 * action fields set by the owner, and lets the owner turn the Next button on or off. Subclasses
 * add their own inputs and callbacks on top of this.
 */
#region Using Directives

using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

#endregion

namespace GARRAREX.Groups
{
    public class Panel_GroupCreateBase : Panel
    {
        #region Enums, Structs, Delegates & Events

        public enum eAnimate
        {
            Left,
            Right
        }
        
        #endregion

        #region Inspector Variables
        
        [Header("Panel Rect"), SerializeField] 
        private RectTransform PanelRectTransform;
        [SerializeField] private Transform PanelTransform;
        
        [Header("Buttons"), SerializeField] 
        private GARRAREXButton BtnNext;
        #endregion

        #region Properties & Variables

        /// <summary>
        /// Animation direction for the panel; this class only stores it.
        /// </summary>
        public eAnimate Animation { get; set; }
        private Sequence AnimationSequence { get; set; }
        #endregion

        #region Unity Methods

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Kills the tweens on AnimationSequence so none keeps running after the panel is
            // destroyed.
            DOTween.Kill(AnimationSequence);
        }

        #endregion

        #region Base Class Methods

        #endregion
        
        #region Event Handling

        #endregion

        #region Buttons
        public void SetNextInteractive(bool active)
        {
            BtnNext.interactable = active;
        }

        /// <summary>
        /// Raised by OnNextPressed; each action field here is raised by exactly one press handler.
        /// </summary>
        public Action OnNextAction;
        public void OnBackPressed()
        {
            OnBackAction.AttemptInvoke();
        }

        public Action OnBackAction;
        public void OnNextPressed()
        {
            OnNextAction.AttemptInvoke();
        }

        public Action OnInfoAction;
        public void OnInfoPressed()
        {
            OnInfoAction.AttemptInvoke();
        }

        #endregion

        #region UI Methods

        #endregion

        #region Public Methods
        
        #endregion

        #region Private Methods

        #endregion
    }
}
