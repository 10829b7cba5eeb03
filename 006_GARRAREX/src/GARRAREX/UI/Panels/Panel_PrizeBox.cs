/*
 * Runs the prize box reveal. Init fills three optional text lines and scales the box body in.
 * TriggerOpenAnimation spins the body, tips the lid open and shrinks the body away, then hides the
 * body and raises OnOpenBoxFinishedEvent. Presses are forwarded through OnPressedEvent.
 */
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	public class Panel_PrizeBox : Panel
	{
		[SerializeField]
		private Transform m_TransBoxBody;

		[SerializeField]
		private Transform m_TransBoxTop;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtTitle;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtSubHeader;

		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TxtBottom;

		public Action OnPressedEvent;

		public Action OnOpenBoxFinishedEvent;

		public override ePanelLocation PanelLocation => ePanelLocation.All;

		public void Init(string title, string subheader, string bottomText)
		{
			SetText(m_TxtTitle, title);
			SetText(m_TxtSubHeader, subheader);
			SetText(m_TxtBottom, bottomText);
			LockSizeZ(true);
			// From() makes the body grow from 0.6 scale up to its current scale over 0.3 seconds.
			m_TransBoxBody.DOScale(0.6f, 0.3f).SetEase(Ease.Linear).From();
		}

		public void TriggerOpenAnimation()
		{
			Sequence s = DOTween.Sequence();
			// The steps run in sequence: a full turn of the body (0.5 s), the lid tipping to -160
			// degrees on x (0.35 s), then the body shrinking to zero (0.3 s), for 1.15 seconds in
			// all.
			s.Append(m_TransBoxBody.DORotate(m_TransBoxBody.eulerAngles + new Vector3(0f, -360f), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.OutSine));
			s.Append(m_TransBoxTop.DOLocalRotate(new Vector3(-160f, 0f, 0f), 0.35f, RotateMode.FastBeyond360).SetEase(Ease.InCubic));
			s.Append(m_TransBoxBody.DOScale(0f, 0.3f).SetEase(Ease.OutSine));
			s.OnComplete(OnOpenBoxComplete);
		}

		private void OnOpenBoxComplete()
		{
			m_TransBoxBody.gameObject.SetActive(value: false);
			OnOpenBoxFinishedEvent.AttemptInvoke();
		}

		public void OnPressed()
		{
			OnPressedEvent.AttemptInvoke();
		}

		/// <summary>
		/// Null or empty text hides the label instead of leaving a blank line. A missing component
		/// is skipped.
		/// </summary>
		private void SetText(GARRAREXTextMeshProUGUI component, string value)
		{
			if (!(component == null))
			{
				if (string.IsNullOrEmpty(value))
				{
					component.gameObject.SetActive(value: false);
					return;
				}
				component.gameObject.SetActive(value: true);
				component.text = value;
			}
		}
	}
}
