using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Fashion
{
	/// <summary>
	/// A row of stars showing a contest score: one star per whole point, the next one filled by the
	/// fraction left.
	/// </summary>
	public class StarScoreElement : MonoBehaviour
	{
		[SerializeField] private Image[] m_Stars;

		public void SetScore(float score)
		{
			for (int index = 0; index < m_Stars.Length; index++)
			{
				m_Stars[index].fillAmount = Mathf.Clamp01(score - index);
			}
		}
	}
}
