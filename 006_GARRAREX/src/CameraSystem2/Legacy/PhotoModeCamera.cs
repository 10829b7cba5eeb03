using UnityEngine;

/// <summary>
/// Photo mode's pan camera: one-finger drags move it over the scene, keeping it
/// RayDistanceHeightForElevation above the ground below it; RayDistanceHeightForMovement is how
/// far down it looks for that ground.
/// </summary>
public class PhotoModeCamera : MonoBehaviour
{
	public float RayDistanceHeightForElevation = 1.5f;
	public float RayDistanceHeightForMovement = 10f;
	public float m_PanSpeed = 5f;

	private void LateUpdate()
	{
		if (Input.touchCount != 1)
		{
			return;
		}
		Vector2 delta = Valmetix.TouchCamera.PanDelta(m_PanSpeed);
		Vector3 forward = Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized;
		Vector3 right = Vector3.ProjectOnPlane(transform.right, Vector3.up).normalized;
		Vector3 position = transform.position - right * delta.x - forward * delta.y;
		if (Physics.Raycast(position, Vector3.down, out RaycastHit hit, RayDistanceHeightForMovement))
		{
			position.y = hit.point.y + RayDistanceHeightForElevation;
		}
		transform.position = position;
	}
}
