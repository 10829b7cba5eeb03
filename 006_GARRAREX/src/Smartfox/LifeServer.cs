using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

/// <summary>
/// One SmartFox server the game can use: host, plain and SSL ports (-1 for none), zone and the
/// connection settings. LifeClient keeps them by environment name ("live", "dev", "local", …).
/// </summary>
public class LifeServer
{
	public string m_Server;
	public int m_Port = 9600;
	public int m_SSLPort = -1;
	public string m_Zone = "Life";
	public bool m_BlueBox;
	/// <summary>Milliseconds a send may take before the connection counts as lost.</summary>
	public int m_SendTimeout = 10000;

	public LifeServer()
	{
	}

	/// <summary>
	/// From one entry of the "SFSConfig" configuration: "server" (or "host"), "port", "ssl_port",
	/// "zone", "bluebox" and "send_timeout"; a missing entry keeps its default.
	/// </summary>
	public LifeServer(Dictionary<string, object> lConfig)
	{
		if (lConfig == null)
			return;

		if (!lConfig.GetValidEntry("server", out m_Server))
			lConfig.GetValidEntry("host", out m_Server);
		lConfig.GetValidEntry("port", out m_Port, m_Port);
		lConfig.GetValidEntry("ssl_port", out m_SSLPort, m_SSLPort);
		lConfig.GetValidEntry("zone", out m_Zone, m_Zone);
		lConfig.GetValidEntry("bluebox", out m_BlueBox, m_BlueBox);
		lConfig.GetValidEntry("send_timeout", out m_SendTimeout, m_SendTimeout);
	}
}
