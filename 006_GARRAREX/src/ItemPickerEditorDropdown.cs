using GARRAREX;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A group header row of the item picker editor: shows the group key and hands a press to the
/// row's data, which opens or closes the group.
/// </summary>
public class ItemPickerEditorDropdown : ItemPickerEditorBaseCell
{
	[SerializeField] private TextMeshProUGUI m_Label;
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

	private void OnPressed()
	{
		m_Data?.TriggerPress();
	}
}
