/*
 * Pass-through hit resolution: position and rotation come back exactly as given, with no raycast
 * or collision adjustment.
 */
using UnityEngine;
namespace MovementSystem
{
	public sealed class MovementHitsAdaptorNoHits : MovementHitsAdaptor
	{
		//------------------------------------------------------------------
		public override void ResolveHit(Vector3 position, Quaternion rotation, out Vector3 resolvedPosition, out Quaternion resolvedRotation)
		{
			resolvedPosition = position;
			resolvedRotation = rotation;
		}

	}
}
