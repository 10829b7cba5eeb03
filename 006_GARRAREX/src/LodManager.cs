using UnityEngine;

/// <summary>
/// Levels of detail are measured from m_camera. Entering a scene sets it to null, so the camera
/// of the new scene is taken when next needed.
/// </summary>
public static class LodManager
{
	public static Camera m_camera;
}
