using EnhancedUI.EnhancedScroller;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The cell of a filter row that opens: its title, icon, the chosen options' names and an arrow
/// that turns while it is open. Pressing it hands the row's id to the screen.
/// </summary>
public class FilterParentCell : EnhancedScrollerCellView
{
	private static readonly Quaternion s_Closed = Quaternion.identity;
	private static readonly Quaternion s_Open = Quaternion.Euler(0f, 0f, 180f);

	[SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtTitle;
	[SerializeField] private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TxtActive;
	[SerializeField] private GARRAREX.UI.Components.GARRAREXImage m_ImgIcon;
	[SerializeField] private RectTransform m_Arrow;

	private FilterCellBaseParentData m_Data;

	public void Initialise(FilterCellBaseParentData data)
	{
		if (m_Data != null)
		{
			m_Data.OnActiveTextChanged -= SetActiveText;
		}

		m_Data = data;
		m_Data.OnActiveTextChanged += SetActiveText;

		m_TxtTitle.text = data.LocaliseTitle ? Brivator.Localisation.GetText(data.TitleKey) : data.TitleKey;
		bool hasIcon = !string.IsNullOrEmpty(data.IconPath);
		m_ImgIcon.gameObject.SetActive(hasIcon);
		if (hasIcon)
		{
			m_ImgIcon.LoadImage(data.IconPath);
		}

		SetActiveText(data.ActiveText);
	}

	public void ToggleExpanded(bool expanded)
	{
		m_Arrow.localRotation = expanded ? s_Open : s_Closed;
	}

	public void OnBtnPressed()
	{
		m_Data?.OnPressed.AttemptInvoke(m_Data.Id);
	}

	private void SetActiveText(string text)
	{
		m_TxtActive.text = text;
		m_TxtActive.gameObject.SetActive(!string.IsNullOrEmpty(text));
	}

	private void OnDestroy()
	{
		if (m_Data != null)
		{
			m_Data.OnActiveTextChanged -= SetActiveText;
		}
	}
}
