using System.Collections.Generic;
using GARRAREX.UI.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI
{
	/// <summary>
	/// The rows of a contents table: a copy of the row template per row of the settings, in a
	/// vertical layout with the settings' spacing and padding, scrollable when the settings say so.
	/// Refresh rebuilds the rows from the last settings, going back to the top unless asked to keep
	/// the position.
	/// </summary>
	public class ContentsTableList : MonoBehaviour
	{
		[SerializeField] private ContentsTableRow m_RowTemplate;
		[SerializeField] private VerticalLayoutGroup m_Layout;
		[SerializeField] private ScrollRect m_ScrollRect;

		private readonly List<ContentsTableRow> m_Rows = new List<ContentsTableRow>();
		private ContentsTableSettings.RowsContent m_Settings;

		public void Initialise(ContentsTableSettings.RowsContent settings)
		{
			m_Settings = settings;
			Refresh(settings != null && settings.retainScrollPosOnUpdate);
		}

		public void Refresh(bool keepScrollPosition)
		{
			Vector2 position = m_ScrollRect != null ? m_ScrollRect.normalizedPosition : Vector2.up;
			Reset();
			gameObject.SetActive(m_Settings != null);
			if (m_Settings == null)
			{
				return;
			}

			if (m_Layout != null)
			{
				if (m_Settings.RowSpacing >= 0f)
				{
					m_Layout.spacing = m_Settings.RowSpacing;
				}

				if (m_Settings.Padding != null)
				{
					m_Layout.padding = m_Settings.Padding;
				}
			}

			m_RowTemplate.gameObject.SetActive(false);
			if (m_Settings.RowsData != null)
			{
				foreach (ContentsTableSettings.Row rowSettings in m_Settings.RowsData)
				{
					ContentsTableRow row = Instantiate(m_RowTemplate, m_RowTemplate.transform.parent);
					if (m_Settings.RowHeight > 0f && rowSettings.Height <= 0f)
					{
						rowSettings.Height = m_Settings.RowHeight;
					}

					row.Initialise(rowSettings);
					m_Rows.Add(row);
				}
			}

			if (m_ScrollRect != null)
			{
				m_ScrollRect.enabled = m_Settings.Scrollable;
				m_ScrollRect.normalizedPosition = keepScrollPosition ? position : Vector2.up;
			}
		}

		public void Reset()
		{
			foreach (ContentsTableRow row in m_Rows)
			{
				if (row != null)
				{
					Destroy(row.gameObject);
				}
			}

			m_Rows.Clear();
		}
	}
}
