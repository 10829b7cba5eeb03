/*
 * Models an oriented box from a center offset, full extents and a rotation, and uses it for
 * physics overlap queries, point containment tests and gizmo drawing.
 */
using UnityEngine;

namespace Smartfox.Networking.Components
{
	public class BoxVolume : Volume
	{
		private readonly Vector3 _center;
		private readonly Vector3 _extents;
		private readonly Quaternion _rotation;

		public BoxVolume(Vector3 lCenter, Vector3 lExtents, Quaternion lRotation)
		{
			_center = lCenter;
			_extents = lExtents;
			_rotation = lRotation;
		}

		public override int Overlap(Vector3 lPosition, float lScaleFactor, Collider[] lCollisionResults, int lCollisionMask)
		{
			// Extents are full sizes, so they are halved for Unity's half-extent parameter. For
			// example, extents (2,4,2) at scale 1.5 give half extents (1.5,3,1.5). The hit count
			// is bounded by the length of lCollisionResults.
			return Physics.OverlapBoxNonAlloc(lPosition + _center, _extents * (0.5f * lScaleFactor), lCollisionResults, _rotation, lCollisionMask);
		}

		public override void DrawGizmo(Vector3 lPosition, Color lColor)
		{
			// Scaling a unit cube by _extents draws the box at full size without lScaleFactor. The
			// matrix is reset afterwards so later gizmos are not transformed.
			Gizmos.matrix = Matrix4x4.TRS(_center + lPosition, _rotation, _extents);
			Gizmos.color = new Color(lColor.r, lColor.g, lColor.b, 0.25f);
			Gizmos.DrawCube(Vector3.zero, Vector3.one);

			Gizmos.color = lColor;
			Gizmos.DrawWireCube(Vector3.zero, Vector3.one);

			Gizmos.matrix = Matrix4x4.identity;
		}

		public override bool Contains(Vector3 lPosition, float lScaleFactor)
		{
			var relativePos = Quaternion.Inverse(_rotation) * (lPosition - _center); // Get the position relative to the volume.
			var halfExtents = _extents * (0.5f * lScaleFactor);
			return Mathf.Abs(relativePos.x) <= halfExtents.x &&
					Mathf.Abs(relativePos.y) <= halfExtents.y &&
					Mathf.Abs(relativePos.z) <= halfExtents.z; // If on all axis the position is within the bounds, we are inside.
		}
	}
}
