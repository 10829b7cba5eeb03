using System;
using GARRAREX.UI.Components;
using UnityEngine;

/// <summary>
/// A row of the profile editor's central list (username, from, badge, music, …): it shows the
/// current value and reports its button type when pressed.
/// </summary>
public class ProfileEditCells : MonoBehaviour
{
	[SerializeField]
	private State_ProfileEdit2.ButtonTypes m_Id;
	[SerializeField]
	private GARRAREXTextMeshProUGUI m_TxtValue;
	[SerializeField]
	private GameObject m_Highlight;

	/// <summary>
	/// The row's title.
	/// </summary>
	public GARRAREXTextMeshProUGUI ValmetixTitle;

	public Action<State_ProfileEdit2.ButtonTypes> Callback;

	public State_ProfileEdit2.ButtonTypes Id
	{
		get { return m_Id; }
	}

	public void ToggleHighlight(bool state)
	{
		if (m_Highlight != null)
		{
			m_Highlight.SetActive(state);
		}
	}

	/// <summary>
	/// Shows the processed value when there is one, else the raw value.
	/// </summary>
	public void SetValue(string value, string processedValue = null)
	{
		if (m_TxtValue != null)
		{
			m_TxtValue.text = string.IsNullOrEmpty(processedValue) ? value : processedValue;
		}
	}

	public void OnBtnPressed()
	{
		Callback?.Invoke(m_Id);
	}
}
