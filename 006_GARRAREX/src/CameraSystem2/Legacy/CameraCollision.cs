using UnityEngine;

/// <summary>
/// Keeps the legacy live camera out of walls: when something lies between the orbit's target and
/// the camera, the camera moves in front of it.
/// </summary>
public class CameraCollision : MonoBehaviour
{
	/// <summary>How far in front of the obstacle the camera stops.</summary>
	public float m_Padding = 0.2f;

	private CameraOrbit m_Orbit;

	private void LateUpdate()
	{
		if (m_Orbit == null)
		{
			m_Orbit = GetComponent<CameraOrbit>();
		}
		Transform target = m_Orbit != null ? m_Orbit.GetTarget() : null;
		if (target == null)
		{
			return;
		}
		Vector3 toCamera = transform.position - target.position;
		float distance = toCamera.magnitude;
		if (distance > 0f && Physics.Raycast(target.position, toCamera / distance, out RaycastHit hit, distance))
		{
			transform.position = hit.point - toCamera / distance * m_Padding;
		}
	}
}
