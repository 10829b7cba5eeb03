/*
 * Buffers received movement packets and replays them frame by frame at the spacing with which they
 * arrived. Update dequeues a packet, blends from the last fully served packet toward it over that
 * packet's stamped duration, and hands each frame's result to OnServePacket; once the duration
 * elapses the packet becomes the next blend origin. Enqueue restarts blending from the latest
 * blended result, and Flush resets all of this shared state.
 */
using GARRAREX;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

//this is a fixed delay FIFO implementation
namespace MovementSystem
{
	public class MovementPacketFIFO : MonoBehaviour
	{
		private const bool DONT_INTERP = false;
		public void Enqueue(MovementHighLatencyPacketBuilder packet)
		{
			DebugAssert.IsNotNull(packet, "packet is null");
			
			// Arrival spacing uses wall-clock time while Update advances by Time.deltaTime; the
			// first packet, or the first after Flush, gets a delta of 0.
			var now = DateTime.UtcNow;
			float deltaTime = m_lastArrivalTime.HasValue
				? (float)(now - m_lastArrivalTime.Value).TotalSeconds
				: 0f;

			m_queue.Enqueue(new TimestampedPacket(packet, deltaTime));
			m_lastArrivalTime = now;

			// Once a blended packet exists it replaces the blend origin, so the next blend starts
			// from the pose last served.
			if (m_lastInterpPacket != null && m_lastPacket.HasValue)
			{
				m_lastPacket = new TimestampedPacket(m_lastInterpPacket, 0f);
				// In both branches the packet being served is dropped, so the next Update dequeues
				// the oldest queued packet.
				m_currentPacket = null;
			}
			else
			{
				m_currentPacket = null;
			}
		}
		//------------------------------------------------------------------
		private void Update()
		{
			// Dequeue if needed
			if (m_currentPacket == null && m_queue.Count > 0)
			{
				m_currentPacket = m_queue.Dequeue();
				m_timeSinceLastServe = 0f;
			}
			// Blending needs both ends; until a packet has finished serving there is no
			// m_lastPacket, so the branch below serves the packet unchanged.
			if (m_currentPacket != null && m_lastPacket != null)
			{
				m_timeSinceLastServe += Time.deltaTime;
				// t is elapsed over stamped delta, clamped to [0,1]: delta 0.1 s after 0.05 s
				// gives 0.5; a zero delta gives 1, jumping straight to the target.
				float t = Mathf.Clamp01(m_currentPacket.Value.DeltaTime > 0f ? m_timeSinceLastServe / m_currentPacket.Value.DeltaTime : 1f);
				var interpProduct= InterpolatePackets(m_lastPacket.Value.Packet, m_currentPacket.Value.Packet, t);
				OnServePacket.AttemptInvoke(interpProduct);
				CheckShouldAdvancePacket();
			}
			else if (m_currentPacket != null)
			{
				m_timeSinceLastServe += Time.deltaTime;
				// With no origin yet, a zero-delta first packet is served for one frame and then
				// becomes the origin through CheckShouldAdvancePacket.
				OnServePacket?.AttemptInvoke(m_currentPacket.Value.Packet);
				CheckShouldAdvancePacket();
			}
			else
			{
				//nothing to serve
			}
		}
		//------------------------------------------------------------------

		public void Flush()
		{
			m_queue.Clear();
			m_currentPacket = null;
			m_lastPacket = null;       
			m_lastArrivalTime = null;
			m_timeSinceLastServe = 0f;
			m_lastInterpPacket = null;
		}

		//------------------------------------------------------------------
		private void CheckShouldAdvancePacket()
		{
			// Compared against the same delta used for t, so a packet is retired on the frame its
			// blend reaches 1, and a zero-delta packet on its first frame.
			if (m_timeSinceLastServe >= m_currentPacket.Value.DeltaTime)
			{
				// We've served the current packet for long enough; move to next
				m_lastPacket = m_currentPacket;

				m_currentPacket = null;
			}
		}

		//------------------------------------------------------------------
		private MovementHighLatencyPacketBuilder InterpolatePackets(MovementHighLatencyPacketBuilder from, MovementHighLatencyPacketBuilder to, float t)
		{
			DebugAssert.Assert(from != null, "from is null");
			DebugAssert.Assert(to != null, "to is null");

			DebugAssert.Assert(!float.IsInfinity(from.GetPosition().sqrMagnitude), "InterpolatePackets: from position contains Infinity");
			DebugAssert.Assert(!float.IsInfinity(to.GetPosition().sqrMagnitude), "InterpolatePackets: to position contains Infinity");

			DebugAssert.Assert(Maths.IsValidRotation(from.GetRotation()), "InterpolatePackets: from rotation is invalid (NaN or non-unit quaternion)");
			DebugAssert.Assert(Maths.IsValidRotation(to.GetRotation()), "InterpolatePackets: to rotation is invalid (NaN or non-unit quaternion)");

			DebugAssert.Assert(t >= 0.0f && t <= 1.0f, "InterpolatePackets: t is out of range [0,1]");

			Vector3 interpPos = Vector3.Lerp(from.GetPosition(), to.GetPosition(), t);
			Quaternion interpRot = Quaternion.Slerp(from.GetRotation(), to.GetRotation(), t);

			float interpSpeed = Mathf.Lerp(from.GetAnimationSpeed(), to.GetAnimationSpeed(), t);

			var fromStick = from.GetWorldStick();
			var toStick = to.GetWorldStick();
			Vector3 interpStick = Vector3.Lerp(fromStick, toStick, t);
			// Only sticks longer than 1 are normalised: inputs (2,0,0) and (2,0,0) give (1,0,0),
			// while (0.5,0,0.5) keeps its 0.71 length.
			Vector3 clampedStick = interpStick.sqrMagnitude > 1 ? interpStick.normalized : interpStick;

			// Animation state, walk-only and strafe come from the target packet rather than being
			// blended; the result is kept for Enqueue to reuse as the next origin.
			m_lastInterpPacket = new MovementHighLatencyPacketBuilder()
										.WithPosition(interpPos).
										WithRotation(interpRot).
										WithAnimationState((byte)to.GetAnimationState()).
										WithAnimationSpeed(interpSpeed).
										WithWorldStick(clampedStick).
										WithWalkOnly(to.GetWalkOnly()).
										WithStrafe(to.GetStrafe());
			return m_lastInterpPacket;
		}

		//------------------------------------------------------------------
		#region Private Members

		private readonly Queue<TimestampedPacket> m_queue = new();
		private readonly struct TimestampedPacket
		{
			public readonly MovementHighLatencyPacketBuilder Packet;
			public readonly float DeltaTime;

			public TimestampedPacket(MovementHighLatencyPacketBuilder packet, float deltaTime)
			{
				Packet = packet;
				DeltaTime = deltaTime;
			}
		}
		
		private DateTime? m_lastArrivalTime = null;
		private float m_timeSinceLastServe = 0f;
		private TimestampedPacket? m_currentPacket = null;
		private TimestampedPacket? m_lastPacket = null;

	
		public Action<MovementHighLatencyPacketBuilder> OnServePacket;

		private MovementHighLatencyPacketBuilder m_lastInterpPacket;

		#endregion

	}
}
