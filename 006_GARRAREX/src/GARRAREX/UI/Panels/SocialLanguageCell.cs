using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// One language of the chat language list: its name and a tick while it is one of the
	/// player's chosen languages. A press hands the language to the data's OnPressed.
	/// </summary>
	public class SocialLanguageCell : EnhancedScrollerCellView
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
		[SerializeField] private GameObject m_Selected;

		private TypedCellData<LifeLanguages.LanguageSFS> m_Data;

		public bool IsSelected { get; private set; }

		public void Initialise(TypedCellData<LifeLanguages.LanguageSFS> data)
		{
			m_Data = data;
		}

		public void SetText(string text)
		{
			if (m_TxtName != null)
			{
				m_TxtName.text = text;
			}
		}

		public void SetSelected(bool selected)
		{
			IsSelected = selected;
			if (m_Selected != null)
			{
				m_Selected.SetActive(selected);
			}
		}

		public void OnBtnPressed()
		{
			m_Data?.TriggerPress();
		}
	}
}
