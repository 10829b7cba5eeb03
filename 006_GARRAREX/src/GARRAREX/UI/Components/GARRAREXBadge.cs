using UnityEngine;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// A player's badge: the badge item's picture with the player's level on it, and as many stars
	/// as the badge's tier (none by default).
	/// </summary>
	public class GARRAREXBadge : MonoBehaviour
	{
		[SerializeField] private GARRAREXImage m_ImgBadge;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtLevel;
		[SerializeField] private GameObject[] m_Stars;

		public ShopItem Badge { get; private set; }
		public int Level { get; private set; }

		/// <summary>
		/// A null badge shows the level alone.
		/// </summary>
		public void Initialise(ShopItem badge, int level, int tier = 0)
		{
			Badge = badge;
			Level = level;

			if (m_ImgBadge != null)
			{
				m_ImgBadge.gameObject.SetActive(badge != null);
				if (badge != null)
				{
					m_ImgBadge.LoadImage(badge);
				}
			}
			if (m_TxtLevel != null)
			{
				m_TxtLevel.text = level.ToString();
			}
			if (m_Stars != null)
			{
				for (int i = 0; i < m_Stars.Length; i++)
				{
					if (m_Stars[i] != null)
					{
						m_Stars[i].SetActive(i < tier);
					}
				}
			}
		}
	}
}
