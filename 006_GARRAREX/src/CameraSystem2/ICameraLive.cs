namespace CameraSystem2
{
	/// <summary>Marks the manager of the live (in-room) cameras; it asks nothing of it yet.</summary>
	public interface ICameraLive
	{
	}
}
