/*
 * Base transform adaptor whose methods are no-ops returning neutral values (zero vectors, identity
 * rotation, world forward, null transform); subclasses override them to drive a real Transform.
 */
using UnityEngine;
namespace MovementSystem
{
	[RequireComponent(typeof(Movement))]
	[DisallowMultipleComponent]
	public class MovementTransformAdaptor : MonoBehaviour
	{
		/// <summary>
		/// Each adaptor reports once to the startup coordinator on Start.
		/// </summary>
		private void Start()
		{
			GetComponent<Movement>().StartupCoordinator.NotifyStarted();
		}
		public virtual void SetPositionAndRotation(Vector3 position, Quaternion rotation)
		{
		}
		public virtual void SetPositionAndRotation(Vector3 position, float azimuth)
		{
		}
		public virtual Vector3 GetPosition()
		{
			return Vector3.zero;
		}
		public virtual Quaternion GetRotation()
		{
			return Quaternion.identity;
		}
		public virtual Vector3 GetEulerAngles()
		{
			return Vector3.zero;
		}
		public virtual Vector3 GetForward()
		{
			return Vector3.forward;
		}
		public virtual Transform GetTransform()
		{
			return null;
		}
		public virtual void SetTransform(Transform trans)
		{
		}

		public virtual void LatchFromTransform()
		{
		}
	}
}
