using System;
using DG.Tweening;
using UnityEngine;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// A level bar: the level number and a fill of current out of next (full when next is 0, as
	/// at the top level). SlideTo fills it over time, through level-ups on the way.
	/// </summary>
	public class LevelSlider : MonoBehaviour
	{
		private const float SlideDuration = 0.6f;

		[SerializeField] private GARRAREXImage m_SliderImg = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtLevel = null;

		private Tween m_Tween;

		public GARRAREXImage SliderImg => m_SliderImg;

		public int Level { get; private set; }

		public float Fill => m_SliderImg != null ? m_SliderImg.fillAmount : 0f;

		public void Set(int level, float current, float next)
		{
			Set(level, current, next, next > 0f ? current / next : 1f);
		}

		/// <summary>
		/// With the fill given, it is used as it is (clamped to 0..1).
		/// </summary>
		public void Set(int level, float current, float next, float fill)
		{
			m_Tween?.Kill();
			m_Tween = null;
			Level = level;
			if (m_TxtLevel != null)
			{
				m_TxtLevel.text = level.ToString();
			}

			if (m_SliderImg != null)
			{
				m_SliderImg.fillAmount = Mathf.Clamp01(fill);
			}
		}

		/// <summary>
		/// Fills to the new value over time; a higher level first fills the bar up, then starts
		/// the new level from empty. The callback runs at the end.
		/// </summary>
		public void SlideTo(int level, float current, float next, Action callback)
		{
			m_Tween?.Kill();
			float target = next > 0f ? Mathf.Clamp01(current / next) : 1f;
			if (m_SliderImg == null)
			{
				Set(level, current, next);
				callback?.Invoke();
				return;
			}

			if (level > Level)
			{
				m_Tween = DOTween.To(() => m_SliderImg.fillAmount, f => m_SliderImg.fillAmount = f, 1f, SlideDuration * 0.5f)
					.OnComplete(() =>
					{
						Set(level, 0f, next, 0f);
						m_Tween = DOTween.To(() => m_SliderImg.fillAmount, f => m_SliderImg.fillAmount = f, target, SlideDuration * 0.5f)
							.OnComplete(() => Finish(callback));
					});
				return;
			}

			m_Tween = DOTween.To(() => m_SliderImg.fillAmount, f => m_SliderImg.fillAmount = f, target, SlideDuration)
				.OnComplete(() => Finish(callback));
		}

		private void Finish(Action callback)
		{
			m_Tween = null;
			callback?.Invoke();
		}

		private void OnDisable()
		{
			m_Tween?.Kill();
			m_Tween = null;
		}
	}
}
