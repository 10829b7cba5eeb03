/*
 * A tooltip offering delete and edit actions for a chat message. Spawn pushes it through the UI
 * manager as owned by a parent panel, then Initialise decides which actions the message still
 * allows and sizes the box. SetPosition places it and lines its arrows up with the target. Either
 * action button runs its callback with the message data, then pops the tooltip and runs the close
 * callback.
 */
using System;
using UnityEngine;

using GARRAREX.UI.Panels;
using GARRAREX.UI.Components;
using static GARRAREX.Services;
using GARRAREX.LibChat;
using GARRAREX.Utils.Extensions;

public class Panel_ChatTooltip : Tooltip
{
    [SerializeField] private GameObject m_ArrowUp;
    [SerializeField] private GameObject m_ArrowDown;
    [SerializeField] private RectTransform m_RTArrowUp;
    [SerializeField] private RectTransform m_RTArrowDown;
    [SerializeField] private GARRAREXImage m_ImgArrowUp;
    [SerializeField] private GARRAREXImage m_ImgArrowDown;

    [Space]
    [SerializeField] private GameObject m_ObjDelete;
    [SerializeField] private GameObject m_ObjEdit;
    [SerializeField] private GameObject m_ObjSpacerOne;

    private Action<ChatCellMessageData> m_DeleteCallback;
    private Action<ChatCellMessageData> m_EditCallback;
    private Action<ChatCellMessageData> m_ReportCallback;
    private Action m_CloseCallback;
    private ChatCellMessageData m_Data;

    /// <summary>
    /// Delete and edit each show only if the thread still allows that action for the given message
    /// lifetime under a new ChatSettings. Width is 424 when both show and 212 otherwise; for
    /// example, delete allowed and edit not hides the spacer and gives 212 by 128.
    /// </summary>
    private void Initialise(ChatCellMessageData data, ulong messageLifetime, Action<ChatCellMessageData> onDelete, Action<ChatCellMessageData> onEdit, Action onClose)
    {
        m_Data = data;

        ChatSettings settings = new ChatSettings();

        m_ObjDelete.SetActive(m_Data.ChatThread.CanDeleteSince(messageLifetime, settings));
        m_ObjEdit.SetActive(m_Data.ChatThread.CanReplaceSince(messageLifetime, settings));

        m_ObjSpacerOne.SetActive(m_ObjDelete.activeSelf && m_ObjEdit.activeSelf);

        m_Rect.sizeDelta = new Vector2(m_ObjDelete.activeSelf && m_ObjEdit.activeSelf ? 424 : 212, 128);

        m_DeleteCallback = onDelete;
        m_EditCallback = onEdit;
        m_CloseCallback = onClose;
    }

    public void OnDeletePressed()
    {
        m_DeleteCallback.AttemptInvoke(m_Data);
        OnTriggerClose(this, m_CloseCallback);
    }

    public void OnEditPressed()
    {
        m_EditCallback.AttemptInvoke(m_Data);
        OnTriggerClose(this, m_CloseCallback);
    }

    public override void SetPosition(RectTransform rect)
    {
        base.SetPosition(rect);

        Vector2 vOldPos = m_Rect.anchoredPosition;

        // Each arrow is placed at the target's x minus the tooltip's anchored x, so it lines up
        // with the target however far the box sits from it. Both arrow images are then disabled.
        m_RTArrowUp.anchoredPosition = new Vector2(m_TargetPos.x - vOldPos.x, m_RTArrowUp.anchoredPosition.y);
        m_RTArrowDown.anchoredPosition = new Vector2(m_TargetPos.x - vOldPos.x, m_RTArrowDown.anchoredPosition.y);

        m_ImgArrowDown.enabled = false;
        m_ImgArrowUp.enabled = false;
    }

    public static void Spawn(Panel parent, RectTransform rect, ChatCellMessageData data, ulong messageLifetime,
        Action<ChatCellMessageData> onDelete, Action<ChatCellMessageData> onEdit, Action onClose = null)
    {
        // Nothing is pushed when rect or data is null. Initialise sets the width before the height
        // is read from GetHeight, and SetPosition runs last, once the size is final.
        if(rect != null && data != null)
        {
            PanelRelationships panelRels = new PanelRelationships();
            panelRels.AddOwners(new Panel[] { parent });
            panelRels.AddReference(parent, (int)ePanelRelationshipType.ALL, false);

            Panel_ChatTooltip tooltip = UIManager.Push<Panel_ChatTooltip>(panelRels, eShowType.SHOW, eLetterboxStyle.NONE, string.Empty, false);
            tooltip.OnClose = () => OnTriggerClose(tooltip, onClose);
            tooltip.Initialise(data, messageLifetime, onDelete, onEdit, onClose);
            tooltip.m_Rect.sizeDelta = new Vector2(tooltip.m_Rect.sizeDelta.x, tooltip.GetHeight());
            tooltip.SetPosition(rect);
        }
    }

    /// <summary>
    /// Pops the tooltip when one is given, and runs the callback either way.
    /// </summary>
    private static void OnTriggerClose(Panel_ChatTooltip tooltip, Action callback)
    {
        if(tooltip != null)
        {
            UIManager.Pop(tooltip);
        }

        callback.AttemptInvoke();
    }

	protected override float GetHeight()
	{
		return m_Rect.rect.height;
	}

    protected override void Flip(eDirection direction)
    {
        base.Flip(direction);

        // Shows the arrow for Up or Down; any other direction leaves both arrows as they were.
        switch (direction)
        {
            case eDirection.Up:
                m_ArrowUp.gameObject.SetActive(true);
                m_ArrowDown.gameObject.SetActive(false);
                break;
            case eDirection.Down:
                m_ArrowUp.gameObject.SetActive(false);
                m_ArrowDown.gameObject.SetActive(true);
                break;
        }
    }
}
