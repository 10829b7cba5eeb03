/*
 * Extends EventTrigger so that an element inside other UI still drives that UI. Drag and scroll
 * events are passed on to the parent ScrollRect, and pointer down, pointer up and submit go to the
 * parent button, so a scroll view keeps scrolling and the button keeps responding when this
 * element takes the events. Named custom triggers fire for "OnEnable", "OnHover",
 * "OnHoverReleased" and "OnFirstVisible". The last one is checked every frame by projecting the
 * element's corners through the UI camera. Parents not set in the inspector are looked up in
 * Start.
 */
using System;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GARRAREXEventTrigger : EventTrigger
{
    [SerializeField]
    private ScrollRect m_ParentScrollRect;

    [SerializeField]
    private GARRAREXButton m_ParentButton;

    /// <summary>
    /// Holds one action per trigger name. Each action is invoked with its own name as the argument.
    /// </summary>
    private Dictionary<string, Action<string>> m_CustomTriggers = new Dictionary<string, Action<string>>();

    /// <summary>
    /// Cleared in OnDisable, so "OnFirstVisible" can fire once more after every re-enable.
    /// </summary>
    private bool m_FirstVisible;

    private RectTransform m_CachedTrans;

    /// <summary>
    /// Ignores repeated enter events. Hover fires once and cannot fire again until a pointer exit
    /// clears this flag.
    /// </summary>
    private bool m_PointerEntered;

    private void Start()
    {
        m_CachedTrans = GetComponent<RectTransform>();

        if (m_ParentScrollRect == null)
        {
            m_ParentScrollRect = GetComponentInParent<ScrollRect>();
        }

        if (m_ParentButton == null)
        {
            m_ParentButton = GetComponentInParent<GARRAREXButton>();
        }
    }

    private void OnEnable()
    {
        // Only a trigger registered before the object is enabled fires here. One added later waits
        // for the next enable.
        if (m_CustomTriggers.ContainsKey("OnEnable"))
        {
            m_CustomTriggers["OnEnable"].AttemptInvoke("OnEnable");
        }
    }

    private void OnDisable()
    {
        m_FirstVisible = false;
    }

    private void Update()
    {
        // The key check comes first, so corners are projected only when an "OnFirstVisible"
        // trigger exists. It fires on the first frame that at least one corner is on screen.
        if (m_CustomTriggers.ContainsKey("OnFirstVisible")
            && m_FirstVisible == false
            && CountCornersVisibleFrom() > 0)
        {
            m_FirstVisible = true;
            m_CustomTriggers["OnFirstVisible"].AttemptInvoke("OnFirstVisible");
        }
    }

    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        base.OnInitializePotentialDrag(eventData);

        // With no ScrollRect found, drag and scroll events are handled only by the base
        // EventTrigger.
        if (m_ParentScrollRect != null)
        {
            m_ParentScrollRect.OnInitializePotentialDrag(eventData);
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);

        if (m_ParentScrollRect != null)
        {
            m_ParentScrollRect.OnBeginDrag(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        if (m_ParentScrollRect != null)
        {
            m_ParentScrollRect.OnEndDrag(eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);

        if (m_ParentScrollRect != null)
        {
            m_ParentScrollRect.OnDrag(eventData);
        }
    }

    public override void OnScroll(PointerEventData eventData)
    {
        base.OnScroll(eventData);

        if (m_ParentScrollRect != null)
        {
            m_ParentScrollRect.OnScroll(eventData);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (m_PointerEntered == false)
        {
            m_PointerEntered = true;
            base.OnPointerEnter(eventData);

            if (m_CustomTriggers.ContainsKey("OnHover"))
            {
                m_CustomTriggers["OnHover"].AttemptInvoke("OnHover");
            }
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        // Clears the enter guard before the hover-released trigger runs, so the next pointer enter
        // fires "OnHover" again.
        m_PointerEntered = false;

        base.OnPointerExit(eventData);

        if (m_CustomTriggers.ContainsKey("OnHoverReleased"))
        {
            m_CustomTriggers["OnHoverReleased"].AttemptInvoke("OnHoverReleased");
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        // With no parent button, pointer and submit events go only to the base EventTrigger.
        if (m_ParentButton != null)
        {
            m_ParentButton.OnPointerDown(eventData);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        if (m_ParentButton != null)
        {
            m_ParentButton.OnPointerUp(eventData);
        }
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        if (m_ParentButton != null)
        {
            m_ParentButton.OnSubmit(eventData);
        }
    }

    public void SetCustomTrigger(string trigger, Action<string> action)
    {
        // Removing first turns Add into a replace, so setting the same trigger name twice keeps
        // only the latest action.
        if (m_CustomTriggers.ContainsKey(trigger))
        {
            m_CustomTriggers.Remove(trigger);
        }
        m_CustomTriggers.Add(trigger, action);
    }

    private int CountCornersVisibleFrom()
    {
        // The screen rectangle is in pixels with its origin at the bottom left, and Contains tests
        // only x and y. For example, an element sticking halfway off the left edge has its two
        // right corners inside, which returns 2.
        Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height);
        Vector3[] objectCorners = new Vector3[4];
        m_CachedTrans.GetWorldCorners(objectCorners);

        int visibleCorners = 0;

        for (int i = 0; i < objectCorners.Length; i++)
        {
            Vector3 tempScreenSpaceCorner = GARRAREX.Services.UIManager.UICamera.WorldToScreenPoint(objectCorners[i]);
            if (screenBounds.Contains(tempScreenSpaceCorner))
            {
                visibleCorners++;
            }
        }

        return visibleCorners;
    }
}
