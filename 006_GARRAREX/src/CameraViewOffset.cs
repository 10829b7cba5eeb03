using UnityEngine;

/// <summary>
/// Moves the picture of the camera it sits on across the screen without moving the camera: an
/// off-centre projection shifted by x and y (fractions of the screen's width and height), used
/// to keep the subject clear of panels along a side. At (0, 0) the camera's own projection is
/// used.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraViewOffset : MonoBehaviour
{
	[SerializeField] private float m_OffsetX;
	[SerializeField] private float m_OffsetY;

	private Camera m_Camera;

	public void SetOffsets(float x, float y)
	{
		m_OffsetX = x;
		m_OffsetY = y;
	}

	private void Awake()
	{
		m_Camera = GetComponent<Camera>();
	}

	private void OnDisable()
	{
		if (m_Camera != null)
		{
			m_Camera.ResetProjectionMatrix();
		}
	}

	private void LateUpdate()
	{
		m_Camera.ResetProjectionMatrix();
		if (m_OffsetX == 0f && m_OffsetY == 0f)
		{
			return;
		}
		Matrix4x4 projection = m_Camera.projectionMatrix;
		projection[0, 2] = -2f * m_OffsetX;
		projection[1, 2] = -2f * m_OffsetY;
		m_Camera.projectionMatrix = projection;
	}
}
