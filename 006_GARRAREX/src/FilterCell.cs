/*
 * Builds one toggle button per option of the row's list filter, rebuilding them on each Initialise
 * because cells are recycled. A press flips the option through the row's data, which informs the
 * parent row and the screen, then redraws the button.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

/// <summary>
/// The options of a list filter, one button each in a grid, under their parent row; pressing one
/// turns it on or off.
/// </summary>
public class FilterCell : EnhancedScrollerCellView
{
	[SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_Line;
	[SerializeField] private Transform m_ElementParent;
	[SerializeField] private GARRAREX.UI.Components.GARRAREXButton m_ElementPrefab;

	private readonly List<GARRAREX.UI.Components.GARRAREXButton> m_Elements = new List<GARRAREX.UI.Components.GARRAREXButton>();
	private FilterCellListData m_Data;

	public void Initialise(FilterCellListData data)
	{
		m_Data = data;

		// Destroys the buttons made for whatever data this recycled cell showed before.
		foreach (GARRAREX.UI.Components.GARRAREXButton element in m_Elements)
		{
			Destroy(element.gameObject);
		}
		m_Elements.Clear();

		ListFilterData filter = data.FilterData;
		if (filter?.Elements == null)
		{
			return;
		}

		// Localisation keys match options by position, so they are used only when there is one per
		// option; for example, 3 options with 2 keys show the raw keys.
		bool useLoca = filter.ElementsLoca != null && filter.ElementsLoca.Count == filter.Elements.Count;
		int index = 0;
		foreach (KeyValuePair<string, bool> element in filter.Elements)
		{
			string key = element.Key;
			GARRAREX.UI.Components.GARRAREXButton button = Instantiate(m_ElementPrefab, m_ElementParent);
			var text = button.GetComponentInChildren<GARRAREX.UI.Components.GARRAREXTextMeshProUGUI>();
			if (text != null)
			{
				text.text = useLoca ? Brivator.Localisation.GetText(filter.ElementsLoca[index]) : key;
			}

			button.SetToggle(element.Value, false);
			// key and button are fresh per iteration, so each listener targets its own option.
			button.onClick.AddListener(() => OnElementPressed(key, button));
			button.gameObject.SetActive(true);
			m_Elements.Add(button);
			index++;
		}
	}

	public void SetLine(bool visible)
	{
		m_Line.enabled = visible;
	}

	private void OnElementPressed(string key, GARRAREX.UI.Components.GARRAREXButton button)
	{
		m_Data.Toggle(key);
		// Reads the state back from the filter so the button shows what Toggle stored.
		button.SetToggle(m_Data.FilterData.Elements[key], false);
	}
}
