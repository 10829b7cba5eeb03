/*
 * Turns pointer input on a full-screen UI object into events for the camera: presses, clicks and
 * drag deltas. Awake adds a hit area and stretches the RectTransform across its parent, so the
 * object catches input anywhere on screen. Clicks and drag starts are dropped over other UI or the
 * virtual joystick, while drags and presses are dropped only over UI. _dragPosition is set on
 * begin-drag and cleared on end-drag. A click raises OnClickIgnoreDragEvent only while no drag is
 * tracked.
 */
using System;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using static GARRAREX.Services;
using UnityEngine;
using UnityEngine.EventSystems;

public class GARRAREXCameraEvents : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public event Action<bool> OnPressEvent;
    public event Action<PointerEventData> OnPressUpEvent;
    public event Action<PointerEventData> OnPressDownEvent;
    public event Action<PointerEventData> OnClickEvent;
    public event Action<PointerEventData> OnClickIgnoreDragEvent;

    public List<ICameraScreenDragListener> dragListeners = new List<ICameraScreenDragListener>();

    private Vector2? _dragPosition;
    private Vector2 _dragDelta;

    private void Awake()
    {
        gameObject.AddComponent<GARRAREXHitArea>();
        var rectTransform = gameObject.GetComponent<RectTransform>();
        if (rectTransform != null)
        {
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
        }
    }

    public void SubscribeToDragEvent(ICameraScreenDragListener dragListener)
    {
        // Duplicates are skipped, so each listener gets a drag once.
        if (!dragListeners.Contains(dragListener))
            dragListeners.Add(dragListener);
    }

    public void UnsubscribeFromDragEvent(ICameraScreenDragListener dragListener)
    {
        dragListeners.Remove(dragListener);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!UIManager.IsOverUI && !UIManager.VirtualJoystickContains(eventData))
        {
            if (!_dragPosition.HasValue)
            {
                OnClickIgnoreDragEvent.AttemptInvoke(eventData);
            }

            OnClickEvent.AttemptInvoke(eventData);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!UIManager.IsOverUI && !UIManager.VirtualJoystickContains(eventData))
        {
            _dragPosition = eventData.position;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _dragPosition = null;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!UIManager.IsOverUI)
        {
            // With no tracked position, for example a drag that began over the joystick, listeners
            // still receive a zero delta for each drag event.
            _dragDelta = Vector2.zero;

            if (_dragPosition.HasValue)
            {
                // The delta is previous minus current, so dragging right gives a negative x; the
                // stored position advances each event so deltas never accumulate.
                _dragDelta = _dragPosition.Value - eventData.position;
                _dragPosition = eventData.position;
            }

            DispatchToDragListeners(_dragDelta);
        }
    }

    private void DispatchToDragListeners(Vector2 dragDelta)
    {
        for (int i = 0; i < dragListeners.Count; i++)
        {
            dragListeners[i].OnScreenDrag(dragDelta);
        }
    }

    /// <summary>
    /// Release is not filtered by UI, so OnPressEvent(false) can arrive without an earlier true.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        OnPressEvent.AttemptInvoke(false);
        OnPressUpEvent.AttemptInvoke(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!UIManager.IsOverUI)
        {
            OnPressEvent.AttemptInvoke(true);
            OnPressDownEvent.AttemptInvoke(eventData);
        }
    }
}
