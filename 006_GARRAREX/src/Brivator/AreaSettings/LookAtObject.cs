using UnityEngine;

namespace Brivator.AreaSettings
{
	/// <summary>
	/// Turns this object to face the LookAt transform every frame (in LateUpdate when
	/// UseLateUpdate is set, after animation and followers have moved). Nothing happens without a
	/// target.
	/// </summary>
	public class LookAtObject : MonoBehaviour
	{
		public Transform LookAt;
		public bool UseLateUpdate;

		private void Update()
		{
			if (!UseLateUpdate)
			{
				Face();
			}
		}

		private void LateUpdate()
		{
			if (UseLateUpdate)
			{
				Face();
			}
		}

		private void Face()
		{
			if (LookAt != null && LookAt.position != transform.position)
			{
				transform.LookAt(LookAt);
			}
		}
	}
}
