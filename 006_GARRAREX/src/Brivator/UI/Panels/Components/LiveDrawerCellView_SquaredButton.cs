/*
 * Draws one square drawer button from a data cell and stays in sync by subscribing to that cell's
 * refresh event. Refresh maps the dot, label, visibility, interactability, tint and pending
 * animation onto the UI. The shake animation plays once per request because the flag is cleared
 * after use. OnDestroy stops tweens and unsubscribes so the data cell no longer holds a callback
 * to this view.
 */
using Cysharp.Text;
using DG.Tweening;
using GARRAREX.UI.Components;
using TMPro;
using UnityEngine;

namespace Brivator.UI.Panels.Components
{
    public class LiveDrawerCellView_SquaredButton : LiveDrawerView
    {
        private const string GO_NAME_PREFIX = "cell_{0}";

        /// <summary>
        /// Multiplied into the tint when selected. For example, a white icon becomes (0, 1, 0.588).
        /// </summary>
        private readonly static Color m_ColSelected = new Color(0, 1, 0.588f);

        [SerializeField]
        private GARRAREXButton m_Button;
        [SerializeField]
        private RectTransform m_RTIcon;
        [SerializeField]
        private GARRAREXImage m_ImgIcon;
        [SerializeField]
        private SpriteSwitcherNew m_SpriteSwitcher;
        [SerializeField]
        private GameObject m_Dot;
        [SerializeField]
        private GARRAREXImage m_ImgDotIcon;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtDotLabel;

        private LiveDrawerCellData_SquaredButton m_Data;

        private Sequence m_AnimateSequence;

        #region Properties

        protected GARRAREXImage ImgIcon => m_ImgIcon;

        protected LiveDrawerCellData_SquaredButton Data => m_Data;
        
        public string ID => m_Data.m_CellID;

        #endregion

        #region Unity Callbacks

        /// <summary>
        /// Moves the refresh subscription from the old data cell to the new one, so only the
        /// current cell can redraw this view. It refreshes even when the cell is unchanged.
        /// </summary>
        public void Setup(LiveDrawerCellData_SquaredButton data) {
            if (m_Data != data) {
                if (m_Data != null) {
                    m_Data.RemoveRefreshEvent(Refresh);
                }
                
                m_Data = data;
                m_Data.AddRefreshEvent(Refresh);
            }
            
            Refresh();
        }

        public void Refresh() {
            if (m_Data != null) {
                name = ZString.Format(GO_NAME_PREFIX, m_Data.m_CellID);
                m_Data.UpdateSprite(this);

                // The dot container shows if any of the flag, the icon or a non-empty label asks
                // for it.
                m_Dot.gameObject.SetActive(m_Data.m_DotOn || m_Data.m_DotIconOn || !string.IsNullOrEmpty(m_Data.m_DotLabel));
                m_ImgDotIcon.gameObject.SetActive(m_Data.m_DotIconOn);
                if (!string.IsNullOrEmpty(m_Data.m_DotLabel)) {
                    m_TxtDotLabel.text = m_Data.m_DotLabel;
                    m_TxtDotLabel.gameObject.SetActive(true);
                } else {
                    m_TxtDotLabel.gameObject.SetActive(false);
                }

                gameObject.SetActive(m_Data.m_Visible);
                // A locked cell is never clickable, whatever its interactable flag says.
                m_Button.interactable = m_Data.m_Interactable && !m_Data.m_Locked;

                var col = m_Data.GetColour();
                m_ImgIcon.color = m_Data.m_Selected ? col * m_ColSelected : col;

                if (m_Data.m_Animate) {
                    Animate();
                    // The request is consumed here, so later refreshes do not shake again until
                    // the data cell sets the flag anew.
                    m_Data.m_Animate = false;
                }
            }
        }

        public void SetSpriteFromSwitcher(string spriteID) {
            m_SpriteSwitcher.Change(spriteID, true);
        }

        public void SetCustomSprite(Sprite customImageSprite) {
            ImgIcon.overrideSprite = customImageSprite;
        }

        /// <summary>
        /// Skips a new shake while the icon is already tweening; SetTarget lets IsTweening detect
        /// this sequence. The pivot is raised so the icon swings about a point above its centre.
        /// Timing: 0.075s to 60°, then two swings of -60° and 60° at 0.15s each, then 0.075s back
        /// to 0, for 0.75s in total.
        /// </summary>
        private void Animate() {
            if(!DOTween.IsTweening(m_RTIcon)) {
                m_RTIcon.pivot = new Vector2(0.5f, 0.7f);

                var time = 0.15f;
                var rot0 = new Vector3(0, 0, 60);
                var rot1 = new Vector3(0, 0, -60);

                m_AnimateSequence = DOTween.Sequence();

                m_AnimateSequence.Append(m_RTIcon.DOLocalRotate(rot0, time / 2));
                for (int i = 0; i < 2; i++) {
                    m_AnimateSequence.Append(m_RTIcon.DOLocalRotate(rot1, time));
                    m_AnimateSequence.Append(m_RTIcon.DOLocalRotate(rot0, time));
                }
                m_AnimateSequence.Append(m_RTIcon.DOLocalRotate(Vector3.zero, time / 2));

                m_AnimateSequence.SetTarget(m_RTIcon);
                m_AnimateSequence.OnComplete(OnAnimationFinished);
                m_AnimateSequence.Play();
            }
        }

        /// <summary>
        /// Restores the centred pivot that Animate moved.
        /// </summary>
        private void OnAnimationFinished() {
            m_RTIcon.pivot = new Vector2(0.5f, 0.5f);
        }

        public void OnPressed() {
            if (m_Data != null) {
                m_Data.OnPressed();
            }
        }

        private void OnDestroy() {
            DOTween.Kill(m_RTIcon);
            DOTween.Kill(m_AnimateSequence);

            if (m_Data != null) {
                m_Data.RemoveRefreshEvent(Refresh);
            }
        }

        public void ResetIconScale() {
            m_RTIcon.localScale = Vector3.one;
        }

        #endregion
    }
}
