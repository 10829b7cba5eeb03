using System;
using Cysharp.Threading.Tasks;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Watches a name input: while the player types it reports Typing; when the edit ends (or
	/// OnInputChanged asks) it checks the text with the sift service and reports Loading, then
	/// Success, Fail (the text is refused) or RequestFail (the check did not answer).
	/// </summary>
	public class GARRAREXFilteredInputField : MonoBehaviour
	{
		public enum eChangeAvailability
		{
			Typing,
			Loading,
			Success,
			Fail,
			RequestFail
		}

		[SerializeField]
		private LKWDTMPInputField m_InputField;
		[SerializeField]
		private WebServices.eSiftType m_SiftType = WebServices.eSiftType.ChatGroup;

		public Action<eChangeAvailability> OnStateChanged;

		/// <summary>Bumped by each check, so that only the latest one reports.</summary>
		private int m_CheckId;

		public string InputText => m_InputField != null ? m_InputField.text : string.Empty;

		private void Awake()
		{
			if (m_InputField != null)
			{
				m_InputField.onValueChanged.AddListener(OnValueChanged);
				m_InputField.onEndEdit.AddListener(OnEndEdit);
			}
		}

		/// <summary>Shows text without checking it.</summary>
		public void Initialise(string text)
		{
			++m_CheckId;
			if (m_InputField != null)
			{
				m_InputField.SetTextWithoutNotify(text ?? string.Empty);
			}
		}

		private void OnValueChanged(string text)
		{
			++m_CheckId;
			OnStateChanged.AttemptInvoke(eChangeAvailability.Typing);
		}

		private void OnEndEdit(string text)
		{
			OnInputChanged();
		}

		/// <summary>Checks the current text now and reports the result.</summary>
		public void OnInputChanged()
		{
			CheckInput(++m_CheckId).Forget();
		}

		private async UniTask CheckInput(int checkId)
		{
			OnStateChanged.AttemptInvoke(eChangeAvailability.Loading);
			IWebRequest request = WebServices.ValidateTextWithSift(m_SiftType, InputText);
			await WebRequestExtension.ToUniTask(request);
			if (checkId != m_CheckId || this == null)
			{
				return;
			}
			if (request.ResponseStatus != WebRequestStatus.PassedComplete || request.ResponseData == null)
			{
				OnStateChanged.AttemptInvoke(eChangeAvailability.RequestFail);
				return;
			}
			request.ResponseData.GetValidEntry("error", out string error);
			request.ResponseData.GetValidEntry("valid", out bool valid);
			OnStateChanged.AttemptInvoke(!string.IsNullOrEmpty(error) ? eChangeAvailability.RequestFail : valid ? eChangeAvailability.Success : eChangeAvailability.Fail);
		}
	}
}
