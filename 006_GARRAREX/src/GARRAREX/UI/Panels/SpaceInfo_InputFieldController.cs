using TMPro;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// Script for controlling one of the space info's text fields (title, descriptions): shown or
	/// not, and how many characters it takes. A limit of 0 makes the field read-only, as it is
	/// for visitors; its counter shows the characters left.
	/// </summary>
	public class SpaceInfo_InputFieldController : MonoBehaviour
	{
		[SerializeField] private TMP_InputField m_InputField = null;
		[SerializeField] private TMP_Text m_TxtCounter = null;

		/// <summary>The field's text: the space's value when the screen opens, the owner's edit when it is saved.</summary>
		public string Text
		{
			get { return m_InputField.text; }
			set { m_InputField.text = value ?? string.Empty; }
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void SetCharacterLimit(int limit)
		{
			m_InputField.characterLimit = limit;
			m_InputField.interactable = limit > 0;
			m_InputField.onValueChanged.RemoveListener(OnValueChanged);
			if (limit > 0)
			{
				m_InputField.onValueChanged.AddListener(OnValueChanged);
			}
			if (m_TxtCounter != null)
			{
				m_TxtCounter.gameObject.SetActive(limit > 0);
			}
			OnValueChanged(m_InputField.text);
		}

		private void OnValueChanged(string text)
		{
			if (m_TxtCounter != null && m_InputField.characterLimit > 0)
			{
				m_TxtCounter.text = (m_InputField.characterLimit - (text ?? string.Empty).Length).ToString();
			}
		}
	}
}
