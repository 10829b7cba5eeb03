using EnhancedUI.EnhancedScroller;
using UnityEngine;

/// <summary>
/// The cell of a filter that is on or off: its title, icon and a toggle; pressing it turns the
/// filter over.
/// </summary>
public class FilterToggleCell : EnhancedScrollerCellView
{
	[SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtTitle;
	[SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgIcon;
	[SerializeField] private GARRAREX.UI.Components.GARRAREXButton m_BtnToggle;

	private FilterCellToggleData m_Data;

	public void Initialise(FilterCellToggleData data)
	{
		m_Data = data;
		ToggleFilterData filter = data.FilterData;
		m_TxtTitle.text = filter.LocaliseTitle ? Brivator.Localisation.GetText(filter.TitleKey) : filter.TitleKey;
		bool hasIcon = !string.IsNullOrEmpty(filter.IconPath);
		m_ImgIcon.gameObject.SetActive(hasIcon);
		if (hasIcon)
		{
			m_ImgIcon.LoadImage(filter.IconPath);
		}

		m_BtnToggle.SetToggle(filter.Active, false);
	}

	public void OnBtnPressed()
	{
		if (m_Data == null)
		{
			return;
		}

		m_Data.Toggle();
		m_BtnToggle.SetToggle(m_Data.FilterData.Active, false);
	}
}
