namespace GARRAREX.Testing
{
	/// <summary>
	/// A UI component whose state a remote test driver can read (UIManager.GetComponentStatusByPanel).
	/// </summary>
	public interface IRemoteTestableComponent
	{
		IComponentStatus GetComponentStatus();
	}
}
