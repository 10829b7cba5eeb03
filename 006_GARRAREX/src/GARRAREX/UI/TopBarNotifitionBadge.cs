using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI
{
	/// <summary>
	/// A notification badge on a top bar button, optionally with a count; it counts as showing
	/// while its object is active.
	/// </summary>
	public class TopBarNotifitionBadge : MonoBehaviour
	{
		[SerializeField] private GameObject m_Badge = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_Text = null;

		private GameObject Badge => m_Badge != null ? m_Badge : gameObject;

		public bool IsActive()
		{
			return Badge.activeInHierarchy;
		}

		public void Toggle(bool state)
		{
			Badge.SetActive(state);
		}

		public void SetText(string text)
		{
			if (m_Text != null)
			{
				m_Text.text = text;
			}
		}
	}
}
