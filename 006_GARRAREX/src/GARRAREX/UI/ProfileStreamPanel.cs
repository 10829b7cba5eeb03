using System.Collections.Generic;
using Brivator;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI
{
	/// <summary>
	/// The profile's stream: one row per widget the person shows (clothes, apartments, petkins,
	/// badge, …), in his order, each with its icon and title.
	/// </summary>
	public class ProfileStreamPanel : MonoBehaviour
	{
		[SerializeField] private RectTransform m_Content;
		[SerializeField] private GameObject m_RowTemplate;

		private readonly List<GameObject> m_Rows = new List<GameObject>();

		/// <summary>
		/// Shows the visible widgets that have something to show for this person.
		/// </summary>
		public void Initialise(Person person, List<Person.ProfileStreamDetails> details, Dictionary<string, Sprite> icons)
		{
			Clear();
			if (person == null || details == null || m_RowTemplate == null)
			{
				return;
			}

			List<Person.ProfileStreamDetails> ordered = new List<Person.ProfileStreamDetails>(details);
			ordered.Sort((x, y) => x.Priority.CompareTo(y.Priority));
			foreach (Person.ProfileStreamDetails detail in ordered)
			{
				if (!detail.Visible || !State_Profile.HasValidWidgetData(detail.Id, person))
				{
					continue;
				}

				GameObject row = Instantiate(m_RowTemplate, m_Content != null ? m_Content : transform);
				row.name = detail.Id;
				row.SetActive(true);
				GARRAREXTextMeshProUGUI title = row.GetComponentInChildren<GARRAREXTextMeshProUGUI>(true);
				if (title != null)
				{
					title.text = Localisation.GetText("Stream_" + detail.Id);
				}
				Image icon = row.GetComponentInChildren<Image>(true);
				if (icon != null && icons != null && icons.TryGetValue(detail.Id, out Sprite sprite))
				{
					icon.sprite = sprite;
				}
				m_Rows.Add(row);
			}
		}

		public void Clear()
		{
			for (int i = 0; i < m_Rows.Count; i++)
			{
				if (m_Rows[i] != null)
				{
					Destroy(m_Rows[i]);
				}
			}
			m_Rows.Clear();
		}
	}
}
