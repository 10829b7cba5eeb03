using System;
using DG.Tweening;
using Brivator;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// One reward card of a claim screen: a currency amount with its icon, or a shop item with its
	/// thumbnail and name, over an optional picture. It fades in and out, flies in from the button
	/// that was claimed, and bounces when it joins a list.
	/// </summary>
	public class Prefab_ClaimItem : MonoBehaviour
	{
		private const float FADE_TIME = 0.25f;
		private const float FLY_TIME = 0.5f;

		[SerializeField] private CanvasGroup m_CanvasGroup;
		[SerializeField] private RectTransform m_Rect;
		[SerializeField] private GARRAREXImage m_ImgItem;
		[SerializeField] private GARRAREXImage m_ImgBackground;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtValue;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
		[SerializeField] private Sprite[] m_CurrencySprites;

		private float m_Delay;

		/// <summary>
		/// Shows a balance entry (its amount and currency icon) or a shop item entry. In a list the
		/// name is hidden.
		/// </summary>
		public void Setup(Panel_DailyBonusClaim.sClaimData data, bool inList)
		{
			m_Delay = 0f;
			if (data.Item != null)
			{
				Setup(data.Item, inList, data.ImageURL);
				return;
			}

			m_TxtValue.gameObject.SetActive(true);
			m_TxtValue.text = Localisation.ConvertNumber(data.Value);
			m_TxtName.gameObject.SetActive(false);
			int icon = (int)data.ValueType;
			if (m_CurrencySprites != null && icon < m_CurrencySprites.Length)
			{
				m_ImgItem.overrideSprite = m_CurrencySprites[icon];
			}
			SetBackground(data.ImageURL, null);
		}

		/// <summary>
		/// Shows a shop item: its thumbnail, and its name when not in a list (or when the custom
		/// background asks for it). Setting up waits delay seconds, so the cards of a list appear
		/// one after another.
		/// </summary>
		public void Setup(ShopItem item, bool inList, string imageURL, float delay = 0f, Panel_AwardItem.CustomSingleItemBackgroundData customBackgroundData = null)
		{
			m_Delay = delay;
			m_TxtValue.gameObject.SetActive(false);
			bool showName = !inList || (customBackgroundData != null && customBackgroundData.ShowItemText);
			m_TxtName.gameObject.SetActive(showName && item != null);
			if (item != null)
			{
				m_TxtName.text = item.Name;
				m_ImgItem.LoadImage(item);
			}
			SetBackground(imageURL, customBackgroundData);
		}

		private void SetBackground(string imageURL, Panel_AwardItem.CustomSingleItemBackgroundData customBackgroundData)
		{
			if (customBackgroundData != null && customBackgroundData.BackgroundImage != null)
			{
				m_ImgBackground.gameObject.SetActive(true);
				m_ImgBackground.overrideSprite = customBackgroundData.BackgroundImage;
				m_ImgBackground.rectTransform.anchoredPosition = customBackgroundData.LocalPosition;
				m_ImgBackground.rectTransform.sizeDelta = customBackgroundData.ImageSizeDelta;
				return;
			}

			bool hasImage = !string.IsNullOrEmpty(imageURL);
			m_ImgBackground.gameObject.SetActive(hasImage);
			if (hasImage)
			{
				m_ImgBackground.LoadImage(imageURL);
			}
		}

		public void Show()
		{
			m_CanvasGroup.DOKill();
			m_CanvasGroup.alpha = 0f;
			m_CanvasGroup.DOFade(1f, FADE_TIME).SetDelay(m_Delay);
		}

		public void Hide()
		{
			m_CanvasGroup.DOKill();
			m_CanvasGroup.DOFade(0f, FADE_TIME);
		}

		/// <summary>
		/// Flies the card from a position and size (the claimed button's) to where it stands now,
		/// then calls onFinished.
		/// </summary>
		public void AnimatePosition(Vector3 fromPosition, Vector2 fromSize, Action onFinished)
		{
			Vector3 targetPosition = m_Rect.position;
			Vector2 targetSize = m_Rect.sizeDelta;
			m_Rect.position = fromPosition;
			m_Rect.sizeDelta = fromSize;
			m_Rect.DOSizeDelta(targetSize, FLY_TIME).SetEase(Ease.OutBack);
			m_Rect.DOMove(targetPosition, FLY_TIME).SetEase(Ease.OutBack).OnComplete(() => onFinished?.Invoke());
		}

		public void AnimateBounce()
		{
			m_Rect.localScale = Vector3.zero;
			m_Rect.DOScale(1f, FLY_TIME).SetEase(Ease.OutBounce).SetDelay(m_Delay);
		}
	}
}
