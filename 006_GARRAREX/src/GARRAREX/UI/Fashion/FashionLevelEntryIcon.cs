using GARRAREX.Contests;
using UnityEngine;

namespace GARRAREX.UI.Fashion
{
	/// <summary>
	/// A contest tier's icon on a contest group's button (bronze, silver, gold), ticked once the
	/// player has entered that tier.
	/// </summary>
	public class FashionLevelEntryIcon : MonoBehaviour
	{
		[SerializeField] private GameObject m_Entered = null;

		public eContestLevel Level { get; private set; }

		public bool HasEntry { get; private set; }

		public void Initialise(eContestLevel level, bool hasEntry)
		{
			Level = level;
			HasEntry = hasEntry;
			if (m_Entered != null)
			{
				m_Entered.SetActive(hasEntry);
			}
		}
	}
}
