namespace Brivator
{
	/// <summary>
	/// One default avakin of the sign-up: its id names the body the new player starts with.
	/// </summary>
	public class DefaultAvakin
	{
		public string Id { get; private set; }

		/// <summary>The avakin's body and outfit, once loaded.</summary>
		public ConfigHolder Holder { get; private set; }

		public DefaultAvakin(string id)
		{
			Id = id;
		}

		public DefaultAvakin(string id, ConfigHolder holder) : this(id)
		{
			Holder = holder;
		}
	}
}
