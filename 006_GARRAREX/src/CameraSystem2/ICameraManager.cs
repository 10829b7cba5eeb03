namespace CameraSystem2
{
	/// <summary>The camera manager as the net actors' camera actions see it. CameraManager is the implementation.</summary>
	public interface ICameraManager
	{
		/// <summary>The camera of the exclusive kind now active; null when none is.</summary>
		ICameraBase GetActiveExclusiveCamera();

		CameraModeSimpleCinema GetSimpleCinematicCameraMode();
	}
}
