using UnityEngine;

/// <summary>Eases the legacy live camera's roll back to a level horizon.</summary>
public class CameraAutoCorrect : MonoBehaviour
{
	/// <summary>How fast the roll returns (per second).</summary>
	public float m_Speed = 5f;

	private void LateUpdate()
	{
		Quaternion level = Quaternion.LookRotation(transform.forward, Vector3.up);
		transform.rotation = Quaternion.Slerp(transform.rotation, level, Mathf.Clamp01(m_Speed * Time.deltaTime));
	}
}
