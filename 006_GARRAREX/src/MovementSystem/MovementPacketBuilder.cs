/*
 * Carries one movement snapshot (position, rotation quaternion, animation state byte and animation
 * speed) and converts it to and from JSON text or a fixed binary layout. Callers fill an instance
 * through the chained With methods and call an Assemble method, and the static Unpack methods
 * build a fresh instance from received data. Each conversion catches its own exceptions: under
 * IsUnitTest they are rethrown as UnityException, otherwise they are logged and an empty result or
 * default builder comes back.
 */
using System;
using System.IO;
using Cysharp.Text;
using GARRAREX;
using Newtonsoft.Json;
using UnityEngine;

namespace MovementSystem
{
	public class MovementPacketBuilder
	{
		//low level - move along
		public static bool IsUnitTest { get; set; } = false;
		public MovementPacketBuilder WithPosition(Vector3 position)
		{
			m_position = position;
			return this;
		}
		public MovementPacketBuilder WithRotation(Quaternion rotation)
		{
			m_rotation = rotation;
			return this;
		}
		public MovementPacketBuilder WithAnimationState(byte animationState)
		{
			m_animationState = animationState;
			return this;
		}
		public MovementPacketBuilder WithAnimationSpeed(float animationSpeed)
		{
			m_animationSpeed = animationSpeed;
			return this;
		}
		public Vector3 GetPosition() { return m_position; }
		public Quaternion GetRotation() { return m_rotation; }
		/// <summary>
		/// The stored value is a byte, so this always returns 0 to 255.
		/// </summary>
		public int GetAnimationState() { return m_animationState; }
		public float GetAnimationSpeed() { return m_animationSpeed; }

		//------------------------------------------------------------------
		public string AssemblePacketJSON()
		{
			try
			{
				// The private data class gives Json.NET a flat shape, so the JSON object carries
				// nine named keys, one per component.
				MovementPacketData data = new MovementPacketData
				{
					PositionX = m_position.x,
					PositionY = m_position.y,
					PositionZ = m_position.z,
					QuatX = m_rotation.x,
					QuatY = m_rotation.y,
					QuatZ = m_rotation.z,
					QuatW = m_rotation.w,
					AnimationState = m_animationState,
					AnimationSpeed = m_animationSpeed
				};
				return JsonConvert.SerializeObject(data);
			}
			catch (Exception e)
			{
				if (IsUnitTest)
				{
					throw new UnityException("AssemblePacketJSON Exception: " + e.Message);
				}

				LogService.LogError(ZString.Format("Exception: JsonConvert.SerializeObject {0}", e.Message));
				// An empty string on failure; UnpackPacketJSON asserts against zero-length input
				// outside unit tests.
				return string.Empty;
			}
		}
		public byte[] AssemblePacketBinary()
		{
			try
			{
				using (var ms = new MemoryStream())
				using (var writer = new BinaryWriter(ms))
				{
					// Field order is the wire format and must match the read order in
					// UnpackPacketBinary: seven 4-byte floats, one byte, one float, 33 bytes in
					// all.
					writer.Write(m_position.x);
					writer.Write(m_position.y);
					writer.Write(m_position.z);
					writer.Write(m_rotation.x);
					writer.Write(m_rotation.y);
					writer.Write(m_rotation.z);
					writer.Write(m_rotation.w);
					// Written as a single byte because the field is a byte, not an int.
					writer.Write(m_animationState);
					writer.Write(m_animationSpeed);

					// Taken inside the using blocks, before the writer and stream are disposed.
					return ms.ToArray();
				}
			}
			catch (Exception e)
			{
				if (IsUnitTest)
				{
					throw new UnityException("AssemblePacketBinary Exception: " + e.Message);
				}
				LogService.LogError(ZString.Format("Exception: AssemblePacketBinary {0}", e.Message));
				// Zero-length array on failure; feeding it back into UnpackPacketBinary trips its
				// length assert.
				return new byte[0];
			}
		}
		//------------------------------------------------------------------
		public static MovementPacketBuilder UnpackPacketJSON(string json)
		{
			if (!IsUnitTest)
			{
				DebugAssert.Assert(json.Length > 0, "json.Length == 0");
			}
			try
			{
				// Keys missing from the JSON leave their properties at 0; a failed parse lands in
				// the catch below.
				MovementPacketData data = JsonConvert.DeserializeObject<MovementPacketData>(json);
				return new MovementPacketBuilder()
					.WithPosition(new Vector3(data.PositionX, data.PositionY, data.PositionZ))
					.WithRotation(new Quaternion(data.QuatX, data.QuatY, data.QuatZ, data.QuatW))
					.WithAnimationState(data.AnimationState)
					.WithAnimationSpeed(data.AnimationSpeed);
			}
			catch (Exception e)
			{
				if (IsUnitTest)
				{
					throw new UnityException("UnpackPacketJSON Exception: " + e.Message);
				}
				LogService.LogError(ZString.Format("Exception: UnpackPacketJSON {0}", e.Message));
				// The fallback builder has every field at its default: zero position, all-zero
				// quaternion, state 0, speed 0.
				return new MovementPacketBuilder();
			}
		}
		//------------------------------------------------------------------
		public static MovementPacketBuilder UnpackPacketBinary(byte[] data)
		{
			if (!IsUnitTest)
			{
				DebugAssert.Assert(data.Length != 0, "data.Length == 0");
			}
			try
			{
				// Reads mirror the write order in AssemblePacketBinary; an array shorter than 33
				// bytes throws EndOfStreamException into the catch, while bytes past the 33rd are
				// ignored.
				using (var ms = new MemoryStream(data))
				using (var reader = new BinaryReader(ms))
				{
					// Parse position
					Vector3 position = new Vector3(
						reader.ReadSingle(),  // x
						reader.ReadSingle(),  // y
						reader.ReadSingle()   // z
					);

					// Parse rotation
					Quaternion rotation = new Quaternion(
						reader.ReadSingle(),  // x
						reader.ReadSingle(),  // y
						reader.ReadSingle(),  // z
						reader.ReadSingle()   // w
					);
					byte animationState = reader.ReadByte();
					float animationSpeed = reader.ReadSingle();

					return new MovementPacketBuilder()
						.WithPosition(position)
						.WithRotation(rotation)
						.WithAnimationState(animationState)
						.WithAnimationSpeed(animationSpeed);
				}
			}
			catch (Exception e)
			{
				if (IsUnitTest)
				{
					throw new UnityException("UnpackPacketBinary Exception: " + e.Message);
				}
				LogService.LogError(ZString.Format("Exception: UnpackPacketBinary {0}", e.Message));
				return new MovementPacketBuilder();
			}
		}
		//------------------------------------------------------------------
		#region Private Members

		private Vector3 m_position;
		private Quaternion m_rotation;
		private byte m_animationState;
		private float m_animationSpeed;
		/// <summary>
		/// Serialization shape only; its property names become the JSON keys, so renaming one
		/// changes the text format.
		/// </summary>
		private class MovementPacketData
		{
			public float PositionX { get; set; }
			public float PositionY { get; set; }
			public float PositionZ { get; set; }
			public float QuatX { get; set; }
			public float QuatY { get; set; }
			public float QuatZ { get; set; }
			public float QuatW { get; set; }
			public byte AnimationState { get; set; }
			public float AnimationSpeed { get; set; }
		}
		
		#endregion
	}
}
