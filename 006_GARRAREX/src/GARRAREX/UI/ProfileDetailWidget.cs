using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI
{
	/// <summary>
	/// One value of the profile details (friends, member for, hits, mood, favourites) under its
	/// title.
	/// </summary>
	public class ProfileDetailWidget : MonoBehaviour
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtValue;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;

		public void Initialise(string value, string title)
		{
			if (m_TxtValue != null)
			{
				m_TxtValue.text = value ?? string.Empty;
			}
			if (m_TxtTitle != null)
			{
				m_TxtTitle.text = title ?? string.Empty;
			}
		}
	}
}
