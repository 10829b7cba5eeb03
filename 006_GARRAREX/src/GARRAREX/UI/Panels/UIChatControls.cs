using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The room chat's input row: the message field, which can be locked with a tool tip saying
	/// why.
	/// </summary>
	public class UIChatControls : MonoBehaviour
	{
		[SerializeField] private GARRAREXInputField m_InputField;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtToolTip;

		/// <summary>
		/// Puts the cursor in the message field when it takes input.
		/// </summary>
		public void OnToggleWriteMsg()
		{
			if (m_InputField.interactable)
			{
				m_InputField.ActivateInputField();
			}
		}

		public void ToggleInput(bool interactable, string toolTip = "")
		{
			m_InputField.interactable = interactable;
			m_TxtToolTip.text = toolTip;
			m_TxtToolTip.gameObject.SetActive(!interactable && !string.IsNullOrEmpty(toolTip));
		}

		public void ResetInput()
		{
			m_InputField.text = string.Empty;
		}
	}
}
