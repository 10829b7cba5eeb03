/*
 * View for the edit-apartment bottom bar, which holds a category scroller, an item scroller and an
 * expandable search field. The owner fills each scroller by passing a per-cell callback and a
 * count. It receives search presses and input-field edits through the public Action fields, which
 * the UI event methods at the end forward. Expanding search turns off camera keyboard controls and
 * button prompts, hides the item scroller and tweens the slider open. Retracting reverses these
 * steps, but controls and prompts come back only when the retract tween completes.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

using DG.Tweening;
using Cysharp;

using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;

using Brivator;

public class EditApartmentShopItemDrawer : MonoBehaviour
{
	#region Serialized fields
    [SerializeField]
    private RectTransform m_CachedTrans = null;
    
    [Header("Category")]
	[SerializeField] 
    private GARRAREXEnhancedScroller m_CategoryScroller = null;
    
    [Header("Item")]
	[SerializeField] 
    private GARRAREXEnhancedScroller m_ItemScroller = null;

	[SerializeField] 
    private CanvasGroup m_ItemScrollerCanvasGroup = null;
	
	[Header("Search")]
	[SerializeField] 
	private GARRAREXButton m_BtnSearch = null;

	[SerializeField] 
	private RectTransform m_SearchSlider = null;

	[SerializeField] 
	private LKWDTMPInputField m_SearchInputField = null;
	
	[SerializeField] 
	private RectTransform m_SearchArrow = null;

	[SerializeField] 
	private GARRAREXImage m_ImgSearchButton = null;
	
	[SerializeField] 
	private GARRAREXTextMeshProUGUI m_TxtNoItem = null;
	#endregion

	#region Members
	public Action OnSearchPressedEvent = null;
	public Action OnExpandSearchPressedEvent = null;
	public Action<string> OnSearchIFValueChangedEvent = null;
	public Action<string> OnSearchIFEndEditEvent = null;

	/// <summary>
	/// Holds the last requested state, set as soon as a request is made and not when its tween
	/// ends.
	/// </summary>
	public bool SearchExpanded { get; private set; }
	public bool SearchDisabled { get; private set; }

	private const float SEARCH_SLIDER_TWEEN_PERIOD = 0.2f;

	private static readonly Vector2 s_SearchSliderRetractedSize = new Vector2(150f, 100f);
	private static readonly Vector2 s_SearchSliderExpandedSize = new Vector2(800f, 100f);
    #endregion

    #region Methods
    private void OnDestroy()
	{
		// If the drawer is destroyed while search is expanded, keyboard controls and prompts
		// would otherwise stay disabled. Prompts are only restored if the prompt manager still exists.
		if (SearchExpanded || DOTween.IsTweening(m_SearchSlider))
		{
			m_SearchSlider.DOKill();
			CameraManager.EnableKeyboardControls();
		}

		if (Ref.PromptManager.Exists == true)
		{
			PromptManager.EnableButtonPrompts(this);
		}
	}

	/// <summary>
	/// The handler is assigned before either reload. keepPos chooses whether to keep the current
	/// scroll position.
	/// </summary>
	public void PopulateCategoryScroller(Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int> cellHandling, int count, bool keepPos)
	{
        m_CategoryScroller.CellHandling = cellHandling;
        
        if (keepPos)
        {
            m_CategoryScroller.ReloadKeepPosition(count);
        }
        else
        {
            m_CategoryScroller.Reload(count);
        }
	}

	public void CategoryScrollerJumpToIndex(int index)
	{
		m_CategoryScroller.JumpToData(index, 0.3f, 0f, EnhancedUI.EnhancedScroller.EnhancedScroller.TweenType.linear, 0.3f, true);
	}
	
	public void RefreshActiveCategoryCellViews()
	{
		m_CategoryScroller.EnhancedScrollerComponent.RefreshActiveCellViews();
	}

	public void PopulateItemScroller(Action<EnhancedUI.EnhancedScroller.EnhancedScrollerCellView, int> cellHandling, int count, bool keepPos)
	{
		m_ItemScroller.CellHandling = cellHandling;
		
        if (keepPos)
        {
            m_ItemScroller.ReloadKeepPosition(count);
        }
        else
        {
            m_ItemScroller.Reload(count);
        }
	}

	public bool IsDraggedWithinBottomBar(PointerEventData pointerData)
	{
		// Converts screen pixels to reference-resolution units and compares the pointer with the
		// top of the cached rect. For example, a reference height of 1080 on a 2160-pixel screen
		// gives 0.5, so a pointer at y = 300 is tested as 150.
		float inverseScaleFactor = UIManager.ReferenceResolution.y / Screen.height;
		
		// EventData position is relative to the bottom left
		return (pointerData.position.y * inverseScaleFactor < m_CachedTrans.rect.yMax);
	}

	/// <summary>
	/// Hiding search also marks it disabled, so ExpandSearchButton ignores later requests. It does
	/// not retract a search that is already expanded.
	/// </summary>
	public void ShowSearchOption(bool state)
	{
		SearchDisabled = !state;
		m_SearchSlider.gameObject.SetActive(state);
	}

	public void ExpandSearchButton(bool expand)
	{
		if (!SearchDisabled)
		{
			// A running tween is killed first so a new request can reverse direction
			// mid-animation. The killed tween's OnComplete callback does not fire.
			if (DOTween.IsTweening(m_SearchSlider))
			{
				m_SearchSlider.DOKill();
			}
			
			if (expand)
			{
				CameraManager.DisableKeyboardControls();
				PromptManager.DisableButtonPrompts(this);
				
				m_ImgSearchButton.enabled = true;
				// The button image shows at once but takes no raycasts until
				// OnSearchSliderExpanded turns them back on when the slider finishes opening.
				m_ImgSearchButton.raycastTarget = false;

				// The item scroller becomes invisible and stops taking input while search is open.
				m_ItemScrollerCanvasGroup.alpha = 0f;
				m_ItemScrollerCanvasGroup.blocksRaycasts = false;

				m_SearchSlider.DOSizeDelta(s_SearchSliderExpandedSize, SEARCH_SLIDER_TWEEN_PERIOD)
					.SetEase(Ease.Linear)
					.OnComplete(OnSearchSliderExpanded);
			}
			else
			{
				// The input field hides before the slider shrinks, while OnSearchSliderExpanded
				// shows it only after the slider has grown.
				m_SearchInputField.gameObject.SetActive(false);

				m_ItemScrollerCanvasGroup.alpha = 1f;
				m_ItemScrollerCanvasGroup.blocksRaycasts = true;

				m_ImgSearchButton.enabled = false;

				m_SearchSlider.DOSizeDelta(s_SearchSliderRetractedSize, SEARCH_SLIDER_TWEEN_PERIOD)
					.SetEase(Ease.Linear)
					.OnComplete(OnSearchSliderRetracted);
			}
			
			SearchExpanded = expand;
		}
	}

	public void SetSearchButtonInteractable(bool state)
	{
		m_BtnSearch.SetInteractable(state);
	}
	
	private void OnSearchSliderExpanded()
	{
		m_SearchInputField.gameObject.SetActive(true);
        m_ImgSearchButton.raycastTarget = true;
		// The arrow faces forward while the slider is open and is turned 180 degrees on Y once it
		// has retracted.
		m_SearchArrow.localEulerAngles = Vector3.zero;
		m_SearchInputField.Select();
	}

	private void OnSearchSliderRetracted()
	{
		m_SearchArrow.localEulerAngles = new Vector3(0f, 180f, 0f);
		
		CameraManager.EnableKeyboardControls();
		PromptManager.EnableButtonPrompts(this);
	}

	public void ShowNoItemText(bool state)
	{
		// True shows the empty-search message. False loads the empty-list text but hides it.
		m_TxtNoItem.text = state ? Localisation.GetText("EditSearchEmpty") : Localisation.GetText("EmptyList");
		m_TxtNoItem.gameObject.SetActive(state);
	}
	
	public void ResetSearchInputField()
	{
		m_SearchInputField.text = string.Empty;
	}
	#endregion

	#region External Events
	public void OnExpandSearchPressed()
	{
		OnExpandSearchPressedEvent.AttemptInvoke();
	}
	
	public void OnSearchPressed()
	{
		OnSearchPressedEvent.AttemptInvoke();
	}
	
	public void OnSearchIFValueChanged(string text)
	{
		OnSearchIFValueChangedEvent.AttemptInvoke(text);
	}

	public void OnSearchIFEndEdit(string text)
	{
		OnSearchIFEndEditEvent.AttemptInvoke(text);
	}

	/// <summary>
	/// These three methods pass drag events received elsewhere to the item scroll rect, so it moves
	/// as if dragged directly.
	/// </summary>
	public void ItemScrollRectOnBeginDrag(PointerEventData eventData)
	{
		m_ItemScroller.ScrollRect.OnBeginDrag(eventData);
	}

	public void ItemScrollRectOnDrag(PointerEventData eventData)
	{
		m_ItemScroller.ScrollRect.OnDrag(eventData);
	}

	public void ItemScrollRectOnEndDrag(PointerEventData eventData)
	{
		m_ItemScroller.ScrollRect.OnEndDrag(eventData);
	}
	#endregion
}
