/*
 * Initialise clears the row through Reset, then applies the settings' height, layout values and
 * alignment, fills the row with copies of the cell template and finally sets up the divider. The
 * list of created cells is the only state kept between calls, so calling Initialise again replaces
 * the cells rather than adding to them.
 */
using System.Collections.Generic;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI
{
	/// <summary>
	/// One row of a contents table: a cell per entry of its settings, copies of the cell template laid
	/// out by the row's layout group with the row's spacing, padding and alignment, and a divider
	/// under the row. A row without settings hides.
	/// </summary>
	public class ContentsTableRow : MonoBehaviour
	{
		[SerializeField] private ContentsTableCell m_CellTemplate;
		[SerializeField] private HorizontalLayoutGroup m_Layout;
		[SerializeField] private LayoutElement m_LayoutElement;
		[SerializeField] private GARRAREXImage m_Divider;

		private readonly List<ContentsTableCell> m_Cells = new List<ContentsTableCell>();

		public void Initialise(ContentsTableSettings.Row settings)
		{
			Reset();
			gameObject.SetActive(settings != null);
			if (settings == null)
			{
				return;
			}

			// A height of 0 or less leaves the prefab's minimum height; ContentsTableList fills in
			// its own RowHeight when the row has none.
			if (m_LayoutElement != null && settings.Height > 0f)
			{
				m_LayoutElement.minHeight = settings.Height;
			}

			if (m_Layout != null)
			{
				// Negative spacing keeps the prefab's value, while 0 is applied.
				if (settings.CellSpacing >= 0f)
				{
					m_Layout.spacing = settings.CellSpacing;
				}

				if (settings.Padding != null)
				{
					m_Layout.padding = settings.Padding;
				}

				// The number is read as a TextAnchor, so 4 gives MiddleCenter.
				m_Layout.childAlignment = (TextAnchor)settings.CellsAlignment;
			}

			// The template stays hidden so the layout never counts it as a cell; each copy is
			// switched on below.
			m_CellTemplate.gameObject.SetActive(false);
			if (settings.CellsData != null)
			{
				foreach (ContentsTableSettings.Cell cellSettings in settings.CellsData)
				{
					ContentsTableCell cell = Instantiate(m_CellTemplate, m_CellTemplate.transform.parent);
					cell.gameObject.SetActive(true);
					cell.Initialise(cellSettings);
					m_Cells.Add(cell);
				}
			}

			SetupDivider(settings.DividerSettings);
		}

		public void Reset()
		{
			foreach (ContentsTableCell cell in m_Cells)
			{
				if (cell != null)
				{
					Destroy(cell.gameObject);
				}
			}

			m_Cells.Clear();
		}

		private void SetupDivider(ContentsTableSettings.Divider divider)
		{
			if (m_Divider == null)
			{
				return;
			}

			m_Divider.gameObject.SetActive(divider != null && divider.IsVisible);
			if (divider == null || !divider.IsVisible)
			{
				return;
			}

			// A colour that fails to parse keeps the divider's current colour.
			if (!string.IsNullOrEmpty(divider.Colour) && ColorUtility.TryParseHtmlString(divider.Colour, out Color colour))
			{
				m_Divider.color = colour;
			}

			RectTransform rect = m_Divider.rectTransform;
			if (divider.Height > 0f)
			{
				rect.sizeDelta = new Vector2(rect.sizeDelta.x, divider.Height);
			}

			if (divider.Left >= 0f)
			{
				rect.offsetMin = new Vector2(divider.Left, rect.offsetMin.y);
			}

			if (divider.Right >= 0f)
			{
				// offsetMax runs outward from the right edge, so Right 8 becomes -8 and pulls the
				// divider in by 8.
				rect.offsetMax = new Vector2(-divider.Right, rect.offsetMax.y);
			}
		}
	}
}
