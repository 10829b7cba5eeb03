/*
 * Supplies default hit handling for a Movement component. A hit resolves to the origin with no
 * rotation, a push hit keeps the given pose, and every position counts as valid. Start tells
 * Movement's startup coordinator that this component is running.
 */
using UnityEngine;
using GARRAREX;


namespace MovementSystem
{[RequireComponent( typeof( Movement ) )][DisallowMultipleComponent]
    public class MovementHitsAdaptor : MonoBehaviour
    {
        /// <summary>
        /// The input pose is ignored, and zero and identity are returned.
        /// </summary>
        virtual public void ResolveHit( Vector3 position, Quaternion rotation, out Vector3 resolvedPosition, out Quaternion resolvedRotation )
        {
            resolvedPosition = Vector3.zero;
            resolvedRotation = Quaternion.identity;
        }


        virtual public void ResolvePushHit( Vector3 position, Quaternion rotation, out Vector3 resolvedPosition, out Quaternion resolvedRotation )
        {
            resolvedPosition = position;
            resolvedRotation = rotation;
        }


        /// <summary>
        /// This accepts every position.
        /// </summary>
        virtual public bool IsPositionValid( Vector3 position )
        {
            return true;
        }


        private void Start()
        {
            // RequireComponent ensures that a Movement is present for this lookup.
            GetComponent<Movement>().StartupCoordinator.NotifyStarted();
        }
    }
}
