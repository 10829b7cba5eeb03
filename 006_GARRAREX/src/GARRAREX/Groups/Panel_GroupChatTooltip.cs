/*
 * Tooltip panel shown beside a group chat message, with an up or down arrow pointing at the
 * message and a report button. Spawn pushes it through the UI manager with the parent panel as
 * owner, then Initialise sizes and places it. A close from the base tooltip or from the report
 * button runs the optional close action given to Spawn.
 */
using System;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using GARRAREX.UI.Panels;
using GARRAREX.Groups.Chat;

namespace GARRAREX.Groups
{
    public class Panel_GroupChatTooltip : Tooltip
    {
        [SerializeField] private GameObject m_ArrowUp;
        [SerializeField] private GameObject m_ArrowDown;

        [SerializeField] private RectTransform m_ImgArrowUp;
        [SerializeField] private RectTransform m_ImgArrowDown;
        private GroupChatMessage Data { get; set; }
        private Action OnCloseAction { get; set; }
        
        public static Panel_GroupChatTooltip Spawn(RectTransform rect, Panel parent, GroupChatMessage message, Action onClose = null)
        {
            // A missing target rect or message spawns nothing and returns null.
            if (rect == null)
            {
                return null;
            }

            if (message == null)
            {
                return null;
            }

            PanelRelationships relationships = new PanelRelationships();
            relationships.AddOwners(parent);
            relationships.AddReference(parent, 1);
            
            var panel = Services.UIManager.Push<Panel_GroupChatTooltip>(relationships, eShowType.SHOW, eLetterboxStyle.NONE);
            panel.Initialise(rect, message);
            panel.OnCloseAction = onClose;
            return panel;
        }

        private void Initialise(RectTransform rect, GroupChatMessage message)
        {
            Data = message;
            OnClose = OnTriggerClose;
            // The width stays as laid out. Only the height is set, from GetHeight, and this
            // happens before SetPosition places the panel.
            m_Rect.sizeDelta = new Vector2(m_Rect.sizeDelta.x, GetHeight());
            SetPosition(rect);
        }

        public override void SetPosition(RectTransform rect)
        {
            base.SetPosition(rect);
            Vector2 anchoredPos = m_Rect.anchoredPosition;
            // Each arrow's x is the target's x minus the panel's x. With the target at 300 and the
            // panel at 250, the arrow sits at 50. The arrow's y stays as before.
            m_ImgArrowUp.anchoredPosition = new Vector2(m_TargetPos.x-anchoredPos.x,m_ImgArrowUp.anchoredPosition.y);
            m_ImgArrowDown.anchoredPosition = new Vector2(m_TargetPos.x-anchoredPos.x,m_ImgArrowDown.anchoredPosition.y);
        }

        protected override void Flip(eDirection direction)
        {
            base.Flip(direction);
            
            // Directions other than Up and Down leave both arrows as they were.
            switch (direction)
            {
                case eDirection.Up: 
                {
                    m_ArrowUp.gameObject.SetActive(true);
                    m_ArrowDown.gameObject.SetActive(false);
                    break;
                }
                case eDirection.Down:
                {
                    m_ArrowUp.gameObject.SetActive(false);
                    m_ArrowDown.gameObject.SetActive(true);
                    break;
                }
            }
        }
        
        private void OnTriggerClose()
        {
            OnCloseAction.AttemptInvoke();
        }

        #region Buttons
        public void OnReportPressed()
        {
            OnTriggerClose();
            // The close action runs before the report for this message is shown on the current
            // group.
            Services.GroupManager.CurrentGroup.ShowGroupChatReport(Data);
        }
        #endregion
    }
}
