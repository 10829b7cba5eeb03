/*
 * Holds min/max clamp ranges for camera distance, screen offset, height, FOV, roll, pitch and yaw,
 * along with forced yaw and pitch targets, inversion flags and a rotation curve. Each range has a
 * descriptive property, and most also have an alias named after the matching field of the legacy
 * CameraSettings_S, so the two converters map field by field. Single-value setters such as
 * Distance, FOV or X give min and max the same value, pinning that axis. The constructor calls
 * Reset, and Clone makes a shallow copy.
 */
using System;
using UnityEngine;

namespace CameraSystem2
{
	[Serializable]
	public class CameraSetting
	{
		/// <summary>
		/// Each min/max pair defaults to equal values, so an axis stays fixed until a wider range
		/// is set; yaw alone defaults to a full -360 to 360.
		/// </summary>
		private float m_magnitudeClampsMin = 2.0f;          // m_MinDistance
		private float m_magnitudeClampsMax = 2.0f;          // m_MaxDistance
		private float m_offsetScreenXClampsMin = 0.0f;      // m_MinOffset
		private float m_offsetScreenXClampsMax = 0.0f;      // m_MaxOffset
		private float m_heightClampsMin = 0.93f;            // m_MinHeight
		private float m_heightClampsMax = 0.93f;            // m_MaxHeight
		private float m_FOVClampsMin = 60.0f;               // m_MinFOV
		private float m_FOVClampsMax = 60.0f;               // m_MaxFOV
		private float m_rollClampsMin = 0.0f;               // m_MinZ
		private float m_rollClampsMax = 0.0f;               // m_MaxZ
		private float m_pitchClampsMin = 10f;               // m_MinY
		private float m_pitchClampsMax = 10f;               // m_MaxY
		private float m_yawClampsMin = -360;                // m_MinX
		private float m_yawClampsMax = 360;                // m_MaxX

		/// <summary>
		/// These targets are read and written through ForceYawAngle and ForcePitchAngle.
		/// </summary>
		private float m_forceYawDegTarget = 180;            // we can force the horizontal to rotate to a target
		private float m_forcePitchDegTarget = 0;             // we can force the vertical to rotate to a target

		// control over to force myaw alignemnts
		private bool m_forcePitchAlign = true;             // we can force the vertical to rotate to a target
		private bool m_forceYawAlign = true;             // we can force the horizontal to rotate to a target

		//inversions
		private bool m_invertYaw = false;                   // m_InvertX
		private bool m_invertPitch = false;                 // m_InvertY
		private bool m_invertRoll = false;                  // m_InvertZ

		//curves
		private AnimationCurve m_rotationAnimCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);       // eg EaseInOut(0f, 0f, 1f, 1f)

		public float MagnitudeClampsMin{ get { return m_magnitudeClampsMin; } set { m_magnitudeClampsMin = value; } }
		public float MagnitudeClampsMax{ get { return m_magnitudeClampsMax; } set { m_magnitudeClampsMax = value; } }  

		public float OffsetScreenXClampsMin { get { return m_offsetScreenXClampsMin; } set { m_offsetScreenXClampsMin = value; } }
		public float OffsetScreenXClampsMax { get { return m_offsetScreenXClampsMax; } set { m_offsetScreenXClampsMax = value; } }

		/// <summary>
		/// These aliases use the legacy field names and forward to the descriptive properties,
		/// which write the fields.
		/// </summary>
		public float m_MinOffset { get { return OffsetScreenXClampsMin; } set { OffsetScreenXClampsMin = value; } }
		public float m_MaxOffset { get { return OffsetScreenXClampsMax; } set { OffsetScreenXClampsMax = value; } }

		public float HeightClampsMin { get { return m_heightClampsMin; } set { m_heightClampsMin = value; } }
		public float HeightClampsMax { get { return m_heightClampsMax; } set { m_heightClampsMax = value; } }

		
		public float m_MinFOV { get { return FOVClampsMin; } set { FOVClampsMin = value; } }
		public float FOVClampsMin { get { return m_FOVClampsMin; } set { m_FOVClampsMin = value; } }
		public float FOVClampsMax { get { return m_FOVClampsMax; } set { m_FOVClampsMax = value; } }
		public float m_MaxFOV { get { return FOVClampsMax; } set { FOVClampsMax = value; } }

