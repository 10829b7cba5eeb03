namespace GARRAREX
{
	/// <summary>
	/// Where a deep link asks a feature's state to open: the page ("Group", "Vote",
	/// "Leaderboard", "MyApartments", …) and its value when it names one (a group id, …).
	/// </summary>
	public class DeepLinkObject
	{
		public string Type { get; }
		public object Data { get; }

		public DeepLinkObject(string type, object data)
		{
			Type = type;
			Data = data;
		}
	}
}
