using GARRAREX;
using UnityEngine;

/// <summary>
/// Orbits its object (a camera's orbit point) around a pivot as the player drags the screen:
/// a horizontal drag turns it about the pivot's up axis (Y angle), a vertical one tilts it (X
/// angle), each within its constraints, and it keeps looking at the pivot. With
/// SpringBackWhenDragReleased it eases back to where it started once the drag ends.
/// </summary>
public class CameraTrackingRig : MonoBehaviour, ICameraScreenDragListener
{
	private const float DEGREES_PER_PIXEL = 0.2f;
	private const float DEFAULT_SPRING_BACK_LERP_FACTOR = 5f;

	private Transform m_Pivot;
	private Transform m_Target;
	private Vector3 m_StartOffset;
	private float m_XAngle;
	private float m_YAngle;
	private float m_MinXAngle = -180f;
	private float m_MaxXAngle = 180f;
	private float m_MinYAngle = -180f;
	private float m_MaxYAngle = 180f;
	private float m_SpringBackLerpFactor = DEFAULT_SPRING_BACK_LERP_FACTOR;
	private bool m_Dragged;
	private bool m_Subscribed;

	public bool SpringBackWhenDragReleased { get; set; }

	/// <summary>Orbits target around pivot, from where target is now.</summary>
	public void Init(Transform pivot, Transform target)
	{
		m_Pivot = pivot;
		m_Target = target != null ? target : transform;
		m_StartOffset = m_Pivot != null ? m_Target.position - m_Pivot.position : Vector3.zero;
		m_XAngle = 0f;
		m_YAngle = 0f;
	}

	public void SetXAngleConstraints(float min, float max)
	{
		m_MinXAngle = min;
		m_MaxXAngle = max;
		m_XAngle = Mathf.Clamp(m_XAngle, m_MinXAngle, m_MaxXAngle);
	}

	public void SetYAngleConstraints(float min, float max)
	{
		m_MinYAngle = min;
		m_MaxYAngle = max;
		m_YAngle = Mathf.Clamp(m_YAngle, m_MinYAngle, m_MaxYAngle);
	}

	public void SetSpringBackPivotLerpFactor(float factor)
	{
		m_SpringBackLerpFactor = factor;
	}

	private void OnEnable()
	{
		if (Services.Ref.UIManager.Exists && Services.UIManager.CameraEvents != null)
		{
			Services.UIManager.CameraEvents.SubscribeToDragEvent(this);
			m_Subscribed = true;
		}
	}

	private void OnDisable()
	{
		if (m_Subscribed && Services.Ref.UIManager.Exists && Services.UIManager.CameraEvents != null)
		{
			Services.UIManager.CameraEvents.UnsubscribeFromDragEvent(this);
		}
		m_Subscribed = false;
	}

	void ICameraScreenDragListener.OnScreenDrag(Vector2 dragDelta)
	{
		m_Dragged = true;
		m_YAngle = Mathf.Clamp(m_YAngle + dragDelta.x * DEGREES_PER_PIXEL, m_MinYAngle, m_MaxYAngle);
		m_XAngle = Mathf.Clamp(m_XAngle - dragDelta.y * DEGREES_PER_PIXEL, m_MinXAngle, m_MaxXAngle);
	}

	private void LateUpdate()
	{
		if (m_Pivot == null || m_Target == null)
		{
			return;
		}
		if (!m_Dragged && SpringBackWhenDragReleased)
		{
			float t = Mathf.Clamp01(m_SpringBackLerpFactor * Time.deltaTime);
			m_XAngle = Mathf.Lerp(m_XAngle, 0f, t);
			m_YAngle = Mathf.Lerp(m_YAngle, 0f, t);
		}
		m_Dragged = false;

		Quaternion rotation = Quaternion.AngleAxis(m_YAngle, m_Pivot.up) * Quaternion.AngleAxis(m_XAngle, m_Pivot.right);
		m_Target.position = m_Pivot.position + rotation * m_StartOffset;
		m_Target.LookAt(m_Pivot.position);
	}
}