		public float RollClampsMin { get { return m_rollClampsMin; } set { m_rollClampsMin = value; } }
		public float RollClampsMax { get { return m_rollClampsMax; } set { m_rollClampsMax = value; } }
		public float PitchClampsMin { get { return m_pitchClampsMin; } set { m_pitchClampsMin = value; } }
		public float PitchClampsMax { get { return m_pitchClampsMax; } set { m_pitchClampsMax = value; } }
		public float YawClampsMin { get { return m_yawClampsMin; } set { m_yawClampsMin = value; } }
		public float YawClampsMax { get { return m_yawClampsMax; } set { m_yawClampsMax = value; } }

		//
		// Yaw
		public float ForcePitchAngle { get { return m_forcePitchDegTarget; } set { m_forcePitchDegTarget = value; } }

		/// <summary>
		/// This setter is write-only and sets both FOV bounds. Example: FOV = 45 gives a min of 45
		/// and a max of 45, pinning the field of view.
		/// </summary>
		public float FOV { set { FOVClampsMax = value; FOVClampsMin = value; } }

		public bool m_InvertX { get { return InvertYaw; } set { InvertYaw = value; } }
		public float m_MinX { get { return YawClampsMin; } set { YawClampsMin = value; } }
		/// <summary>
		/// X, Y and Z pin yaw, pitch and roll in the same way as FOV.
		/// </summary>
		public float X { set { YawClampsMax = value; YawClampsMin = value; } }
		public float m_MaxX { get { return YawClampsMax; } set { YawClampsMax = value; } }

		//
		// pitch
		public bool m_InvertY { get { return InvertPitch; } set { InvertPitch = value; } }
		public float m_MinY { get { return PitchClampsMin; } set { PitchClampsMin = value; } }
		public float m_MaxY { get { return PitchClampsMax; } set { PitchClampsMax = value; } }
		public float Y { set { PitchClampsMax = value; PitchClampsMin = value; } }

		//
		// roll
		public bool m_InvertZ { get { return InvertRoll; } set { InvertRoll = value; } }
		public float m_MinZ { get { return RollClampsMin; } set { RollClampsMin = value; } }
		public float m_MaxZ { get { return RollClampsMax; } set { RollClampsMax = value; } }
		public float Z { set { RollClampsMax = value; RollClampsMin = value; } }

		//
		// set all the forced
		public float Distance { set { MagnitudeClampsMax = value; MagnitudeClampsMin = value; } }
		public float Height { set { HeightClampsMax = value; HeightClampsMin = value; } }

		public float Offset { set { OffsetScreenXClampsMax = value; OffsetScreenXClampsMin = value; } }

		public bool ForcePitchToAlign { get { return m_forcePitchAlign; } set { m_forcePitchAlign = value; } }   // if false wont go to the pitch 
		public bool ForceYawToAlign { get { return m_forceYawAlign; } set { m_forceYawAlign = value; } }     // if false you wont go to the forced yaw independently of constraints
		public float ForceYawAngle { get { return m_forceYawDegTarget; } set { m_forceYawDegTarget = value; } }



		public bool InvertRoll { get { return m_invertRoll; } set { m_invertRoll = value; } }
		public bool InvertPitch { get { return m_invertPitch; } set { m_invertPitch = value; } }
		public bool InvertYaw { get { return m_invertYaw; } set { m_invertYaw = value; } }

		public AnimationCurve RotationAnimCurve { get { return m_rotationAnimCurve; } set { m_rotationAnimCurve = value; } }
		public AnimationCurve m_RotationCurve { get { return RotationAnimCurve; } set { RotationAnimCurve = value; } }

		public CameraSetting()
		{
			Reset();
		}

