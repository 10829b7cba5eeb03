using UnityEngine;

/// <summary>Sets its camera's near clip plane while it is enabled, so what is that close to the lens is not drawn.</summary>
public class NearPlaneCuller : MonoBehaviour
{
	public float m_NearPlane = 0.3f;

	private float m_Previous = -1f;

	private void OnEnable()
	{
		Camera camera = GetComponentInParent<Camera>();
		if (camera != null)
		{
			m_Previous = camera.nearClipPlane;
			camera.nearClipPlane = m_NearPlane;
		}
	}

	private void OnDisable()
	{
		Camera camera = GetComponentInParent<Camera>();
		if (camera != null && m_Previous >= 0f)
		{
			camera.nearClipPlane = m_Previous;
		}
	}
}
