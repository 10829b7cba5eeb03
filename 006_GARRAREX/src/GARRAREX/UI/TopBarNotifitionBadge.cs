using UnityEngine;

namespace GARRAREX.UI
{
	/// <summary>
	/// A notification badge on a top bar button; it counts as showing while its object is active.
	/// </summary>
	public class TopBarNotifitionBadge : MonoBehaviour
	{
		[SerializeField] private GameObject m_Badge = null;

		public bool IsActive()
		{
			GameObject badge = m_Badge != null ? m_Badge : gameObject;
			return badge.activeInHierarchy;
		}
	}
}
