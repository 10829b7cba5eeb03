using System.Collections.Generic;
using AvakinUdpLib.Client;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The UDP side channel for movement in scenes that support it: the scene data says whether the
/// scene does ("udp_enabled"), the room server answers with where and how to connect
/// (OnUdpCallback: "host", "port", "key"), and OpenUDP opens the channel.
/// </summary>
public class NetworkUDPManager : MonoBehaviour
{
	/// <summary>Seconds the scene waits for the server's UDP answer.</summary>
	public float m_UdpCallbackWaitTime = 3f;

	private bool m_SceneDataSupportsUDP;
	private string m_Host;
	private int m_Port;
	private string m_Key;
	private UdpClientManager m_Client;

	public void SetSceneDataSupportsUDP(bool lSupported)
	{
		m_SceneDataSupportsUDP = lSupported;
		if (!lSupported)
			CloseUDP();
	}

	public bool GetSceneDataSupportsUDP() => m_SceneDataSupportsUDP;

	public float GetWaitTimeForUdpCallback() => m_UdpCallbackWaitTime;

	/// <summary>The room server's UDP answer: where to connect and the session key.</summary>
	public void OnUdpCallback(Dictionary<string, object> lJsonData)
	{
		lJsonData.GetValidEntry("host", out m_Host);
		lJsonData.GetValidEntry("port", out m_Port, 0);
		lJsonData.GetValidEntry("key", out m_Key);
		LifeClient.UdpCallbackMade = true;
	}

	/// <summary>The scene supports UDP and the server handed a key and an endpoint for it.</summary>
	public bool CheckCurrentSceneSupportsUPDAndFetchKey()
	{
		return m_SceneDataSupportsUDP && !string.IsNullOrEmpty(m_Key) && !string.IsNullOrEmpty(m_Host) && m_Port > 0;
	}

	public bool OpenUDP()
	{
		if (!CheckCurrentSceneSupportsUPDAndFetchKey())
			return false;
		m_Client ??= new UdpClientManager(new NetworkUDPDebugLogger());
		return m_Client.Open(m_Host, m_Port, m_Key);
	}

	/// <summary>Closes the channel and forgets the server's answer (a new room brings a new one).</summary>
	public void CloseUDP()
	{
		m_Client?.Close();
		m_Key = null;
		LifeClient.UdpCallbackMade = false;
	}

	private void OnDestroy()
	{
		m_Client?.Dispose();
	}
}
