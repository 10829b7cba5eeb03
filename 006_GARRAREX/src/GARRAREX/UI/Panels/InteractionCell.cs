/*
 * Fills one grid cell from an InteractionDocument and hands that document back on a press. Setup
 * stores the document first, so the late image load and OnPressed both act on whichever document
 * the cell holds last. The cost line shows the price, a free-cost text or nothing, and Select only
 * toggles the picked mark.
 */
using System;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// One thing in the interaction picker's grid (a gift, an animation): its picture, name,
	/// price and tooltip flag, greyed when it cannot be had, and a mark when picked. A press
	/// hands its document to m_OnPressedCallback.
	/// </summary>
	public class InteractionCell : MonoBehaviour
	{
		[SerializeField] private GARRAREXImage m_ImgIcon = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtCost = null;
		[SerializeField] private GARRAREXImage m_ImgCost = null;
		[SerializeField] private GARRAREXImage m_ImgFlag = null;
		[SerializeField] private CanvasGroup m_CanvasGroup = null;
		[SerializeField] private GameObject m_Selected = null;

		public Action<InteractionDocument> m_OnPressedCallback;

		private InteractionDocument m_Document;

		public void Setup(InteractionDocument document, bool enabled, bool displayPrices, string flagIconUrl, string costImageUrl, GARRAREXImage.ImageSettings imageSettings)
		{
			m_Document = document;
			m_TxtName.text = document.title;
			if (document.image != null)
			{
				if (document.image.Texture != null)
				{
					m_ImgIcon.SetTexture(document.image.Texture);
				}
				else
				{
					// The load may finish after Setup has run again with another document; the
					// m_Document check drops that stale texture.
					document.image.LoadImage((success, image) =>
					{
						if (success && m_Document == document)
						{
							m_ImgIcon.SetTexture(image.Texture);
						}
					});
				}
			}

			// The price shows only with prices on and a positive cost. For example, itemCost 0
			// with freeCostText set shows that text instead, without the cost image.
			bool showCost = displayPrices && document.itemCost > 0;
			m_TxtCost.gameObject.SetActive(showCost);
			m_ImgCost.gameObject.SetActive(showCost && !string.IsNullOrEmpty(costImageUrl));
			if (showCost)
			{
				m_TxtCost.text = document.itemCost.ToString();
				if (!string.IsNullOrEmpty(costImageUrl))
				{
					m_ImgCost.LoadImage(costImageUrl, null, imageSettings);
				}
			}
			else if (displayPrices && !string.IsNullOrEmpty(document.freeCostText))
			{
				m_TxtCost.gameObject.SetActive(true);
				m_TxtCost.text = document.freeCostText;
			}

			m_ImgFlag.gameObject.SetActive(!string.IsNullOrEmpty(flagIconUrl));
			if (!string.IsNullOrEmpty(flagIconUrl))
			{
				m_ImgFlag.LoadImage(flagIconUrl, null, imageSettings);
			}
			// A disabled cell is only dimmed to half opacity; OnPressed still passes its document
			// on.
			m_CanvasGroup.alpha = enabled ? 1f : 0.5f;
		}

		public void Select(bool selected)
		{
			m_Selected.SetActive(selected);
		}

		/// <summary>The cell's button calls this.</summary>
		public void OnPressed()
		{
			// Before the first Setup the cell holds no document, so a press does nothing.
			if (m_Document != null)
			{
				m_OnPressedCallback?.Invoke(m_Document);
			}
		}
	}
}
