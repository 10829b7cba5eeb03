/*
 * Snaps a movement position onto the floor below it with one downward raycast against the Floor
 * layer; rotation passes through unchanged.
 */
using UnityEngine;
namespace MovementSystem
{
	public sealed class MovementHitsAdaptorDownHitOnly : MovementHitsAdaptor
	{
		//------------------------------------------------------------------
		public override void ResolveHit(Vector3 position, Quaternion rotation, out Vector3 resolvedPosition, out Quaternion resolvedRotation)
		{
			// The ray starts one unit above the position and reaches two units, so floor within
			// one unit either side is found: position y 5 with floor at 4.5 resolves to 4.5, while
			// floor at 3.5 misses.
			if (!DownHit(position + Vector3.up, out resolvedPosition))
			{
				resolvedPosition = position;
			}
			//no rotation here
			resolvedRotation = rotation;
		}

		//------------------------------------------------------------------
		private bool DownHit(Vector3 position, out Vector3 HitPosition)
		{
			LayerMask layerMask = LayerMask.GetMask("Floor");

			if (Physics.Raycast(position, Vector3.down, out RaycastHit hit, maxDistance, layerMask))
			{
				HitPosition = hit.point;
				return true;
			}
			// On a miss the out value is the raised origin, which ResolveHit then replaces with
			// the original position.
			HitPosition = position;
			return false;
		}

		//------------------------------------------------------------------
		private float maxDistance = 2.0f;



	}
}
