using DG.Tweening;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The floating feedback of Panel_Overlay: a text and an icon placed over their target, which
	/// fade in, drift up while the move runs, and fade out at its end (the FeedbackData's timings).
	/// </summary>
	public class FeedbackUXElement : MonoBehaviour
	{
		private const float MOVE_DISTANCE = 100f;

		[SerializeField]
		private RectTransform m_Content;
		[SerializeField]
		private CanvasGroup m_CanvasGroup;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_Text;
		[SerializeField]
		private GARRAREXImage m_Icon;

		private Sequence m_Sequence;

		/// <summary>The overlay that hosts this element (set by the panel on Awake).</summary>
		public Panel_Overlay Panel { get; set; }

		/// <summary>Stops the running feedback and hides the element.</summary>
		public void ResetLayout()
		{
			if (m_Sequence != null)
			{
				m_Sequence.Kill();
				m_Sequence = null;
			}
			m_CanvasGroup.alpha = 0f;
			m_Content.anchoredPosition = Vector2.zero;
			m_Content.gameObject.SetActive(false);
			// The text and icon go with it where they are not under the content (Initialise shows them again).
			m_Text.gameObject.SetActive(false);
			m_Icon.gameObject.SetActive(false);
		}

		public void Initialise(Panel_Overlay.FeedbackData data, Vector2 position)
		{
			ResetLayout();

			m_Text.text = data.Text ?? string.Empty;
			m_Text.gameObject.SetActive(!string.IsNullOrEmpty(data.Text));

			bool hasIcon = data.Sprite != null || !string.IsNullOrEmpty(data.SpritePath);
			m_Icon.gameObject.SetActive(hasIcon);
			if (hasIcon)
			{
				m_Icon.color = data.SpriteColor;
				if (data.Sprite != null)
					m_Icon.sprite = data.Sprite;
				else
					m_Icon.LoadImage(data.SpritePath);
			}

			m_Content.anchoredPosition = position;
			m_Content.gameObject.SetActive(true);

			// Fade in and drift up together; the fade out ends with the move.
			Panel_Overlay.FeedbackData.AnimationSettings animation = data.Animation;
			m_Sequence = DOTween.Sequence();
			m_Sequence.Append(m_CanvasGroup.DOFade(1f, animation.FadeIn));
			m_Sequence.Join(m_Content.DOAnchorPosY(position.y + MOVE_DISTANCE, animation.Move));
			m_Sequence.Insert(Mathf.Max(0f, animation.Move - animation.FadeOut), m_CanvasGroup.DOFade(0f, animation.FadeOut));
			m_Sequence.OnComplete(() =>
			{
				m_Sequence = null;
				ResetLayout();
			});
		}
	}
}
