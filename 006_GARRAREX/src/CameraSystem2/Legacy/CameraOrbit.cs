using UnityEngine;

/// <summary>
/// The legacy live camera: it keeps this object at a distance and height from its target,
/// looking at it, while it is Active. The fallback live camera uses it before the camera system
/// takes over.
/// </summary>
public class CameraOrbit : MonoBehaviour
{
	public enum eCameraState
	{
		Active,
		Inactive
	}

	public float m_Distance = 3f;
	public float m_Height = 1.5f;

	[SerializeField] private Transform m_Target;
	private Camera m_Camera;

	public eCameraState Active { get; set; } = eCameraState.Active;

	/// <summary>The Unity camera on this object.</summary>
	public Camera Camera => m_Camera != null ? m_Camera : (m_Camera = GetComponent<Camera>());

	public void Initialise()
	{
		m_Camera = GetComponent<Camera>();
		Active = eCameraState.Active;
	}

	public void SetTarget(Transform target)
	{
		m_Target = target;
	}

	public Transform GetTarget()
	{
		return m_Target;
	}

	public Transform GetTransform()
	{
		return transform;
	}

	private void LateUpdate()
	{
		if (Active != eCameraState.Active || m_Target == null)
		{
			return;
		}
		Vector3 back = m_Target.rotation * Vector3.back;
		transform.position = m_Target.position + back * m_Distance + Vector3.up * m_Height;
		transform.LookAt(m_Target.position + Vector3.up * m_Height);
	}
}
