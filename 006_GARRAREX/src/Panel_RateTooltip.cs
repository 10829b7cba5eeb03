/*
 * A rating tooltip pushed over a parent panel. Spawn creates it through UIManager, sets it up with
 * a callback and a starting score, sizes it and places it at a target rect. Star presses update
 * the shown score and m_CurrentRating, and OnClick hands that rating to the callback. Closing pops
 * the tooltip and then runs the caller's close action.
 */
using System;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

public class Panel_RateTooltip : Tooltip
{
    private const float ArrowSize = 29f;
    private const float Padding = 16f;
    private const float Spacing = 30f;
    private const float StarBarHeight = 105f;
    private const float ButtonHeight = 105f;
    private const float RandomBuffer = 50;

    [SerializeField] private GameObject m_ArrowUp;
    [SerializeField] private GameObject m_ArrowDown;
    [SerializeField] private RectTransform m_ImgArrowUp;
    [SerializeField] private RectTransform m_ImgArrowDown;
    [SerializeField] private GARRAREXButton m_BtnRate;
    [SerializeField] private StarBar m_StarBar;

    private Action<int> m_Callback;
    private int m_CurrentRating;

    private void Initialise(Action<int> ratingCallback, int initialValue = 0)
    {
        m_StarBar.SetInteractable(true);
        // Each press both redraws the stars and stores the rating that OnClick will send.
        m_StarBar.OnStarPressedEvent += rating =>
        {
            m_StarBar.SetScore(rating);
            m_CurrentRating = rating;
        };
        m_Callback = ratingCallback;

        // Starting from initialValue means OnClick reports that value if no star is pressed.
        m_StarBar.SetScore(initialValue);
        m_CurrentRating = initialValue;

        m_BtnRate.SetInteractable(true);
    }

    public void OnClick()
    {
        m_Callback.AttemptInvoke(m_CurrentRating);
    }

    public override void SetPosition(RectTransform rect)
    {
        base.SetPosition(rect);
        // Moves both arrows sideways by the gap between the target x and the panel's x, keeping
        // their y. A target at 400 with the panel at 250 puts the arrow at 150.
        m_ImgArrowUp.anchoredPosition = new Vector2(m_TargetPos.x - m_Rect.anchoredPosition.x, m_ImgArrowUp.anchoredPosition.y);
        m_ImgArrowDown.anchoredPosition = new Vector2(m_TargetPos.x - m_Rect.anchoredPosition.x, m_ImgArrowDown.anchoredPosition.y);
    }

    #region Static Functions

    public static Panel_RateTooltip Spawn(RectTransform rect, Panel parent, Action<int> rateCallback, int initialValue = 0, Action onClose = null)
    {
        // A null target rect pushes nothing and returns null.
        if (rect != null)
        {
            var relations = new PanelRelationships();
            relations.AddOwners(parent);
            relations.AddReference(parent, 1);
            var tooltip = UIManager.Push<Panel_RateTooltip>(relations);
            // Closing pops this tooltip before the caller's onClose runs.
            tooltip.OnClose = () => { OnTriggerClose(tooltip, onClose); };

            tooltip.Initialise(rateCallback, initialValue);

            // Calculate Height           
            tooltip.m_Rect.sizeDelta = new Vector2(tooltip.m_Rect.sizeDelta.x, tooltip.GetHeight());

            tooltip.SetPosition(rect);
            return tooltip;
        }

        return null;
    }

    private static void OnTriggerClose(Panel_RateTooltip tooltip, Action callback)
    {
        if (tooltip != null)
        {
            UIManager.Pop(tooltip);
        }

        callback.AttemptInvoke();
    }
    #endregion

    #region Direction

    protected override float GetHeight()
    {
        return m_Rect.rect.height;
    }

    protected override void Flip(eDirection direction)
    {
        base.Flip(direction);

        // Only Up and Down swap the arrows; other directions leave them as they were.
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
    #endregion
}
