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

	/// <summary>Seconds between two movement packets while the live avatar moves.</summary>
	public float m_MovementSendInterval = 0.1f;

	private float m_NextMovementSend;
	private Vector3 m_SentPosition;
	private Quaternion m_SentRotation;

	/// <summary>
	/// While the channel is open, the other users' movement packets that the room's UDP side passes on
	/// move their avatars (through each avatar's MovementPacketFIFO), and the live avatar's position and
	/// facing go to it as movement packets (MovementHighLatencyPacketBuilder's binary form), when they
	/// changed, at most once a send interval, with its movement's walk-only and strafe flags.
	/// </summary>
	private void Update()
	{
		if (m_Client == null || !m_Client.IsOpen || !Services.Ref.LifeClient.Exists)
			return;
		ReceiveMovement();
		if (Time.time < m_NextMovementSend || Services.LifeClient.LiveAvatar == null)
			return;
		Transform avatar = Services.LifeClient.LiveAvatar.transform;
		if (avatar.position == m_SentPosition && avatar.rotation == m_SentRotation)
			return;
		m_NextMovementSend = Time.time + m_MovementSendInterval;
		m_SentPosition = avatar.position;
		m_SentRotation = avatar.rotation;
		MovementSystem.Movement movement = avatar.GetComponentInChildren<MovementSystem.Movement>();
		var packet = new MovementSystem.MovementHighLatencyPacketBuilder().WithPosition(m_SentPosition).WithRotation(m_SentRotation)
			.WithWalkOnly(movement != null && movement.ContextGetWalkOnly()).WithStrafe(movement != null && movement.ContextGetStrafeActivated());
		m_Client.Send(LifeClientShared.UdpPacketType.Movement, packet.AssemblePacketBinary());
	}

	/// <summary>
	/// Each movement packet passed on (its sender's name, length first, then the packet) goes to the
	/// sender's avatar's packet queue, which serves the blended poses to the avatar's transform.
	/// </summary>
	private void ReceiveMovement()
	{
		while (m_Client.TryReceive(out LifeClientShared.UdpPacketType lType, out byte[] lPayload))
		{
			if (lType != LifeClientShared.UdpPacketType.Movement || lPayload.Length < 1 + lPayload[0])
				continue;
			ActionController controller = Services.LifeClient.GetActionController(System.Text.Encoding.UTF8.GetString(lPayload, 1, lPayload[0]));
			if (controller == null)
				continue;
			MovementSystem.MovementPacketFIFO fifo = controller.GetComponent<MovementSystem.MovementPacketFIFO>();
			if (fifo == null)
			{
				fifo = controller.gameObject.AddComponent<MovementSystem.MovementPacketFIFO>();
				Transform avatar = controller.transform;
				fifo.OnServePacket = lPacket => avatar.SetPositionAndRotation(lPacket.GetPosition(), lPacket.GetRotation());
			}
			fifo.Enqueue(MovementSystem.MovementHighLatencyPacketBuilder.UnpackPacketBinary(lPayload[(1 + lPayload[0])..]));
		}
	}

	private void OnDestroy()
	{
		m_Client?.Dispose();
	}
}