		/// <summary>
		/// Reset leaves m_forcePitchDegTarget unchanged; every other field returns to the value
		/// given in its declaration.
		/// </summary>
		public void Reset()
		{
			m_magnitudeClampsMin = m_magnitudeClampsMax = 2.0f;
			m_offsetScreenXClampsMin = m_offsetScreenXClampsMax = 0.0f;
			m_heightClampsMin = m_heightClampsMax = 0.93f;
			m_FOVClampsMin = m_FOVClampsMax = 60.0f;
			m_rollClampsMin = 0.0f;
			m_rollClampsMax = 0.0f;
			m_pitchClampsMin = 10f;
			m_pitchClampsMax = 10f;
			m_yawClampsMin = -360f;
			m_yawClampsMax = 360;

			m_forceYawDegTarget = 180f;
			m_forcePitchAlign = true;
			m_forceYawAlign = true;

			m_invertYaw = false;
			m_invertPitch = false;
			m_invertRoll = false;

			// Reset assigns a new curve instead of editing the current one, so a clone that shares
			// the old curve keeps it.
			m_rotationAnimCurve = AnimationCurve.EaseInOut(0f,0f,1f,1f);
		}

		/// <summary>
		/// MemberwiseClone copies the float and bool fields but shares the AnimationCurve
		/// reference. Editing that curve through one copy therefore shows in the other, while
		/// assigning a new curve does not.
		/// </summary>
		public CameraSetting Clone()
		{
			return (CameraSetting)this.MemberwiseClone();
		}

		//
		// these are all the converters for the transition
		//
		public static CameraSetting ConvertLegacyToNew(CameraSettings_S oldTypeSettings)
		{
			// lets just copy it over to the new type
			CameraSetting newSettings = new CameraSetting
			{
				MagnitudeClampsMax = oldTypeSettings.m_MaxDistance,
				MagnitudeClampsMin = oldTypeSettings.m_MinDistance,

				m_MaxOffset = oldTypeSettings.m_MaxOffset,
				m_MinOffset = oldTypeSettings.m_MinOffset,

				HeightClampsMax = oldTypeSettings.m_MaxHeight,
				HeightClampsMin = oldTypeSettings.m_MinHeight,

				m_MaxFOV = oldTypeSettings.m_MaxFOV,
				m_MinFOV = oldTypeSettings.m_MinFOV,

				m_InvertX = oldTypeSettings.m_InvertX,
				m_MinX = oldTypeSettings.m_MinX,
				m_MaxX = oldTypeSettings.m_MaxX,

				m_InvertY = oldTypeSettings.m_InvertY,
				m_MinY = oldTypeSettings.m_MinY,
				m_MaxY = oldTypeSettings.m_MaxY,

				m_InvertZ = oldTypeSettings.m_InvertZ,
				m_MinZ = oldTypeSettings.m_MinZ,
				m_MaxZ = oldTypeSettings.m_MaxZ,
				
				m_rotationAnimCurve = oldTypeSettings.m_RotationCurve,
			};

			// The forced yaw and pitch targets and the two align flags have no legacy counterpart.
			// They keep the defaults from the constructor's Reset, because the object initializer
			// runs after the constructor. The curve reference is shared with the legacy settings,
			// not copied.
			return newSettings;
		}

		/// <summary>
		/// Only the clamp ranges, inversion flags and curve are written to the legacy type; the
		/// forced targets and align flags are not carried over.
		/// </summary>
		public static CameraSettings_S ConvertNewToLegacy(CameraSetting newSettings)
		{
			// lets just copy it over to the legacy type
			CameraSettings_S oldTypeSettings = new CameraSettings_S
			{
				m_MaxDistance = newSettings.MagnitudeClampsMax,
				m_MinDistance = newSettings.MagnitudeClampsMin,

				m_MaxOffset = newSettings.m_MaxOffset,
				m_MinOffset = newSettings.m_MinOffset,

				m_MaxHeight = newSettings.HeightClampsMax,
				m_MinHeight = newSettings.HeightClampsMin,

				m_MaxFOV = newSettings.m_MaxFOV,
				m_MinFOV = newSettings.m_MinFOV,

				m_InvertX = newSettings.m_InvertX,
				m_MinX = newSettings.m_MinX,
				m_MaxX = newSettings.m_MaxX,

				m_InvertY = newSettings.m_InvertY,
				m_MinY =newSettings.m_MinY,
				m_MaxY = newSettings.m_MaxY,

				m_InvertZ = newSettings.m_InvertZ,
				m_MinZ = newSettings.m_MinZ,
				m_MaxZ = newSettings.m_MaxZ,

				m_RotationCurve = newSettings.m_rotationAnimCurve
			};

			return oldTypeSettings;
		}
	}
}
