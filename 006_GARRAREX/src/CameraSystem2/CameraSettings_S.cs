using System;
using UnityEngine;

namespace CameraSystem2
{
	/// <summary>
	/// The legacy cameras' limits (distance, screen offset, height, field of view, and per axis
	/// the range and inversion: X yaw, Y pitch, Z roll) with their rotation curve. CameraSetting
	/// converts to and from it field for field.
	/// </summary>
	[Serializable]
	public class CameraSettings_S
	{
		public float m_MinDistance = 2f;
		public float m_MaxDistance = 2f;
		public float m_MinOffset;
		public float m_MaxOffset;
		public float m_MinHeight = 0.93f;
		public float m_MaxHeight = 0.93f;
		public float m_MinFOV = 60f;
		public float m_MaxFOV = 60f;
		public bool m_InvertX;
		public float m_MinX = -360f;
		public float m_MaxX = 360f;
		public bool m_InvertY;
		public float m_MinY = 10f;
		public float m_MaxY = 10f;
		public bool m_InvertZ;
		public float m_MinZ;
		public float m_MaxZ;
		public AnimationCurve m_RotationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	}
}
