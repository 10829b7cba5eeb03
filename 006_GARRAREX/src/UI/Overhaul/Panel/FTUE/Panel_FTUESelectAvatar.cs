/*
 * Avatar-selection step panel. It forwards back, confirm and screen-click input to Action fields
 * set by its owner. It toggles the back button and whether confirm is interactable, shows
 * localised info text and fades its canvas group in each time it is shown.
 */
using Cysharp.Text;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using GARRAREX.Utils.Extensions;
using static DG.Tweening.DOTweenModuleUI;

namespace UI.Overhaul.Panel.FTUE
{
	public class Panel_FTUESelectAvatar : GARRAREX.UI.Panels.Panel
	{
		private const string MissingText = "MISSING TEXT";

		private const string InfoKey = "info_text";
		private const string StepCountKey = "step_count";

		[Header("Components")]

		//Background fade
		[SerializeField] private CanvasGroup m_CanvasGroup;

		[SerializeField] private GameObject BackButton;
		[SerializeField] private GARRAREXButton ConfirmButton;

		[SerializeField] private GARRAREXTextMeshProUGUI InfoText;

		public Action OnBackPressedAction;
		public Action OnConfirmPressedAction;

		public Action<BaseEventData> OnClickedEvent;

		public void SetBackButtonActive(bool isActive)
		{
			BackButton.SetActive(isActive);
		}

		public void SetConfirmInteractable(bool isInteractable)
		{
			ConfirmButton.interactable = isInteractable;
		}

		/// <summary>
		/// Null or empty data leaves the text unchanged. Otherwise info_text is read with
		/// MissingText passed as its fallback, and a step_count entry, when present, is appended
		/// after a space, e.g. "Choose avatar" and "1/3" give "Choose avatar 1/3".
		/// </summary>
		public void SetLocalisation(Dictionary<string, object> localisation)
		{
			if (localisation is not null && localisation.Count > 0)
			{
				localisation.GetValidEntry(InfoKey, out string infoText, MissingText);
				
				if (localisation.GetValidEntry(StepCountKey, out string stepCount))
				{
					InfoText.text = ZString.Concat(infoText, " ", stepCount);
					return;
				}

				InfoText.text = infoText;
			}
		}
		
		/// <summary>
		/// Starts fully transparent and fades in over 0.25 seconds.
		/// </summary>
		protected override void OnBeforeShow(bool showAnimation)
		{
			m_CanvasGroup.alpha = 0;
			m_CanvasGroup.DOFade(1, 0.25f);
		}
		
		public void OnBackPressed()
		{
			OnBackPressedAction?.Invoke();
		}

		public void OnConfirmPressed()
		{
			OnConfirmPressedAction?.Invoke();
		}

		public void OnClickScreen(BaseEventData eventData)
		{
			OnClickedEvent?.Invoke(eventData);
		}
	}
}
