/*
 * Transform adaptor that writes positions and rotations straight to a serialized Unity Transform
 * and mirrors the last set values in its target fields, as a position and Euler angles in degrees.
 * SetTransform swaps the driven Transform and re-latches those fields from it.
 */
using GARRAREX;
using UnityEngine;
namespace MovementSystem
{
	public sealed class MovementTransformAdaptorAvatar : MovementTransformAdaptor
	{
		//------------------------------------------------------------------
		[SerializeField]
		private Transform m_unityTransform = null;
		private Vector3 m_targetPosition;
		/// <summary>
		/// Euler angles in degrees; latching keeps yaw only, while the quaternion setter stores all
		/// three axes.
		/// </summary>
		private Vector3 m_targetRotation;

		//------------------------------------------------------------------
		public override void LatchFromTransform()
		{
			DebugAssert.Assert(Maths.IsValidRotation(m_unityTransform.rotation), "m_unityTransform.rotation - invalid Rotation");
			
			m_targetPosition = m_unityTransform.position;
			// Only local yaw is kept: a transform at local Euler (10, 90, 5) latches as (0, 90,
			// 0).
			m_targetRotation = new Vector3(0, m_unityTransform.localEulerAngles.y, 0);
		}

		//------------------------------------------------------------------
		public override void SetPositionAndRotation(Vector3 position, Quaternion rotation)
		{
			DebugAssert.Assert(Maths.IsValidRotation(rotation), "rotation - invalid Rotation");
			
			// Position is set in world space but rotation in local space, so under a rotated
			// parent the two frames differ.
			m_unityTransform.position = position;
			
			m_unityTransform.localRotation = rotation;
			m_targetPosition = position;
			m_targetRotation = rotation.eulerAngles;
		}

		//------------------------------------------------------------------
		public override void SetPositionAndRotation(Vector3 position, float azimuthRad)
		{
			m_unityTransform.position = position;
			// Quaternion.Euler takes degrees, so azimuthRad is converted: PI / 2 gives a quarter turn.
			m_unityTransform.localRotation = Quaternion.Euler(0, azimuthRad * Mathf.Rad2Deg, 0);
			m_targetPosition = position;
			m_targetRotation = new Vector3(0, azimuthRad * Mathf.Rad2Deg, 0);
		}

		//------------------------------------------------------------------
		public override Vector3 GetPosition()
		{
			return m_unityTransform.position;
		}

		//------------------------------------------------------------------
		public override Quaternion GetRotation()
		{
			// Returns world rotation, whereas the setters write localRotation; the two match only
			// when the parent has no rotation.
			DebugAssert.Assert(Maths.IsValidRotation(m_unityTransform.rotation), "m_unityTransform.rotation - invalid Rotation");
			
			return m_unityTransform.rotation;
		}

		//------------------------------------------------------------------
		public override Vector3 GetEulerAngles()
		{
			return m_unityTransform.eulerAngles;
		}

		//------------------------------------------------------------------
		public override Vector3 GetForward()
		{
			return m_unityTransform.forward;
		}

		//------------------------------------------------------------------
		public override Transform GetTransform()
		{
			return m_unityTransform;
		}

		//------------------------------------------------------------------
		public override void SetTransform(Transform trans)
		{
			m_unityTransform = trans;
			// Latching reads the new transform at once, so it must be non-null here.
			LatchFromTransform();
		}
	}
}
