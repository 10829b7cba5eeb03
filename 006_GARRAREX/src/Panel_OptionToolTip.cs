/*
 * Shows a tooltip panel holding a vertical list of buttons beside a target rect. Spawn pushes it
 * through UIManager, owned by and referencing the parent panel, builds or reuses one ToolTipButton
 * per ToolTipButtonData, sizes the height from the button count and then positions it. The
 * SetPosition and Flip overrides line the arrows up with the target and choose which arrow shows.
 * Closing pops the panel and then runs the caller's onClose.
 */
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_OptionToolTip : Tooltip
{
    /// <summary>
    /// Pixel heights summed by GetHeight.
    /// </summary>
    private const float TopArrowHeight = 29f;
    private const float InnerPanel = 40f;
    private const float InnerPanelSpacing = 8f;
    private const float ButtonHeight = 60f;

    [Header("Buttons")]
    [SerializeField] private ToolTipButton m_BtnInteractionPrefab = null;
    [SerializeField] private Transform m_BtnTransform = null;

    [Header("Arrows")]
    [SerializeField] private GameObject m_ArrowUp = null;
    [SerializeField] private GameObject m_ArrowDown = null;

    [SerializeField] private RectTransform m_ImgArrowUp = null;
    [SerializeField] private RectTransform m_ImgArrowDown = null;

    /// <summary>
    /// Set by GenerateButtons and read by GetHeight, so the buttons must be generated before the
    /// height is computed.
    /// </summary>
    private int m_ButtonCount = 0;

    /// <summary>
    /// Returns null without pushing anything when rect is null or the list is null or empty.
    /// </summary>
    public static Panel_OptionToolTip Spawn(RectTransform rect, Panel parent, List<ToolTipButtonData> buttonList, Action onClose = null)
    {
        if (rect == null)
            return null;

        if (buttonList == null || buttonList.Count == 0)
            return null;

        var relationships = new PanelRelationships();
        relationships.AddOwners(parent);
        relationships.AddReference(parent);

        var optionToolTip = UIManager.Push<Panel_OptionToolTip>(relationships);

        // The closure captures this instance, so closing pops exactly this tooltip before the
        // caller's callback runs.
        optionToolTip.OnClose = () =>
        {
            OnTriggerClose(optionToolTip, onClose);
        };

        optionToolTip.GenerateButtons(buttonList);
        // Buttons, then height, then position: the rect is sized before SetPosition is called.
        optionToolTip.m_Rect.sizeDelta = new Vector2(optionToolTip.m_Rect.sizeDelta.x, optionToolTip.GetHeight());
        optionToolTip.SetPosition(rect);

        return optionToolTip;
    }

    private static void OnTriggerClose(Panel panel, Action callback)
    {
        if (panel != null)
        {
            UIManager.Pop(panel);
        }

        callback.AttemptInvoke();
    }

    private void GenerateButtons(IReadOnlyList<ToolTipButtonData> buttonList)
    {
        m_ButtonCount = 0;

        // Existing children are reused by index and extra buttons are instantiated: with 2
        // children and 3 entries, indices 0 and 1 reuse children and index 2 creates one. Children
        // past the list count are not touched.
        if (m_BtnTransform.childCount > 0)
        {
            var children = m_BtnTransform.GetChildren();

            for (var i = 0; i < buttonList.Count; i++)
            {
                var currentButton = i < children.Length ? children[i].GetComponent<ToolTipButton>() : Instantiate(m_BtnInteractionPrefab, m_BtnTransform);

                currentButton.Initialise(buttonList[i]);
                currentButton.gameObject.SetActive(true);
                m_ButtonCount++;
            }
        }
        else
        {
            foreach (var t in buttonList)
            {
                var currentButton = Instantiate(m_BtnInteractionPrefab, m_BtnTransform);
                currentButton.Initialise(t);
                currentButton.gameObject.SetActive(true);
                m_ButtonCount++;
            }
        }
    } 

    protected override float GetHeight()
    {
        // Three buttons give 60*3 + 29 + 40 + 8*2 = 265; one button gives 129, with no spacing
        // term.
        return ButtonHeight * m_ButtonCount + TopArrowHeight + InnerPanel + InnerPanelSpacing * (m_ButtonCount - 1);
    }

    public override void SetPosition(RectTransform rect)
    {
        base.SetPosition(rect);

        var anchoredPos = m_Rect.anchoredPosition;

        // Arrow x is the target x relative to the panel's anchored x, e.g. a target at 300 with
        // the panel at 250 puts the arrows at 50; their y is kept.
        m_ImgArrowUp.anchoredPosition = new Vector2(m_TargetPos.x - anchoredPos.x, m_ImgArrowUp.anchoredPosition.y);
        m_ImgArrowDown.anchoredPosition = new Vector2(m_TargetPos.x - anchoredPos.x, m_ImgArrowDown.anchoredPosition.y);
    }

    protected override void Flip(eDirection direction)
    {
        base.Flip(direction);

        // Any other direction leaves both arrows as they are.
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

    /// <summary>
    /// Immutable description of one tooltip button, passed to ToolTipButton.Initialise; Sprite is
    /// held as a string.
    /// </summary>
    public class ToolTipButtonData
    {
        public string Text { get; }
        public string Sprite { get; }
        public Color Colour { get; }

        public Action Callback { get; }

        public ToolTipButtonData(string text, string sprite, Color color, Action callback)
        {
            Text = text;
            Sprite = sprite;
            Colour = color;
            Callback = callback;
        }
    }
}
