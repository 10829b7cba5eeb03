using UnityEngine;

namespace Assets.Scripts.Edit
{
	/// <summary>
	/// The older, fixed editing view some spaces' scenes carry: a camera placed by the scene for
	/// editing. Editing offers the legacy camera mode only when the scene has one with its camera
	/// set.
	/// </summary>
	public class SpaceEditingCameraOld : MonoBehaviour
	{
		[SerializeField] private Camera m_Camera = null;

		public Camera Camera => m_Camera;

		public static bool IsCameraValid()
		{
			SpaceEditingCameraOld editingCamera = FindObjectOfType<SpaceEditingCameraOld>();
			return editingCamera != null && editingCamera.m_Camera != null;
		}
	}
}
