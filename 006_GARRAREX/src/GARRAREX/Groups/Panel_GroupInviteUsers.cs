/*
 * Popup offering two choices, invite a user or add by friend code, which closes itself on outside
 * input. OnBeforeShow scales and fades the popup in and, 100 ms later, turns on the checks in
 * LateUpdate. From then on, any scroll-wheel movement, or a key, mouse button or touch that is not
 * over the popup's own UI, raises OnCloseAction. The two button presses only raise their action
 * fields.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;

#endregion

namespace GARRAREX.Groups
{
    public class Panel_GroupInviteUsers : Panel
    {
        #region Constants

        private const float PANEL_ANIMATE_IN = 0.25f;
        private const float PANEL_ANIMATE_OUT = 0.25f;
        
        #endregion
        
        #region Enums, Structs, Delegates & Events

        /// <summary>
        /// Pairs a button's canvas group and rect. SetInteractive only sets alpha to 1 or 0.5 and
        /// does not block input.
        /// </summary>
        [Serializable]
        public struct InviteButton
        {
            [SerializeField] private CanvasGroup m_CanvasGroup;
            [SerializeField] private RectTransform m_RectTransform;

            public RectTransform RectT => m_RectTransform;

            public void SetInteractive(bool interactive)
            {
                m_CanvasGroup.alpha = interactive ? 1f : 0.5f;
            }
        }

        #endregion

        #region Inspector Variables

        [Header("Buttons"), SerializeField] 
        private InviteButton m_BtnInvite;
        [SerializeField] private InviteButton m_BtnFriendCode;
        
        [Header("Animation"), SerializeField] 
        private Transform AnimateTransform;
        [SerializeField] private CanvasGroup AnimateCanvas;
        #endregion

        #region Properties & Variables

        public InviteButton BtnInvite => m_BtnInvite;
        public InviteButton BtnFriendCode => m_BtnFriendCode;
        /// <summary>
        /// The pointer data and the result list are reused on every hit test, so LateUpdate does
        /// not allocate each frame.
        /// </summary>
        private PointerEventData m_PointerEventData;
        private readonly List<RaycastResult> m_Results = new List<RaycastResult>(10);
        private bool CheckForInput { get; set; }
        #endregion

        #region Unity Methods

        protected override void OnDestroy()
        {
            base.OnDestroy();
            DOTween.Kill(AnimateTransform);
            DOTween.Kill(AnimateCanvas);
            // Tweens are killed by target for the transform, the canvas and this panel, so none
            // keeps running on destroyed objects.
            DOTween.Kill(this);
        }

        private async UniTask EnableInputCheck()
        {
            // Until this 100 ms delay ends, LateUpdate ignores all input, so nothing arriving
            // right after showing can close the popup.
            await UniTask.Delay(TimeSpan.FromMilliseconds(100));
            CheckForInput = true;
        }
        
        private void LateUpdate()
        {
            if (!CheckForInput)
            {
                return;
            }
            
            if (UnityEngine.Input.GetAxis("Mouse ScrollWheel") != 0f)
            {
                // Scrolling closes without a hit test, and the key and touch checks below still
                // run in the same frame.
                OnCloseAction.AttemptInvoke();
            }
        
            if (!UnityEngine.Input.anyKeyDown && UnityEngine.Input.touchCount <= 0)
            {
                return;
            }

            // Key presses, clicks and touches count as outside unless the UI hit at the mouse
            // position lies under AnimateTransform.
            if (!IsPositionOverUnityUIObject(UnityEngine.Input.mousePosition))
            {
                OnCloseAction.AttemptInvoke();
            }
        }
        #endregion

        private bool IsPositionOverUnityUIObject(Vector2 position) 
        {
            var current = EventSystem.current;
            
            if (m_PointerEventData == null)
            {
                // Built once for the EventSystem that is current at the first call, and reused
                // afterwards.
                m_PointerEventData = new PointerEventData(current);
            }
            
            m_PointerEventData.Reset();
            m_PointerEventData.position = position;

            m_Results.Clear();
            
            current.RaycastAll(m_PointerEventData, m_Results);

            for (var i = 0; i < m_Results.Count; i++)
            {
                // IsChildOf also returns true for AnimateTransform itself, so a hit on the popup
                // root counts as inside.
                if (m_Results[i].gameObject.transform.IsChildOf(AnimateTransform))
                {
                    return true;
                }
            }

            return false;
        }
        

        #region Base Class Methods

        protected override void OnBeforeShow(bool showAnimation)
        {
            // Without the show animation, this returns before EnableInputCheck, so the
            // outside-input checks stay off.
            if (!showAnimation)
            {
                return;
            }

            AnimateTransform.localScale = Vector3.zero;
            AnimateTransform.DOScale(Vector3.one, PANEL_ANIMATE_IN)
                            .SetEase(Ease.OutBack);
                
            AnimateCanvas.alpha = 0f;
            AnimateCanvas.DOFade(1f, PANEL_ANIMATE_IN);
            
            EnableInputCheck().Forget();
        }
        
        #endregion
        
        #region Event Handling

        #endregion

        #region Buttons

        public Action OnCloseAction;
        public Action OnFriendCodeAction;
        public void OnFriendCodePressed()
        {
            OnFriendCodeAction.AttemptInvoke(); 
        }
        
        public Action OnInviteUserAction;
        public void OnInviteUserPressed()
        {
            OnInviteUserAction.AttemptInvoke();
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
