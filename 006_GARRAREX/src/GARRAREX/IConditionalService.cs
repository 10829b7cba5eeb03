namespace GARRAREX
{
	/// <summary>
	/// A service that may stay out of the ServiceLocator: whoever registers it asks first.
	/// </summary>
	public interface IConditionalService
	{
		bool CanBeRegistered(ServiceLocator serviceLocator);
	}
}
