/*
 * A view for one advert option. Setup fills it from CustomAdvertOptionData: it shows or hides the
 * currency icon, price tag, reward text and corner text. It loads the main and corner images from
 * WebP URLs and widens each to its texture's aspect ratio, and it stores the press callback. The
 * button is interactable only when the view is neither locked nor tweening in. TweenOut scales the
 * view to zero and then hides the button object. Loaded textures are released when an image is
 * replaced and when the view is destroyed.
 */
using System;
using System.Collections;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.CustomAdvert
{
	public class CustomAdvertOptionView : MonoBehaviour
	{
		public string ID { get { return m_ID; } }
		public RectTransform RectTrans { get { return m_CachedRect; } }
		
		[SerializeField] private RectTransform m_CachedRect;
		[SerializeField] private GameObject m_PriceTagObj;
		[SerializeField] private GameObject m_ButtonObj;
		[SerializeField] private Image m_BackgroundBox;
		[SerializeField] private Image m_CurrencyIcon;
		[SerializeField] private SpriteSwitcherNew m_SpriteSwitcher;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtPriceTag;
		[SerializeField] private GARRAREXButton m_Button;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtButton;
		[SerializeField] private GARRAREXImage m_ImgButton;
		[SerializeField] private RectTransform m_RTLoading;
		
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtReward;
		[SerializeField] private GARRAREXImage m_MainImage;
		private WebPImage m_MainWebP;
		private Texture2D m_MainTexture;
		
		[SerializeField] private GARRAREXImage m_CornerImage;
		private WebPImage m_CornerWebP;
		private Texture2D m_CornerTexture;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtCorner;
		
		private string m_ID = string.Empty;

		/// <summary>
		/// Starting true keeps the button non-interactive until SetActive or OnTweenInFinished
		/// clears the flag.
		/// </summary>
		private bool m_IsTweeningIn = true;
		private bool m_IsLocked;
		private bool m_IsTweeningOut;
		
		private Action OnButtonPressedEvent;
		
		public void Setup(CustomAdvertOptionData data)
		{
			m_ID = data.ID;

			if (string.IsNullOrEmpty(data.SpriteID))
			{
				m_CurrencyIcon.gameObject.SetActive(false);
			}
			else
			{
				m_CurrencyIcon.gameObject.SetActive(true);
				m_SpriteSwitcher.Change(data.SpriteID);
			}
			
			if (string.IsNullOrEmpty(data.PriceTagText))
			{
				m_PriceTagObj.SetActive(false);
			}
			else
			{
				m_PriceTagObj.SetActive(true);
				m_TxtPriceTag.text = data.PriceTagText;
			}
			
			// The background box shows when either reward text or a main image URL is present.
			bool isRewarded = false;
			if (!string.IsNullOrEmpty(data.RewardText))
			{
				isRewarded = true;
				
				m_TxtReward.text = data.RewardText;
				m_TxtReward.gameObject.SetActive(true);
			}
			else
			{
				m_TxtReward.gameObject.SetActive(false);
			}

			if (!string.IsNullOrEmpty(data.MainImageUrl))
			{
				isRewarded = true;
				// The old loader's texture is released before a repeated Setup replaces it.
				if (m_MainWebP != null)
				{
					m_MainWebP.DisposeTexture();
				}
				m_MainWebP = new WebPImage(data.MainImageUrl);

				m_MainWebP.LoadImage(SetImageCallback);
			}

			if (isRewarded)
			{
				m_BackgroundBox.enabled = true;
			}
			else
			{
				m_BackgroundBox.enabled = false;
			}

			// The corner image loads the same way as the main image, but it has no effect on the
			// background box.
			if (!string.IsNullOrEmpty(data.CornerImageUrl))
			{
				if (m_CornerWebP != null)
				{
					m_CornerWebP.DisposeTexture();
				}
				m_CornerWebP = new WebPImage(data.CornerImageUrl);

				m_CornerWebP.LoadImage(SetCornerImageCallback);
			}

			// An empty CornerText leaves the corner label's text and active state as they were.
			if (!string.IsNullOrEmpty(data.CornerText))
			{
				m_TxtCorner.text = data.CornerText;
				m_TxtCorner.gameObject.SetActive(true);
			}

			m_TxtButton.text = data.ButtonText;
			m_ImgButton.color = data.ButtonColor;
			
			OnButtonPressedEvent = data.OnPressed;
			SetLockButton(data.Locked);
			SetLoading(data.Loading);
			// Unity adds the "(Clone)" suffix when it instantiates an object; here it becomes
			// "Free" or "Paid". If the suffix is absent, the name is unchanged.
			name = name.Replace("(Clone)", data.IsFree ? "Free" : "Paid");
			// Called last, this clears the tween-in flag, so after Setup the button's
			// interactability depends only on Locked.
			SetActive();
		}

		public void SetLoading(bool loading)
		{
			m_RTLoading.gameObject.SetActive(loading);

			if (loading)
			{
				m_RTLoading.DOKill();
				// DOKill first stops tweens from stacking. The loop then spins the spinner one
				// full turn per second, at constant speed, with no end.
				m_RTLoading.DOLocalRotate(new Vector3(0f, 0f, -360f), 1f, RotateMode.FastBeyond360)
				           .SetLoops(-1)
				           .SetEase(Ease.Linear);
			}
			else
			{
				m_RTLoading.DOKill();
			}
		}
		
		public void SetLockButton(bool lockButton)
		{
			m_IsLocked = lockButton;
			RefreshButtonInteractability();
		}

		public void SetButtonText(string text)
		{
			m_TxtButton.text = text;
		}
		
		public void SetPrice(string price)
		{
			// Only the exact empty string hides the tag. Unlike Setup, a null price is written
			// through and the tag is shown.
			if (price == "")
			{
				m_PriceTagObj.SetActive(false);
				return;
			}
			
			m_TxtPriceTag.text = price;
			m_PriceTagObj.SetActive(true);
		}
		
		public void SetActive()
		{
			SetActive(true);
			m_IsTweeningIn = false;
			RefreshButtonInteractability();
		}

		public void OnTweenInFinished()
		{
			m_IsTweeningIn = false;
			RefreshButtonInteractability();
		}

		public void TweenOut()
		{
			m_IsTweeningOut = true;
			// Scales to zero over 0.3 seconds. m_IsTweeningOut stays true until the tween
			// completes.
			m_CachedRect.DOScale(Vector3.zero, 0.3f).OnComplete(OnTweenOutFinished);
		}
		
		private void OnTweenOutFinished()
		{
			m_IsTweeningOut = false;
			SetActive(false);
		}
		
		public void OnButtonPressed()
		{
			OnButtonPressedEvent.AttemptInvoke();
		}

		private void OnDestroy()
		{
			if (m_MainWebP != null)
			{
				m_MainWebP.DisposeTexture();
			}
			if (m_CornerWebP != null)
			{
				m_CornerWebP.DisposeTexture();
			}
		}

		#region Helper Methods
		private void RefreshButtonInteractability()
		{
			// For example, unlocked but still tweening in gives false. Both flags must be false to
			// enable the button.
			m_Button.interactable = !m_IsLocked && !m_IsTweeningIn;
		}
		
		/// <summary>
		/// This toggles only the button object, not the view's own GameObject.
		/// </summary>
		private void SetActive(bool active)
		{
			m_ButtonObj.gameObject.SetActive(active);
		}
		
		private IEnumerator WaiUntilTweenOutFinished(Action onFinished)
		{
			// Checks every frame until no tween-out is running, then calls onFinished.
			yield return new WaitUntil(() => !m_IsTweeningOut);
			onFinished.AttemptInvoke();
		}
		
		private void SetImageCallback(bool successful, WebPImage image)
		{
			if (successful)
			{
				m_MainTexture = image.Texture;
				// The height is kept and the width follows the texture. A 200x100 texture gives
				// ratio 2, so a height of 50 becomes a width of 100.
				float aRatio = (float)m_MainTexture.width / m_MainTexture.height;

				var rT = m_MainImage.GetComponent<RectTransform>();

				var size = rT.sizeDelta;
				size.x = size.y * aRatio;

				rT.sizeDelta = size;

				m_MainImage.SetTexture(m_MainTexture);
				m_MainImage.gameObject.SetActive(true);
			}
			else
			{
				// On failure the loader's texture is released, and the image object keeps its
				// current state.
				image.DisposeTexture();
			}
		}
		
		private void SetCornerImageCallback(bool successful, WebPImage image)
		{
			if (successful)
			{
				m_CornerTexture = image.Texture;
				// Sized the same way as the main image.
				float aRatio = (float)m_CornerTexture.width / m_CornerTexture.height;

				var rT = m_CornerImage.GetComponent<RectTransform>();

				var size = rT.sizeDelta;
				size.x = size.y * aRatio;

				rT.sizeDelta = size;

				m_CornerImage.SetTexture(m_CornerTexture);
				m_CornerImage.gameObject.SetActive(true);
			}
			else
			{
				image.DisposeTexture();
			}
		}
		#endregion
	}
}
