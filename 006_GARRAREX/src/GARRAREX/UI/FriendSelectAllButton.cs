/*
 * A select-all toggle whose label, interactivity and fill icon follow a State value; UpdateUI runs
 * only when ButtonState actually changes.
 */
using UnityEngine;
using GARRAREX.UI.Components;
using Cysharp.Text;

namespace GARRAREX.UI
{
	public class FriendSelectAllButton : MonoBehaviour
	{
		[SerializeField] GARRAREXButton m_Button;
		[SerializeField] GARRAREXTextMeshProUGUI m_Text;
		[SerializeField] GARRAREXImage m_FillIcon;

		public State ButtonState
		{
			get { return m_State; }
			// Equal values return early, so assigning None to a fresh button leaves the authored
			// UI untouched.
			set
			{
				if (m_State == value)
					return;

				m_State = value;
				UpdateUI();
			}
		}

		public enum State
		{
			Disable,
			None,
			Partial,
			All,
			/// <summary>
			/// These aliases share values with All and None, so they reach the same UpdateUI cases.
			/// </summary>
			Positive = All,
			Negative = None
		}

		State m_State = State.None;

		void UpdateUI()
		{
			switch (m_State)
			{
				case State.None:
				case State.Partial:
					m_Text.text = Brivator.Localisation.GetText("Friends_SelectAll");
					m_Button.SetInteractable(true);
					SetFillState(false);
					break;
				case State.All:
					m_Text.text = Brivator.Localisation.GetText("Friends_SelectNone");
					m_Button.SetInteractable(true);
					SetFillState(true);
					break;
				case State.Disable:
					m_Text.text = Brivator.Localisation.GetText("Friends_SelectAll");
					m_Button.SetInteractable(false);
					SetFillState(false);
					break;
			}
		}

		void SetFillState(bool visible)
		{
			// The fill icon is optional.
			if (m_FillIcon == null)
				return;

			m_FillIcon.gameObject.SetActive(visible);
		}
	}
}
