/*
 * Fills the popup's top section from PopupTopData_Generic: the title, an optional icon loaded from
 * the local Common set, the line, and the close button. Pressing close runs the data's close
 * callback and then dismisses the popup.
 */
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Popup
{
	/// <summary>
	/// Top section of a popup: title, icon, dividing line and close button.
	/// </summary>
	public class PopupTopView_Generic : PopupComponentView
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
		[SerializeField] private GARRAREXImage m_ImgIcon;
		[SerializeField] private GameObject m_Line;
		[SerializeField] private GARRAREXButton m_BtnClose;

		private PopupTopData_Generic m_ComponentData;

		public override void Setup(PopupData data)
		{
			base.Setup(data);
			m_ComponentData = data.TopData as PopupTopData_Generic;
			if (m_ComponentData == null)
			{
				return;
			}

			m_TxtTitle.text = m_ComponentData.Title ?? string.Empty;
			if (data.StyleData?.Color != null)
			{
				m_TxtTitle.color = data.StyleData.Color.MainText;
			}

			bool hasIcon = !string.IsNullOrEmpty(m_ComponentData.IconKey);
			m_ImgIcon.gameObject.SetActive(hasIcon);
			if (hasIcon)
			{
				m_ImgIcon.LoadImage("local://Common/" + m_ComponentData.IconKey);
			}

			m_Line.SetActive(m_ComponentData.ShowLine);
			m_BtnClose.gameObject.SetActive(m_ComponentData.ShowCloseButton);
			// Cleared first so that a repeated Setup leaves a single close listener.
			m_BtnClose.onClick.RemoveAllListeners();
			m_BtnClose.onClick.AddListener(OnClosePressed);
		}

		private void OnClosePressed()
		{
			// Taken before the callback runs, so the data that gets dismissed is the data this
			// view held when the button was pressed.
			PopupData data = m_Data;
			m_ComponentData?.CloseButtonCallback?.Invoke();
			// The close button always closes, whatever AutoDismiss says.
			data?.Dismiss();
		}
	}
}
