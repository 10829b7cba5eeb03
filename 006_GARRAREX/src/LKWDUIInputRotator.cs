/*
 * Spins a target transform about its Y axis from horizontal drags received through EventTrigger
 * callbacks and from two keyboard actions, smoothed by a spring damper. Drag handlers set a target
 * taken from the pointer's horizontal movement since the last event, clamped to DragMaxRotation.
 * On frames where the ticker fires and no drag happened, the rotate keys supply the target
 * instead. Update falls back to a zero target with release damping when nothing drove it, advances
 * m_current towards the target, and applies m_current as a rotation that frame. m_current is
 * therefore a turn per frame, not an angle.
 */
using Devices;
using GARRAREX;
using GARRAREX.UI.Components;
using MovementSystem;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class LKWDUIInputRotator : MonoBehaviour
{
    [Range(0.05f, 0.5f)]
    public float DampingWhenDragging = 0.1f;
    [Range(0.05f, 0.5f)]
    public float DampingWhenReleased = 0.175f;

    [Range(1.0f, 10.0f)]
    public float DragMaxRotation = 6.0f;
    
    private Vector2 m_DragPos = Vector2.zero;
    /// <summary>
    /// Target turn per frame in degrees, measured in pixels of horizontal drag.
    /// </summary>
    private float m_target = 0;
    private float m_current = 0.0f;
    private float m_velocity = 0.0f;
    private float m_damping = 0.0f;
    /// <summary>
    /// Set by drags and keys and cleared at the end of every Update, so a target only lasts one
    /// frame unless it is set again.
    /// </summary>
    private bool m_draggedThisUpdate = false;

    // To make rotation framerate independent
    private MovementUtilsAccurateTick ticker = new MovementUtilsAccurateTick(0.01666666667f);
    private DeviceFuzzyKey m_leftRamperKey = null;
    private DeviceFuzzyKey m_rightRamperKey = null;

    [SerializeField] private Transform m_ObjectToRotate = null;

    public bool HasRotationTarget
    {
        get
        {
            return m_ObjectToRotate != null;
        }
    }

    private void Awake()
    {
        // Two components are added to this object on every Awake, one for each direction.
        m_leftRamperKey = gameObject.AddComponent<DeviceFuzzyKey>();
        DebugAssert.IsNotNull(m_leftRamperKey, "m_leftRamperKey == null");
        m_rightRamperKey = gameObject.AddComponent<DeviceFuzzyKey>();
        DebugAssert.IsNotNull(m_rightRamperKey, "m_rightRamperKey == null");

        m_leftRamperKey.Init(DeviceKeyboardActions.CameraRotateLeft, 5.0f);
        m_rightRamperKey.Init(DeviceKeyboardActions.CameraRotateRight, -5.0f); //Negative to flip the direction
    }

    public void SetRotateTransform( Transform transform )
    {
        m_ObjectToRotate = transform;
    }

    public void OnDragStart(BaseEventData data)
    {
        PointerEventData pEvent = (PointerEventData)data;

        m_DragPos = pEvent.position;
        m_damping = DampingWhenDragging;
        m_draggedThisUpdate = true;
    }

    public void OnDragEnd(BaseEventData data)
    {
        m_target = 0.0f;
        m_damping = DampingWhenReleased;
    }

    public void OnDrag(BaseEventData data)
    {
        PointerEventData pEvent = (PointerEventData)data;

        // Previous minus current: moving the pointer right from x 100 to 112 gives -12, which is
        // clamped to -6 with the default DragMaxRotation.
        Vector2 dif = m_DragPos - pEvent.position;

        m_DragPos = pEvent.position;
        m_target = Mathf.Clamp(dif.x, -DragMaxRotation, DragMaxRotation);
        m_damping = DampingWhenDragging;
        m_draggedThisUpdate = true;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        // Key input is read only when ticker.Tick returns true.
        if (ticker.Tick(deltaTime))
        {
            if( m_draggedThisUpdate == false )
            {
                // Each key counts only while the other is not pressed; when both qualify, the
                // right key's check runs last and its value wins.
                if (m_leftRamperKey.Value != 0.0f && m_rightRamperKey.Pressed == false)
                {
                    m_target = m_leftRamperKey.Value;
                    m_damping = DampingWhenDragging;
                    m_draggedThisUpdate = true;
                }

                if (m_rightRamperKey.Value != 0.0f && m_leftRamperKey.Pressed == false)
                {
                    m_target = m_rightRamperKey.Value;
                    m_damping = DampingWhenDragging;
                    m_draggedThisUpdate = true;
                }
            }
        }

        // With no drag or key this frame, the target goes back to zero with the slower release
        // damping.
        if (m_draggedThisUpdate == false)
        {
            m_target = 0.0f;
            m_damping = DampingWhenReleased;
        }
        
        // Advances m_current and m_velocity towards m_target over this frame's time.
        Maths.SimpleSpringDamperExact(ref m_current, ref m_velocity, m_target, m_damping,Time.deltaTime);
        // Rotates only when a rotation target is set.
        if (HasRotationTarget)
        {
            // m_current degrees are added around local Y every frame.
            m_ObjectToRotate.Rotate(new Vector3(0.0f, m_current, 0.0f));
        }

        // Cleared so the next frame has to be driven by a new drag or key again.
        m_draggedThisUpdate = false;
    }
}
