/*
 * Sets up a fixed left and right button from PopupBottomData_LeftRightButton, each with its label,
 * interactability and press callback, and shows the dividing line as the data says. Data of
 * another kind leaves both buttons untouched.
 */
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Popup
{
	/// <summary>
	/// Bottom section of a popup with a left and a right button; a side without a label or icon is
	/// hidden.
	/// </summary>
	public class PopupBottomView_LeftRightButtons : PopupComponentView
	{
		[SerializeField] private GARRAREXButton m_BtnLeft;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtLeft;
		[SerializeField] private GARRAREXButton m_BtnRight;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtRight;
		[SerializeField] private GameObject m_Line;

		private PopupBottomData_LeftRightButton m_ComponentData;

		public GARRAREXButton GetRightButton()
		{
			return m_BtnRight;
		}

		public override void Setup(PopupData data)
		{
			base.Setup(data);
			m_ComponentData = data.BottomData as PopupBottomData_LeftRightButton;
			if (m_ComponentData == null)
			{
				return;
			}

			SetupButton(m_BtnLeft, m_TxtLeft, m_ComponentData.LeftLabel, m_ComponentData.LeftIconKey, m_ComponentData.LeftCapitalised, m_ComponentData.LeftInteractable);
			SetupButton(m_BtnRight, m_TxtRight, m_ComponentData.RightLabel, m_ComponentData.RightIconKey, m_ComponentData.RightCapitalised, m_ComponentData.RightInteractable);
			// Listeners are cleared first so that a repeated Setup does not stack callbacks; the
			// lambdas read m_ComponentData when pressed, so they use the data from the latest
			// Setup.
			m_BtnLeft.onClick.RemoveAllListeners();
			m_BtnLeft.onClick.AddListener(() => Press(m_ComponentData.OnBtnLeftPressedCallback));
			m_BtnRight.onClick.RemoveAllListeners();
			m_BtnRight.onClick.AddListener(() => Press(m_ComponentData.OnBtnRightPressedCallback));
			m_Line.SetActive(m_ComponentData.ShowLine);
		}

		private static void SetupButton(GARRAREXButton button, GARRAREXTextMeshProUGUI label, string text, string iconKey, bool capitalised, bool interactable)
		{
			// The icon key only decides visibility here; for example, a button with no label but
			// with an icon key stays shown with an empty label.
			bool show = !string.IsNullOrEmpty(text) || !string.IsNullOrEmpty(iconKey);
			button.gameObject.SetActive(show);
			button.interactable = interactable;
			label.text = capitalised && text != null ? text.ToUpperInvariant() : (text ?? string.Empty);
		}
	}
}
