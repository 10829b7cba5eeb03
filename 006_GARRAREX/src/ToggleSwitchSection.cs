using Acme.UI.Elements;
using GARRAREX.UI.Components;
using GARRAREX.UI.Elements;
using UnityEngine;

/// <summary>
/// A labelled on/off switch in a form, such as the marketing opt-in. Setting ToggleEnabled from
/// code does not call the listeners of OnValueSet; pressing the switch does.
/// </summary>
public class ToggleSwitchSection : MonoBehaviour
{
	[SerializeField] private ToggleSwitchElement m_Toggle = null;
	[SerializeField] private GARRAREXTextMeshProUGUI m_Label = null;

	public bool ToggleEnabled
	{
		get => m_Toggle.Value;
		set => m_Toggle.SetValue(value, false);
	}

	public string ToggleText
	{
		get => m_Label.text;
		set => m_Label.text = value;
	}

	public UnityEventTracker<SwitchBaseElement.OnValueSetEvent, bool> OnValueSet => m_Toggle.OnValueSet;
}
