/*
 * Runs a panel with a scrolling list, a header, a main image with title and description, and one
 * action button. Callers fill it through the public Update and Refresh methods and receive cell
 * setup, action presses and close presses through the Action fields. The header layout depends on
 * its inputs. With an icon URL, the text block stays hidden until OnHeaderIconLoaded sizes the
 * icon and places the text beside it; without one, the text sits 24 units from the edge.
 */
using System;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.UI.Framework;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	public class Panel_MiniTravel : Panel
	{
		public override ePanelLocation PanelLocation => ePanelLocation.Game;
		public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;

		/// <summary>
		/// Left insets for the header text: 24 from the edge alone, plus 8 more when it sits beside
		/// a loaded icon.
		/// </summary>
		private const float SpaceFromEdge = 24f;
		private const float SpaceFromIcon = 8f;
		
		[NonSerialized] public Action OnClosePressedEvent;
		[NonSerialized] public Action OnActionPressedEvent;
		[NonSerialized] public Action<EnhancedScrollerCellView, int> OnCellHandleEvent;
		
		[SerializeField] private GARRAREXEnhancedScroller m_Scroller;
		
		[SerializeField] private GARRAREXImage m_ImgHeaderBackground;
		[SerializeField] private GARRAREXImage m_ImgHeaderIcon;
		[SerializeField] private RectTransform m_RTHeaderTextParent;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtHeaderMajorText;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtHeaderMinorText;

		[SerializeField] private GARRAREXImage m_ImgMain;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription;
		
		[SerializeField] private GARRAREXButton m_ActionButton;
		[SerializeField] private GARRAREXImage m_ImgActionButton;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtActionButton;
		
		/// <summary>
		/// The size-check handler is removed first so repeated calls never attach it twice. It is
		/// re-attached only for more than five cells, so 8 cells keep it and 3 cells drop it.
		/// </summary>
		public void RefreshScroller(int size)
		{
			// The scroller needs to recalculate its content size shortly after it's cells are initialised
			m_Scroller.EnhancedScrollerComponent.OnContainerSizeChange -= m_Scroller.TriggerSizeCheck;
			
			// If the scroller's container is less than the scroller size the so the content does not need to be centered we don't need to recalculate the size  
			if (size > 5)
			{
				m_Scroller.EnhancedScrollerComponent.OnContainerSizeChange += m_Scroller.TriggerSizeCheck;
			}
			
			m_Scroller.Reload(size);
		}

		public void UpdateHeader(string backgroundUrl, string iconUrl, string majorText, string minorText)
		{
			if (!string.IsNullOrEmpty(backgroundUrl))
			{
				// There is a background image
				m_ImgHeaderBackground.gameObject.SetActive(true);
				m_ImgHeaderBackground.LoadImage(backgroundUrl);
			}
			else
			{
				m_ImgHeaderBackground.gameObject.SetActive(false);
			}
			
			if (!string.IsNullOrEmpty(iconUrl))
			{
				// There is an icon
				m_RTHeaderTextParent.gameObject.SetActive(false);
				m_ImgHeaderIcon.gameObject.SetActive(true);
				m_ImgHeaderIcon.LoadImage(iconUrl, OnHeaderIconLoaded);
			}
			else
			{
				// There is no Icon
				m_RTHeaderTextParent.SetLeft(SpaceFromEdge);
				m_RTHeaderTextParent.gameObject.SetActive(true);
				m_ImgHeaderIcon.gameObject.SetActive(false);
			}

			m_TxtHeaderMajorText.text = majorText;
			if (!string.IsNullOrEmpty(minorText))
			{
				// There is a minor text
				m_TxtHeaderMinorText.gameObject.SetActive(true);
				m_TxtHeaderMinorText.text = minorText;
				// Puts the minor text's lower anchor and the major text's upper anchor both at 0.6
				// of the height, splitting the area there. Without minor text, the major text
				// spans the full height and is vertically centred.
				m_TxtHeaderMinorText.rectTransform.anchorMin = new Vector2(0, 0.6f);
				m_TxtHeaderMajorText.rectTransform.anchorMax = new Vector2(1, 0.6f);
				m_TxtHeaderMajorText.alignment = TextAlignmentOptions.TopLeft;
			}
			else
			{
				m_TxtHeaderMinorText.gameObject.SetActive(false);
				m_TxtHeaderMajorText.rectTransform.anchorMax = new Vector2(1, 1);
				m_TxtHeaderMajorText.alignment = TextAlignmentOptions.MidlineLeft;
			}
		}
		
		public void UpdateDetail(string imgUrl, string title, string desc)
		{
			m_ImgMain.LoadImage(imgUrl);
			m_TxtTitle.text = title;
			m_TxtDescription.text = desc;
		}
		
		public void UpdateButton(string text, Color textColor, Color bgColor)
		{
			m_TxtActionButton.text = text;
			m_TxtActionButton.color = textColor;
			m_ImgActionButton.color = bgColor;
		}
		
		public void SetButtonInteractability(bool interactable)
		{
			m_ActionButton.interactable = interactable;
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			// Routes the scroller's cell callback to OnCellHandleEvent, so callers fill cells
			// without touching the scroller.
			m_Scroller.CellHandling = CellHandling;
		}

		private void CellHandling(EnhancedScrollerCellView cell, int index)
		{
			OnCellHandleEvent.AttemptInvoke(cell, index);
		}
		
		public void OnActionPressed()
		{
			OnActionPressedEvent.AttemptInvoke();
		}
		
		public void OnClosePressed()
		{
			OnClosePressedEvent.AttemptInvoke();
		}
		
		private void OnHeaderIconLoaded(bool success)
		{
			if (success)
			{
				// Resize the icon to maintain the aspect ratio
				RectTransform iconTransform = m_ImgHeaderIcon.rectTransform;
				RectTransform parent = (RectTransform)iconTransform.parent;
				// Shrinks the icon to the parent's height when the sprite is taller, keeping its
				// ratio. A 200 by 100 pixel sprite at 1 pixel per unit in an 80-high parent
				// becomes 160 by 80, and the text then starts 160 + 24 + 8 = 192 from the left.
				Vector2 normalisedIconSize = m_ImgHeaderIcon.sprite.rect.size / m_ImgHeaderIcon.pixelsPerUnit;
				float minY = Mathf.Min(normalisedIconSize.y, parent.rect.height);
				float minX = minY * normalisedIconSize.x / normalisedIconSize.y;
				iconTransform.sizeDelta = new Vector2(minX, minY);
				
				// Resize the text area to maintain left space
				m_RTHeaderTextParent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, minY);
				m_RTHeaderTextParent.SetLeft(minX + SpaceFromEdge + SpaceFromIcon);
			}
			else
			{
				// Icon failed to load
				m_ImgHeaderIcon.gameObject.SetActive(false);
				
				// A failed icon hides itself, and the text falls back to the plain edge inset.
				m_RTHeaderTextParent.SetLeft(SpaceFromEdge);
			}

			// Shown in both cases, completing the reveal that UpdateHeader deferred.
			m_RTHeaderTextParent.gameObject.SetActive(true);
		}
	}
}
