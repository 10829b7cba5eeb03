/*
 * Abstract contract for scene-specific camera logic, with enter and leave hooks, a condition check
 * and per-frame processing.
 */
namespace CameraSystem2
{
	public abstract class CameraSceneLogic
	{
		public abstract void OnEnterScene();
		public abstract void OnLeaveScene();
		public abstract bool Conditions();
		public abstract void Process(float dt);
	}
}
