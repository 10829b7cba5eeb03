using System.Collections.Generic;
using Cysharp.Text;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The tutorial's item picker screen: the item picker with the step's info text ("info_text",
	/// with "step_count" after it) and an information box, faded in once the picker is ready.
	/// </summary>
	public class Panel_FTUECustomise : Panel_ItemPicker
	{
		private const string MissingText = "MISSING TEXT";
		private const string InfoKey = "info_text";
		private const string StepCountKey = "step_count";

		[SerializeField] private CanvasGroup m_CanvasGroup;
		[SerializeField] private GameObject m_InformationBox;
		[SerializeField] private GARRAREXTextMeshProUGUI m_InfoText;

		public void SetLocalisation(Dictionary<string, object> localisation)
		{
			// A null or empty dictionary leaves the current info text unchanged.
			if (localisation is null || localisation.Count == 0)
			{
				return;
			}

			localisation.GetValidEntry(InfoKey, out string infoText, MissingText);
			m_InfoText.text = localisation.GetValidEntry(StepCountKey, out string stepCount)
				? ZString.Concat(infoText, " ", stepCount)
				: infoText;
		}

		public void ShowInformationBox(bool show)
		{
			m_InformationBox.SetActive(show);
		}

		/// <summary>
		/// Hidden at once: transparent and taking no touches.
		/// </summary>
		public void HidePanel()
		{
			m_CanvasGroup.DOKill();
			m_CanvasGroup.alpha = 0f;
			m_CanvasGroup.blocksRaycasts = false;
		}

		/// <summary>
		/// Fades in over the given seconds and takes touches again.
		/// </summary>
		public void ShowPanel(float duration)
		{
			m_CanvasGroup.DOKill();
			m_CanvasGroup.blocksRaycasts = true;
			m_CanvasGroup.DOFade(1f, duration);
		}
	}
}
