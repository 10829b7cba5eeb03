using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The room chat's input row: the message field, which can be locked with a tool tip saying
	/// why, with the voice memo and push-to-talk buttons at its edge.
	/// </summary>
	public class UIChatControls : MonoBehaviour
	{
		[SerializeField] private LKWDTMPInputField m_InputField;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtToolTip;

		private void Awake()
		{
			m_InputField.onSubmit.AddListener(OnSubmitMsg);
			// The Valmetix voice controls at the field's edge: the memo recorder, then the push-to-talk button beside it.
			Valmetix.VoiceMemo.AttachRecorder(m_InputField, m_InputField.targetGraphic, m_InputField.placeholder as TMPro.TMP_Text);
			Valmetix.VoiceChat.AttachTalkButton(m_InputField, m_InputField.targetGraphic);
		}

		/// <summary>
		/// Enter sends the typed line to the open conversation (LifeChatSystem.SubmitMessage) and
		/// empties the field.
		/// </summary>
		public void OnSubmitMsg(string message)
		{
			Services.LifeClient.ChatSystem.SubmitMessage(message);
			m_InputField.text = string.Empty;
		}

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
