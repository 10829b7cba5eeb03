using GARRAREX;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A category row of the item picker editor: shows the row's id, a tick when the category is
/// chosen, and hands a press to the row's data.
/// </summary>
public class ItemPickerEditorCategory : ItemPickerEditorBaseCell
{
	[SerializeField] private TextMeshProUGUI m_Label;
	[SerializeField] private GameObject m_Tick;
	[SerializeField] private Button m_Button;

	private BaseCellData m_Data;

	public void Initialise(BaseCellData data)
	{
		m_Data = data;
		if (m_Label != null)
		{
			m_Label.text = data.Id;
		}
		if (m_Button != null)
		{
			m_Button.onClick.RemoveAllListeners();
			m_Button.onClick.AddListener(OnPressed);
		}
	}

	public void SetTick(bool enabled)
	{
		if (m_Tick != null)
		{
			m_Tick.SetActive(enabled);
		}
	}

	private void OnPressed()
	{
		m_Data?.TriggerPress();
	}
}
