using GARRAREX.ConfigurationClasses;

namespace GARRAREX
{
	public partial class InteractionManager
	{
		/// <summary>Configuration key of the interaction switches (see InteractionsProcessor).</summary>
		private const string ConfigKey = "Interactions";

		/// <summary>
		/// Reads the interaction switches from the configuration (the defaults stay when it has
		/// none) and the permanent blacklist kept on the device.
		/// </summary>
		public void LoadConfig()
		{
			if (Services.Configuration.GetValue<Interactions>(ConfigKey, out Interactions config) && config != null)
			{
				m_Config = config;
			}
			LoadBlacklist();
		}
	}
}
