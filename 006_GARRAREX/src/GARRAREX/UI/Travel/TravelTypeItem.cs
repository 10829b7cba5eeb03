/*
 * One button on the travel front screen for a single eTravelType. SetupItem stores the press
 * callback, cancels any fade and loads the type's image from the "Travel" configuration's Front
 * map, keyed by the type name. It also sets a localised label and shows new or sale badges for the
 * apartment shop. The Games entry is disabled and blocked when that configuration turns Games off.
 * FadeOut lowers the canvas group's alpha to zero over a given number of seconds, and ResetAlpha
 * stops the fade and restores full opacity.
 */
using System;
using System.Collections;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

namespace GARRAREX.UI.Travel
{
	public class TravelTypeItem : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_saleObject;
		[SerializeField]
		private GameObject m_newObject;
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_typeLabel;
		[SerializeField]
		private CanvasGroup m_canvasGroup;
		[SerializeField]
		private GameObject m_Blocker;
		[SerializeField]
		private GARRAREXButton m_Btn;
		[SerializeField]
		private State_TravelFront.eTravelType m_ItemType = State_TravelFront.eTravelType.NONE;
		[SerializeField]
		private GARRAREXImage m_Img;

		private Action<TravelTypeItem> m_Callback;

		public State_TravelFront.eTravelType ItemType
		{
			get
			{
				return m_ItemType;
			}
		}

		public void ResetAlpha()
		{
			StopAllCoroutines();
			m_canvasGroup.alpha = 1;
		}

		public GARRAREXTextMeshProUGUI SetupItem(Action<TravelTypeItem> callback)
		{
			m_Callback = callback;
			ResetAlpha();
			SetupItem();
	        // Reads the configuration a second time, after the private SetupItem has read it, to
	        // decide whether Games is blocked.
	        Services.Configuration.GetValue("Travel", out GARRAREX.ConfigurationClasses.Travel travel);
	        if (m_ItemType == State_TravelFront.eTravelType.Games && !travel.Games.Enabled)
	        {
	            if (m_Btn != null)
	            {
	                m_Btn.interactable = false;
	            }
	            if (m_Blocker != null)
	            {
	                m_Blocker.SetActive(true);
	            }
	        }
	        
			// The label is returned so the caller can adjust it further.
			return m_typeLabel;
		}

		public void FadeOut(float length)
		{
			StartCoroutine(Alpha(length));
		}

		private IEnumerator Alpha(float length)
		{
			// Turns the duration into a per-second rate. For example, 0.5 seconds gives 2, so
			// alpha drops from 1 to 0 over about half a second of frames.
			length = 1 / length;
			m_canvasGroup.alpha = 1;
			while (m_canvasGroup.alpha > 0)
			{
				m_canvasGroup.alpha -= Time.deltaTime * length;
				yield return null;
			}
		}

		private void SetupItem()
		{
	        Services.Configuration.GetValue("Travel", out GARRAREX.ConfigurationClasses.Travel travel);
	        if (travel.Front != null)
	        {
	            string value;
	            if (travel.Front.TryGetValue(ItemType.ToString(), out value))
	                if (!string.IsNullOrWhiteSpace(value))
	                {
	                    m_Img?.LoadImage(value);
	            }
	        }
	        m_typeLabel.text = Brivator.Localisation.GetText(ItemType.ToString());
			if (ItemType == State_TravelFront.eTravelType.ApartmentShop)
			{
				var hasNew = ShopUtils.HasNewItems("Apartment");
				var hasSale = ShopUtils.HasSaleItems("Apartment");
				m_newObject.SetActive(hasNew);
				// The sale badge appears only when there are no new items, so "new" takes
				// precedence.
				m_saleObject.SetActive(hasSale && !hasNew);
	        }
	        else
			{
				m_saleObject.SetActive(false);
				m_newObject.SetActive(false);
	        }
		}

		public void OnBtnPressed()
		{
			m_Callback.AttemptInvoke(this);
		}
	}
}
