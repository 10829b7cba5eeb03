namespace GARRAREX.UI.Travel
{
	/// <summary>
	/// Base of the data a travel list shows in its cells (a space, a scene, a friend's apartment);
	/// a cell reads it back as its own kind.
	/// </summary>
	public abstract class TravelInfoDataObject
	{
		/// <summary>This data as T; null when it is another kind.</summary>
		public T GetAs<T>() where T : TravelInfoDataObject
		{
			return this as T;
		}
	}
}
