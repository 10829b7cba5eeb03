using System.Collections.Generic;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// One card of a mini game's tutorial: a title, a description and a picture (the prize item's
	/// thumbnail or an image URL), an optional glow and an arrow towards the next card. Cards
	/// fade in, bounce up into place and then show their arrow.
	/// </summary>
	public class MiniGameTutorialCardUI : MonoBehaviour
	{
		/// <summary>A card's content, from code or from the mini game's "cards_data" JSON.</summary>
		public class Settings
		{
			public string Title;
			public string Description;
			public ShopItem Item;
			public string ImageUrl;
			public bool HasEffect;

			public Settings(string title, string description, ShopItem item, string imageUrl, bool hasEffect)
			{
				Title = title;
				Description = description;
				Item = item;
				ImageUrl = imageUrl;
				HasEffect = hasEffect;
			}

			/// <summary>
			/// A card from {"title", "description", "image_url", "item_id", "has_effect"}; the
			/// item is taken when the shop already holds it. Null for no data.
			/// </summary>
			public static Settings Load(Dictionary<string, object> data)
			{
				if (data == null)
				{
					return null;
				}
				data.GetValidEntry("title", out string title, string.Empty);
				data.GetValidEntry("description", out string description, string.Empty);
				data.GetValidEntry("image_url", out string imageUrl, null);
				data.GetValidEntry("has_effect", out bool hasEffect, false);
				ShopItem item = data.GetValidEntry("item_id", out string itemId, null) && Services.Ref.Shop.Exists
					? Services.Shop.GetItemSync(itemId)
					: null;
				return new Settings(title, description, item, imageUrl, hasEffect);
			}
		}

		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription = null;
		[SerializeField] private GARRAREXImage m_ImgPicture = null;
		[SerializeField] private GARRAREXImage m_ImgEffect = null;
		[SerializeField] private GARRAREXImage m_ImgArrow = null;
		[SerializeField] private CanvasGroup m_CanvasGroup = null;
		[SerializeField] private RectTransform m_Content = null;

		public void SetEffectColour(Color colour)
		{
			if (m_ImgEffect != null)
			{
				m_ImgEffect.color = colour;
			}
		}

		/// <summary>Fills the card; showArrow shows its arrow at once (else AnimateArrow does).</summary>
		public void Setup(Settings settings, bool showArrow, Color titleColour, Color arrowColour)
		{
			m_TxtTitle.text = settings.Title;
			m_TxtTitle.color = titleColour;
			m_TxtDescription.text = settings.Description;
			if (m_ImgEffect != null)
			{
				m_ImgEffect.gameObject.SetActive(settings.HasEffect);
			}
			if (settings.Item != null)
			{
				m_ImgPicture.LoadImage(settings.Item);
			}
			else if (!string.IsNullOrEmpty(settings.ImageUrl))
			{
				m_ImgPicture.LoadImage(settings.ImageUrl);
			}
			if (m_ImgArrow != null)
			{
				m_ImgArrow.color = arrowColour;
				m_ImgArrow.gameObject.SetActive(showArrow);
			}
		}

		public void Hide(bool instant)
		{
			if (instant)
			{
				m_CanvasGroup.alpha = 0f;
			}
			else
			{
				m_CanvasGroup.DOFade(0f, 0.2f);
			}
		}

		public void Show(float duration)
		{
			m_CanvasGroup.DOFade(1f, duration);
		}

		/// <summary>Moves the card up from offset below its place over duration, with a bounce.</summary>
		public void AnimateBounce(float offset, float duration)
		{
			RectTransform target = m_Content != null ? m_Content : (RectTransform)transform;
			float restY = target.anchoredPosition.y;
			target.anchoredPosition = new Vector2(target.anchoredPosition.x, restY - offset);
			target.DOAnchorPosY(restY, duration).SetEase(Ease.OutBack);
		}

		/// <summary>Shows the arrow, fading it in over duration.</summary>
		public void AnimateArrow(float duration)
		{
			if (m_ImgArrow == null)
			{
				return;
			}
			Color colour = m_ImgArrow.color;
			m_ImgArrow.color = new Color(colour.r, colour.g, colour.b, 0f);
			m_ImgArrow.gameObject.SetActive(true);
			m_ImgArrow.DOFade(colour.a, duration);
		}
	}
}
