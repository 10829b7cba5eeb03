/*
 * Builds the popup's bottom row from PopupBottomData_ColoredButton. Each Setup destroys the
 * buttons made by the previous call, then makes one copy of the hidden template per entry, with
 * that entry's label, colours, interactability and callback. A press runs the callback through
 * Press, which may also dismiss the popup. The entry flagged as submit is kept for
 * GetSubmitButton.
 */
using System.Collections.Generic;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Popup
{
	/// <summary>
	/// Bottom section of a popup with a row of coloured buttons, one per entry of the data's list,
	/// each a copy of the template button.
	/// </summary>
	public class PopupBottomView_ColoredButton : PopupComponentView
	{
		[SerializeField] private GARRAREXButton m_ButtonTemplate;
		[SerializeField] private RectTransform m_ButtonHolder;
		[SerializeField] private GameObject m_Line;
		[SerializeField] private Color m_ConfirmColor = new Color(0.2f, 0.7f, 0.3f);
		[SerializeField] private Color m_DeclineColor = new Color(0.8f, 0.25f, 0.25f);
		[SerializeField] private Color m_WarningColor = new Color(0.95f, 0.6f, 0.1f);

		private readonly List<GARRAREXButton> m_Buttons = new List<GARRAREXButton>();
		/// <summary>
		/// When several entries are marked as submit, this holds the last one; when none is, it is
		/// null.
		/// </summary>
		private GARRAREXButton m_SubmitButton;

		public GARRAREXButton GetSubmitButton()
		{
			return m_SubmitButton;
		}

		public override void Setup(PopupData data)
		{
			base.Setup(data);
			PopupBottomData_ColoredButton componentData = data.BottomData as PopupBottomData_ColoredButton;
			if (componentData == null)
			{
				return;
			}

			// Setup can run more than once on the same view, so copies from an earlier call are
			// removed before new ones are made.
			for (int i = 0; i < m_Buttons.Count; i++)
			{
				Destroy(m_Buttons[i].gameObject);
			}

			m_Buttons.Clear();
			m_SubmitButton = null;
			// The template itself stays hidden, and only its copies show.
			m_ButtonTemplate.gameObject.SetActive(false);
			m_Line.SetActive(componentData.ShowLine);

			foreach (PopupBottomData_ColoredButton.ColoredButtonData buttonData in componentData.ButtonDataList)
			{
				GARRAREXButton button = Instantiate(m_ButtonTemplate, m_ButtonHolder);
				button.gameObject.SetActive(true);
				button.name = buttonData.m_ButtonText;
				button.interactable = buttonData.m_Interactable;
				// A button with a startup delay can be pressed only once its delay has passed.
				if (buttonData.m_Interactable && buttonData.m_StartupDelay > 0f)
				{
					button.interactable = false;
					// The timer checks this copy, which Unity reports as null once a later Setup
					// has destroyed it.
					GARRAREXButton delayed = button;
					new Brivator.Timer(buttonData.m_StartupDelay, delegate(Brivator.Timer timer)
					{
						timer.Remove();
						if (delayed != null)
						{
							delayed.interactable = true;
						}
					});
				}

				GARRAREXTextMeshProUGUI label = button.GetComponentInChildren<GARRAREXTextMeshProUGUI>(true);
				if (label != null)
				{
					// Upper-casing uses the invariant culture, so the result does not depend on
					// the device's language; a null text passes through unchanged.
					label.text = buttonData.m_Capitalised && buttonData.m_ButtonText != null ? buttonData.m_ButtonText.ToUpperInvariant() : buttonData.m_ButtonText;
					if (buttonData.m_CustomTextColor.HasValue)
					{
						label.color = buttonData.m_CustomTextColor.Value;
					}
				}

				if (button.image != null)
				{
					button.image.color = GetBackgroundColor(buttonData);
				}

				// Copied into a local so that each button's lambda keeps its own entry's callback.
				System.Action callback = buttonData.m_Callback;
				button.onClick.AddListener(() => Press(callback));
				if (buttonData.m_IsSubmitButton)
				{
					m_SubmitButton = button;
				}

				m_Buttons.Add(button);
			}
		}

		/// <summary>
		/// A preset picks one of the three serialized colours; any other preset uses the entry's
		/// custom colour, or white when it has none.
		/// </summary>
		private Color GetBackgroundColor(PopupBottomData_ColoredButton.ColoredButtonData buttonData)
		{
			switch (buttonData.m_ColorPreset)
			{
				case PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm:
					return m_ConfirmColor;
				case PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline:
					return m_DeclineColor;
				case PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Warning:
					return m_WarningColor;
				default:
					return buttonData.m_CustomBackgroundColor ?? Color.white;
			}
		}
	}
}
