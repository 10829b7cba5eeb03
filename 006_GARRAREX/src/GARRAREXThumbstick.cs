/*
 * Virtual thumbstick that polls input in Update. While it is not pressed, it waits for a touch to
 * begin (on handheld touch devices) or a left or right mouse button to go down inside the circle
 * of the outer rect. That point becomes the origin, and the pointer-down event fires with zero.
 * While pressed, each frame's displacement from the origin becomes a vector of at most length 1
 * that moves the inner stick and goes to the hold event. On release the pointer-up event gets the
 * final vector, and ResetValue clears the state, as it also does on disable.
 */
using System.Collections;
using GARRAREX;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Valmetix;

public class GARRAREXThumbstick : MonoBehaviour
{
    [System.Serializable]
    public class ThumbstickInteractionEvent : UnityEvent<Vector2> { }

    [SerializeField]
    [Tooltip("The stick")]
    private RectTransform m_Inner = null;

    [SerializeField]
    [Tooltip("The outter circle position")]
    private RectTransform m_Outter = null;

    [SerializeField]
    [Range(0, 0.999f)]
    private float m_Stiffness = 0.0f;

    [SerializeField]
    public ThumbstickInteractionEvent m_OnPointerDownEvent = new ThumbstickInteractionEvent();

    [SerializeField]
    public ThumbstickInteractionEvent m_OnHoldEvent = new ThumbstickInteractionEvent();

    [SerializeField]
    public ThumbstickInteractionEvent m_OnPointerUpEvent = new ThumbstickInteractionEvent();

    private bool m_IsPressed = false;
    /// <summary>
    /// -1 means no finger is tracked.
    /// </summary>
    private int m_FingerID = -1;
    /// <summary>
    /// Press point in m_Outter's local space; all movement is measured from here.
    /// </summary>
    private Vector3 m_InitialPosition = Vector3.zero;
    private Coroutine m_Coroutine = null;
    private bool m_touchDevice;

    private void Awake()
    {
        // Touch input is used only when TouchCamera.On is set on a handheld device; every other
        // case reads the mouse buttons.
        m_touchDevice = TouchCamera.On && SystemInfo.deviceType == DeviceType.Handheld;
    }

    private void OnDisable()
    {
        ResetValue();
    }

    private void Update()
    {
        Vector3 position = default;
        if (m_IsPressed == false)
        {
            if(m_touchDevice)
            {
                if(Input.touchCount > 0)
                {
                    // The first touch that begins inside the circle is taken; the other touches
                    // are ignored for this press.
                    for (int i = 0; i < Input.touchCount; ++i)
                    {
                        Touch touch = Input.GetTouch(i);
                        if (touch.phase == TouchPhase.Began)
                        {
                            position = ScreenToLocalPosition(touch.position);

                            if (Overlaps(m_Outter.rect, position))
                            {
                                m_FingerID = touch.fingerId;
                                m_IsPressed = true;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
                {
                    position = ScreenToLocalPosition(Input.mousePosition);

                    if (Overlaps(m_Outter.rect, position))
                    {
                        m_IsPressed = true;
                    }
                }
            }

            // position still holds the press point here, because it is only written by the
            // detection code above.
            if (m_IsPressed)
            {
                m_InitialPosition = position;

                if(m_OnPointerDownEvent != null)
                {
                    m_OnPointerDownEvent.Invoke(Vector2.zero);
                }
            }
        }
        else
        {
            // With touch, the press continues only if the tracked finger is present and its phase
            // is not Ended; otherwise it counts as a release.
            bool isReleased = true;
            if( m_touchDevice )
            {
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    Touch touch = Input.GetTouch(i);
                    if (touch.fingerId == m_FingerID)
                    {
                        position = ScreenToLocalPosition(touch.position);

                        if (touch.phase != TouchPhase.Ended)
                        {
                            isReleased = false;
                        }

                        break;
                    }
                }
            }
            else
            {
                // With the mouse, the press continues while either button is held.
                isReleased = !Input.GetMouseButton(0) && !Input.GetMouseButton(1);
                position = ScreenToLocalPosition(Input.mousePosition);
            }

            if (isReleased == false)
            {
                OnHold(position);
            }
            else
            {
                if (m_OnPointerUpEvent != null)
                {
                    // The final vector is worked out before ResetValue clears the origin.
                    Vector2 percentage = CalculateMovedPercentage(position);
                    m_OnPointerUpEvent.Invoke(percentage);
                }

                ResetValue();
            }
        }
    }

    public void OnPointerDown(BaseEventData eventData)
    {
    }

    public void OnPointerUp(BaseEventData eventData)
    {

    }

    private void ResetValue()
    {
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }

        m_IsPressed = false;
        m_FingerID = -1;
        m_InitialPosition = Vector2.zero;
        m_Inner.anchoredPosition = Vector2.zero;
    }

    private void OnHold(Vector3 position)
    {
        Vector2 percentage = CalculateMovedPercentage(position);
        // Travel limit per axis is half the size difference times 1.2, so the stick can pass the
        // rim slightly. With outer 200 and inner 80 this is 72, so a vector of (0.5, -1) puts the
        // stick at (36, -72).
        Vector2 value = (m_Outter.rect.size - m_Inner.rect.size) / 2.0f * 1.2f;
        m_Inner.anchoredPosition = new Vector2(value.x * percentage.x, value.y * percentage.y);

        if (m_OnHoldEvent != null)
        {
            m_OnHoldEvent.Invoke(percentage);
        }
    }

    private IEnumerator OnHoldCR()
    {
        Vector3 position = default;

        while (true)
        {
            if (m_touchDevice)
            {
                bool found = false;
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    Touch touch = Input.GetTouch(i);
                    if (touch.fingerId == m_FingerID)
                    {
                        position = ScreenToLocalPosition(touch.position);
                        found = true;
                        break;
                    }
                }

                if (found == false)
                {
                    break;
                }
            }
            else
            {
                position = ScreenToLocalPosition(Input.mousePosition);
            }

            OnHold(position);
            yield return null;
        }

        ResetValue();
    }

    private Vector2 ScreenToLocalPosition(Vector2 position)
    {
        // Goes from screen to world through the UI camera, then into m_Outter's local space; z is
        // dropped when the point is returned as a Vector2.
        position = GARRAREX.Services.UIManager.UICamera.ScreenToWorldPoint(position);
        return m_Outter.transform.InverseTransformPoint(position);
    }

    private Vector2 CalculateMovedPercentage(Vector3 position)
    {
        // Each axis is divided by half the outer size and clamped to [-1, 1]. Example: width 200,
        // a 50 unit move and stiffness 0.5 give 25 / 100 = 0.25. A corner result of (1, 1) has
        // length above 1 and is normalised to about (0.707, 0.707).
        Vector3 movedPosition = (position - m_InitialPosition) * (1.0f - m_Stiffness);
        Vector2 percentage = new Vector2(
            Mathf.Clamp(movedPosition.x / (m_Outter.rect.width / 2), -1, 1),
            Mathf.Clamp(movedPosition.y / (m_Outter.rect.height / 2), -1, 1)
            );

        if (percentage.sqrMagnitude > 1.0f)
        {
            return percentage.normalized;
        }

        return percentage;
    }

    private static bool Overlaps(Rect rect, Vector2 position)
    {
        // The rect width is the circle's diameter, centred on m_Outter's local origin. With width
        // 200 the radius is 100, and the point (60, 70) is inside because 3600 + 4900 is less than
        // 10000.
        float radius = rect.width / 2;
        return position.sqrMagnitude < (radius * radius);
    }
}
