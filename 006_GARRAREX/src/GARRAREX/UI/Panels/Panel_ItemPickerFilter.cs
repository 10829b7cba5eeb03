/*
 * Adds search and brand filtering to the item list it inherits. The owner gives it the brand list
 * and the selected brand IDs through SetupBrandData. The brand scroller builds each cell through
 * HandleBrandCells, which keeps a record of every cell it has seen. RefreshBrandCells later
 * updates selection on those recorded cells without a reload. SetBrandBarState switches the brand
 * bar between its no-selection, selecting and item-view layouts, and the button and input handlers
 * forward events to the owner's callbacks.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	public class Panel_ItemPickerFilter : Panel_ItemPickerItems
	{
		/// <summary>
		/// Alpha for a search or brand section that is not in focus; the focused section uses full
		/// opacity (1).
		/// </summary>
		private const float UnFocused = 0.65f;

		//---------------------------------//
		//				SEARCH
		//---------------------------------//
		[SerializeField] private GameObject m_SearchBar = null;
        [SerializeField] private CanvasGroup m_SearchCanvasGroup = null;
		[SerializeField] private LKWDTMPInputField m_InputField = null;
		[SerializeField] private GameObject m_BtnClearSearch = null;
		
		//---------------------------------//
		//				Brands
		//---------------------------------//
		[SerializeField] private RectTransform m_Brands = null;
		[SerializeField] private CanvasGroup m_BrandCanvasGroup = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtBrandInfo = null;
		[SerializeField] private GameObject m_BtnBrandClear = null;
		[SerializeField] private GameObject m_BtnBrandSubmit = null;
		[SerializeField] private GARRAREXEnhancedScroller m_BrandScroller = null;
		[SerializeField] private GameObject m_BrandTextBuffer = null;
		
		//---------------------------------//
		[SerializeField] private RectTransform m_ItemPanel = null;

		private List<BrandItem> m_BrandData;
		/// <summary>
		/// Cell views the brand scroller has handed out, each added once; RefreshBrandCells walks
		/// this list so it can update selection without a full reload.
		/// </summary>
		private List<BrandCell> m_BrandCells = new List<BrandCell>();

		/// <summary>
		/// Selected brand IDs shared with the owner; cells are shown as selected when their ID is
		/// in this list.
		/// </summary>
		private List<string> m_FilterSelected;
		
		public Action<BrandItem> OnBrandPressed;
		public Action OnViewBrandsPressed;
		public Action OnClearBrandsPressed;
		public Action<string> OnSearchEnded;
		public Action OnInputPressed;
		public Action OnClearSearchPressed;
		
		/// <summary>
		/// Runs the base item setup and then connects brand cell building, so the brand scroller
		/// has its handler before SetupBrandData reloads it.
		/// </summary>
		public override void Initialise(ItemPickerDataHolder holder, ItemPickerData.PriceDisplay pricesHidden)
		{
			base.Initialise(holder, pricesHidden);
			m_BrandScroller.CellHandling = HandleBrandCells;
		}

		/// <summary>
		/// Stores the brand list and the current selection first, because both the bar state and
		/// the reload read them. The reload then starts the scroller at position 0.
		/// </summary>
		public void SetupBrandData(List<BrandItem> brandData, List<string> selected, bool hideView)
		{
			m_BrandData = brandData;
			m_FilterSelected = selected;
			SetBrandBarState(hideView);
			m_BrandScroller.Reload(m_BrandData.Count, 0f);
		}
		
		private void HandleBrandCells(EnhancedScrollerCellView cell, int index)
		{
			BrandCell b = (BrandCell)cell;
			var data = m_BrandData[index];

			b.Initialise(data, OnBrandPressed);
			
			b.ToggleSelection(m_FilterSelected.Contains(data.ID));
			
			// The scroller reuses cell views, so the same cell can come through here many times;
			// this check keeps each cell in the list only once.
			if (!m_BrandCells.Contains(b))
			{
				m_BrandCells.Add(b);
			}
		}

		/// <summary>
		/// There are three layouts. With no selection, the text says no brands and both buttons are
		/// hidden. In the selecting view the text is centred, and Clear moves to the front and
		/// shows alongside Submit. In the item view the text is left-aligned, Clear moves to the
		/// end and Submit is hidden.
		/// </summary>
		public void SetBrandBarState(bool hideView)
		{
			// A null list counts as an empty selection.
			if (m_FilterSelected == null || m_FilterSelected.Count == 0)
			{
				m_TxtBrandInfo.alignment = TMPro.TextAlignmentOptions.Left;
				m_TxtBrandInfo.text = Brivator.Localisation.GetText("ItemPicker_NoBrands");
				
				m_BtnBrandClear.SetActive(false);
				m_BtnBrandSubmit.SetActive(false);
				m_BrandTextBuffer.SetActive(true);
				return;
			}

			if (!hideView)
			{
				m_TxtBrandInfo.alignment = TMPro.TextAlignmentOptions.Center;
				// The <BRANDS> placeholder is replaced with the selection count, for example "3".
				m_TxtBrandInfo.text = LocalisationKeys.ItemPickerBrandsSelected.LocaliseWithReplacement("<BRANDS>", m_FilterSelected.Count.ToString());
				
				m_BtnBrandClear.transform.SetAsFirstSibling();
				m_BtnBrandClear.SetActive(true);
				m_BtnBrandSubmit.SetActive(true);
				m_BrandTextBuffer.SetActive(false);
			}
			else
			{
				m_TxtBrandInfo.alignment = TMPro.TextAlignmentOptions.Left;
				m_TxtBrandInfo.text = LocalisationKeys.ItemPickerBrandsItemsView.LocaliseWithReplacement("<BRANDS>", m_FilterSelected.Count.ToString());
				
				m_BtnBrandClear.transform.SetAsLastSibling();
				m_BtnBrandClear.SetActive(true);
				m_BtnBrandSubmit.SetActive(false);
				m_BrandTextBuffer.SetActive(true);
			}
		}

		/// <summary>
		/// Replaces the selection list and updates the selected state of every recorded brand cell,
		/// then redraws the bar for the new count.
		/// </summary>
		public void RefreshBrandCells(List<string> selected, bool hideView)
		{
			m_FilterSelected = selected;
			
			for (int i = 0; i < m_BrandCells.Count; ++i)
			{
				m_BrandCells[i].ToggleSelection(m_FilterSelected.Contains(m_BrandCells[i].Data.ID));
			}
			
			SetBrandBarState(hideView);
		}

		public void ToggleBrands(bool state)
		{
			m_Brands.gameObject.SetActive(state);
		}

		public void ToggleBrandItems(bool state)
		{
			m_BrandScroller.gameObject.SetActive(state);
		}
		
		public void ToggleSearch(bool state)
		{
			m_SearchBar.SetActive(state);
		}
		
		public void ToggleItemPanel(bool state)
		{
			m_ItemPanel.gameObject.SetActive(state);
		}

		/// <summary>
		/// Only the top edge offset changes; the horizontal offset stays as it was.
		/// </summary>
		public void AdjustBrandPanelHeight(float topOffset)
		{
			m_Brands.offsetMax = new Vector2(m_Brands.offsetMax.x, topOffset);
		}

		public void ToggleSearchAlpha(bool state)
		{
            m_SearchCanvasGroup.alpha = state ? 1f : UnFocused;
		}

		public void ToggleBrandAlpha(bool state)
		{
			m_BrandCanvasGroup.alpha = state ? 1f : UnFocused;
		}

		public void ClearInputField()
		{
			m_InputField.text = string.Empty;
		}

		public void ToggleClearSearchButton(bool state)
		{
			m_BtnClearSearch.SetActive(state);
		}

		public void OnBtnClearBrands()
		{
			OnClearBrandsPressed.AttemptInvoke();
        }
        public void OnBtnViewBrands()
        {
            OnViewBrandsPressed.AttemptInvoke();
        }
        public void OnBtnClearSearch()
        {
            OnClearSearchPressed.AttemptInvoke();
        }

        /// <summary>
        /// Sends the whole current text to the owner each time this handler is called.
        /// </summary>
        public void OnInputChanged()
        {
            OnSearchEnded.AttemptInvoke(m_InputField.text);
        } 
        public void OnBtnInput()
        {
            OnInputPressed.AttemptInvoke();
        }
	}
}
