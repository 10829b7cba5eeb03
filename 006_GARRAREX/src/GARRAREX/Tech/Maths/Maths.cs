using UnityEngine;

namespace GARRAREX.Tech.Maths
{
	public static class Maths
	{
		/// <summary>How far from 1 a rotation's length may be and still count as a unit quaternion.</summary>
		private const float k_UnitTolerance = 1e-3f;

		/// <summary>Whether the quaternion is a rotation: no NaN or infinite part, and of unit length.</summary>
		public static bool IsValidRotation(Quaternion q)
		{
			if (!IsFinite(q.x) || !IsFinite(q.y) || !IsFinite(q.z) || !IsFinite(q.w))
			{
				return false;
			}
			float lengthSquared = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return Mathf.Abs(lengthSquared - 1f) <= k_UnitTolerance;
		}

		private static bool IsFinite(float value)
		{
			return !float.IsNaN(value) && !float.IsInfinity(value);
		}
	}
}
