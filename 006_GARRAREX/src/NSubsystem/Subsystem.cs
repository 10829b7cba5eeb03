namespace NSubsystem
{
	/// <summary>
	/// The one instance of a subsystem class, made on first use and kept for the rest of the run.
	/// </summary>
	public static class Subsystem<T> where T : class, new()
	{
		private static T s_Instance;

		public static T Instance => s_Instance ??= new T();
	}
}
