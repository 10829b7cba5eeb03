namespace GARRAREX.Testing
{
	/// <summary>
	/// A UI component that remote tests find by its path under a panel and ask for its status.
	/// </summary>
	public interface IRemoteTestableComponent
	{
		IComponentStatus GetComponentStatus();
	}
}
