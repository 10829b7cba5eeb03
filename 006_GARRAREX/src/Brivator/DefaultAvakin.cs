namespace Brivator
{
	/// <summary>
	/// One default avakin of the sign-up: its id names the body the new player starts with.
	/// </summary>
	public class DefaultAvakin
	{
		public string Id { get; private set; }

		public DefaultAvakin(string id)
		{
			Id = id;
		}
	}
}
