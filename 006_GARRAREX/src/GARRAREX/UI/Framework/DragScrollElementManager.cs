using System;
using System.Collections;
using System.Collections.Generic;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Framework
{
    /// <summary>
	/// Handles the reordering logic for reorderable lists
	/// When an object is to be dragged in a reorderable list:
	///		- Original object is scaled up and positioned to be dragged as the parent object
	///		- A dummy object is created of size the original object that sitts in the place of the original object
	///		- An effect object
	///		- The dragging object is checked against items for checks to switch the dummy in its place
	///		- When the dragging object is released the dummy object is placed back in the drag obkect's position
	///			- the data is reorderd 
    /// </summary>
    public class DragScrollElementManager : MonoBehaviour
	{
		#region Constants
		private const float SCROLL_EDGE_PADDING = 10f; // Padding of the dragged item inside the drag effect
		private const float DRAG_EFFECT_ALPHA = 0.6f; // Alpha of the drag effect while dragging
		private const float DRAG_SCROLL_TIME = 0.75f; // Seconds the dummy object must stay at the bounds before the list scrolls
		#endregion

		#region Private Variables
        private Vector2 m_PreviousTouch = Vector2.zero; // The last frame poiint touch

		// Dragging and dummy elements
        private RectTransform m_DraggingItem;
        private RectTransform m_DummyTransform;
		private LayoutElement m_DummyLayoutElement;

        private RectTransform m_ScrollContainer; // Parent scroll of the list
        private bool m_ScrollUp; // Bool for the direction the list visually moving. Actual scroll rect data direction differs based on vertically or horiztonally scrolling
		
        private EnhancedScrollerCellView m_DraggingCellView; // The cell view script of the dragging element
        private SmallList<EnhancedScrollerCellView> m_ActiveCells = new SmallList<EnhancedScrollerCellView>(); // All the active cells in the scroller
		private List<iDraggableListData> m_DataList = new List<iDraggableListData>(); // The data of the parent scroller

        private GARRAREX.UI.Components.GARRAREXEnhancedScroller m_ParentScroller; // The scroller reference
		private Action<int> OnDragFinished; // The callback of when the finishing draggin the item

        /// <summary>
        /// Updated as the dummy moves. ResetDummyObject uses it to put the item back at the dummy's
        /// final slot.
        /// </summary>
        private int m_DragSiblingIndex; // The sibling index of dragging element. This denotes the position it was when it was instantiated
        private float m_NewScrollPos;
        private int m_StartDataIndex; // The starting index of when the object started dragging
        private int m_EndDataIndex; // the ending index of when the object is to be released
        
		// Object shown to when dragging an object called ScollEffect
        private RectTransform m_ScrollEffectTransform;
        private CanvasGroup m_ScrollEffectCanvasGroup;

        private bool m_CheckScrollDelay; // Bool for whether or not the dummy object is out of screen bounds and time it to have items be dragged and swapped
        private float m_ScrollDelayTime; // Time delay for whether or not the dummy object is out of screen bounds and time it to have items be dragged and swapped
		private bool m_Horizontal; // Checks the scroller if it is horizontal or not
        #endregion

        private void Awake()
        {
            // Both helper objects are created once and reused for every drag. Between drags they
            // sit under this transform with zero size or zero alpha.
            GameObject effect = new GameObject("Drag Effect", new Type[]{ typeof(RectTransform), typeof(CanvasGroup) });
            m_ScrollEffectTransform = effect.GetComponent<RectTransform>();
            m_ScrollEffectTransform.SetParent(transform);
            m_ScrollEffectCanvasGroup = effect.GetComponent<CanvasGroup>();
            m_ScrollEffectCanvasGroup.alpha = 0f;

            GameObject dummyObj = new GameObject("DummyScollObject", new Type[]
            {
                typeof(RectTransform),
                typeof(LayoutElement)
            });
            m_DummyTransform = dummyObj.GetComponent<RectTransform>();
            m_DummyTransform.SetParent(transform);
            m_DummyTransform.sizeDelta = Vector2.zero;
            
            m_DummyLayoutElement = dummyObj.GetComponent<LayoutElement>();
        }
        #region Drag Scroll Handling
        /// <summary>
        /// Sets up objects for dragging
        /// </summary>
        /// <param name="draggingCellView">Cell view script of the selected dragging element</param>
        /// <param name="dataList">The data of the parent scroller</param>
        /// <param name="finishDragCallback">The callback for when the selected object has finished dragging</param>
		public void StartDraggingElement(EnhancedScrollerCellView draggingCellView, ref List<iDraggableListData> dataList, Action<int> finishDragCallback)
        {
            // Hidden until Delay has placed it over the dummy, so it never shows for a frame at a
            // stale position.
            m_ScrollEffectTransform.gameObject.SetActive(false);

            m_DraggingItem = draggingCellView.gameObject.GetComponent<RectTransform>();
            m_DraggingCellView = draggingCellView;
            OnDragFinished = finishDragCallback;
            // The caller's list object is kept by reference, so the DataIndex changes made on
            // finish are visible to the caller.
            m_DataList = dataList;

			m_ParentScroller = draggingCellView.ParentScrollList;
            m_NewScrollPos = m_ParentScroller.EnhancedScrollerComponent.ScrollPosition;

            if(m_ParentScroller != null)
            {
                m_ActiveCells = m_ParentScroller.ActiveCellViews;
                m_StartDataIndex = draggingCellView.dataIndex;
                m_ScrollContainer = m_ParentScroller.ScrollAreaRect;
                m_DragSiblingIndex = m_DraggingItem.transform.GetSiblingIndex();
                m_Horizontal = m_ParentScroller.EnhancedScrollerComponent.scrollDirection == EnhancedScroller.ScrollDirectionEnum.Horizontal;
                m_ParentScroller.EnableReorderableList();
                m_PreviousTouch = Input.mousePosition;

                SetupDummyObject();
            }
        }

        /// <summary>
        /// Sets up the necessary objects for the scroll
        /// </summary>
        private void SetupDummyObject()
        {
            Transform originalParent = m_DraggingItem.transform.parent;
            LayoutElement originalLayoutElement = m_DraggingItem.GetComponent<LayoutElement>();
            Vector2 originalSizeDelta = m_DraggingItem.sizeDelta;
            Vector2 originalAnchoredPosition = m_DraggingItem.anchoredPosition;

            // Create a temp drag effect
            m_ScrollEffectTransform.SetParent(m_ScrollContainer);
            m_ScrollEffectTransform.localScale = Vector3.one;
            m_ScrollEffectTransform.transform.position = new Vector3(m_DraggingItem.position.x, m_DraggingItem.position.y, 0);
            m_ScrollEffectTransform.sizeDelta = originalSizeDelta;

            // Scale and parent original item to top level
            m_DraggingItem.SetParent(m_ScrollEffectTransform);
            m_DraggingItem.localScale = Vector3.one;
            m_DraggingItem.localPosition = Vector3.zero;
            m_DraggingItem.SetAnchor(AnchorPresets.StretchAll);

            Vector2 minVect = m_DraggingItem.offsetMin;
            Vector2 maxVect = m_DraggingItem.offsetMax;

            minVect.x = SCROLL_EDGE_PADDING;
            maxVect.x = -SCROLL_EDGE_PADDING;

            minVect.y = SCROLL_EDGE_PADDING;
            maxVect.y = -SCROLL_EDGE_PADDING;

            m_DraggingItem.offsetMax = maxVect;
            m_DraggingItem.offsetMin = minVect;

            m_DraggingItem.anchoredPosition = Vector2.zero;
            m_DraggingItem.sizeDelta = Vector2.zero;

            // Assign duplicate data to dummy object
            m_DummyTransform.SetParent(originalParent);
            m_DummyTransform.localScale = Vector3.one;
            m_DummyTransform.sizeDelta = originalSizeDelta;
            m_DummyLayoutElement.minHeight = originalLayoutElement.minHeight;
            m_DummyLayoutElement.minWidth = originalLayoutElement.minWidth;
            // The dummy takes the dragged item's slot, and the min sizes above make the layout
            // reserve the same gap.
            m_DummyTransform.SetSiblingIndex(m_DragSiblingIndex);
            m_DummyTransform.anchoredPosition = originalAnchoredPosition;

            m_ScrollEffectCanvasGroup.alpha = DRAG_EFFECT_ALPHA;

            StartCoroutine(Delay());
        }

        /// <summary>
        /// Temp delay to position temp drag effect after layout has been refreshed
        /// </summary>
        /// <returns></returns>
        private IEnumerator Delay()
        {
            // Waits until layout has placed the dummy in its slot, because the effect is
            // positioned from the dummy.
            yield return new WaitForEndOfFrame();
            m_ScrollEffectTransform.transform.position = new Vector3(m_DummyTransform.position.x, m_DummyTransform.position.y, 0);
            m_ScrollEffectTransform.gameObject.SetActive(true);
        }

        /// <summary>
        /// Resets all objects used in ordering
        /// </summary>
        private void ResetDummyObject()
        {
            m_ScrollEffectCanvasGroup.alpha = 0f;

            // The parent is read before the dummy is moved away, because the dragged item must
            // return to that parent.
            Transform originalParent = m_DummyTransform.transform.parent;
            m_DummyTransform.SetParent(transform);
            m_DummyTransform.sizeDelta = Vector2.zero;

            // The item is dropped where the dummy last stood, not where it started.
            m_DraggingItem.SetParent(originalParent);
            m_DraggingItem.transform.localScale = Vector3.one;
            m_DraggingItem.SetSiblingIndex(m_DragSiblingIndex);

            m_DummyTransform.localPosition = Vector3.zero;
            m_ScrollEffectTransform.SetParent(transform);
            m_ScrollEffectTransform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Reorders list and resets object states when the object is done dragging
        /// </summary>
        public void FinishDraggingElement()
        {
            GARRAREX.UI.Components.GARRAREXEnhancedScroller scroller = m_DraggingCellView.ParentScrollList;
            int endIndex = m_EndDataIndex;
			bool draggingRight = m_StartDataIndex > endIndex;

            // Checks the appropriate position of the dummy object to sibling index. Handles a unity check 
			// that checks if the child is aligned to the top left to scroll correctly
            if(draggingRight && m_DragSiblingIndex > 0 && m_DragSiblingIndex != 1)
                ++endIndex;

			// Only items between the old and new positions shift. Start 5, end 2 with the dummy
			// past slot 1 gives an end of 3: item 5 takes 3, and items 3 and 4 become 4 and 5.
			// Start 2, end 5: item 2 takes 5, and items 3, 4 and 5 become 2, 3 and 4.
			int startIndex = draggingRight ? endIndex : m_StartDataIndex;
            int lastIndex = draggingRight ? m_StartDataIndex : endIndex;

            // Reorders the dragging element by its index based on the orentation of the scroller
            m_DataList[m_StartDataIndex].DataIndex = endIndex;

            // Shifts in between appropriate indexes by 1 when item drag is complete
            for (int i = startIndex; i <= lastIndex; ++i)
            {
                if (m_StartDataIndex != i)
                    m_DataList[i].DataIndex += draggingRight ? 1 : -1;
            }

            // Disable reordering so the list can properly disable scrolling
            if (scroller != null)
                scroller.DisableReorderableList();
            
            m_ScrollEffectCanvasGroup.alpha = 1f;

            // Resets all variables needed for ordering
            ResetDummyObject();
            
            // Callback when the dragging is finished
            OnDragFinished.AttemptInvoke(endIndex);
            // Applies the last position reached by edge scrolling, or the start position if none
            // was reached, before the reload that keeps the position.
            m_ParentScroller.EnhancedScrollerComponent.ScrollPosition = m_NewScrollPos;
            scroller.ReloadKeepPosition(m_DataList.Count);

            Reset();
        }

        private void Reset()
        {
            // A new list is assigned so the next drag does not read this scroller's cells.
            m_ActiveCells = new SmallList<EnhancedScrollerCellView>();
            m_DraggingItem = null;
            m_DraggingCellView = null;
            m_StartDataIndex = 0;
            m_EndDataIndex = 0;
            m_ParentScroller = null;
            m_CheckScrollDelay = false;
            m_ScrollDelayTime = 0;
        }

        /// <summary>
        /// Checks scroll view data for visible objects. Moves and scales dragged objects
        /// </summary>
        public void Update()
        {
            // Releasing the mouse button ends a drag in progress. With no drag in progress, Update
            // does nothing.
            if(!Input.GetMouseButton(0) || m_DraggingItem == null)
            {
                if(m_DraggingItem != null)
                    FinishDraggingElement();

                return;
            }
            
            Vector2 touchPos = Input.mousePosition;
            Vector2 dPos = touchPos - m_PreviousTouch;

            Vector2 anchorPos = m_DummyTransform.anchoredPosition;
            // Each times the height of the rect transform 
            //    The ratio of the difference of the last position on the screen and the current mouse position and the width of the screen blocked by the pause menu
            if(!m_Horizontal)
            {
                float pauseMenuBlockedHeight = Screen.height * (1f-Services.UIManager.LetterboxScale);
                // The mouse delta is scaled from screen pixels to reference units over the
                // unblocked height, which is Screen.height * LetterboxScale. With reference 1080,
                // screen 2160 and scale 1, a 30 px move shifts the dummy 15 units. With scale 0.5,
                // the same move shifts it 30 units.
                float referenceHeightDifference = Services.UIManager.ReferenceResolution.y * (Mathf.Abs(dPos.y)/(Screen.height-pauseMenuBlockedHeight));
                anchorPos.y += dPos.y > 0 ? referenceHeightDifference : -referenceHeightDifference;
            }
            else
            {
                float pauseMenuBlockedWidth = Screen.width * (1f-Services.UIManager.LetterboxScale);
                float referenceWidthDifference = Services.UIManager.ReferenceResolution.x * (Mathf.Abs(dPos.x)/(Screen.width-pauseMenuBlockedWidth));
                anchorPos.x += dPos.x > 0 ? referenceWidthDifference : -referenceWidthDifference;
            }
            m_DummyTransform.anchoredPosition = anchorPos;

            // List is scrolling up. If scrolling a horizontal list, the "up" direction is to the right
            if(m_Horizontal ? dPos.x < 0 : dPos.y > 0)
                m_ScrollUp = true;
            // List is scrolling down. If scrolling a horizontal list, the "down" direction is to the left
            else if(m_Horizontal ? dPos.x > 0 : dPos.y < 0)
                m_ScrollUp = false;

            int newSiblingIndex = -1;
            // Reset every frame. If no cell qualifies, the end index is 0.
            m_EndDataIndex = 0;
            // The last qualifying cell overwrites earlier ones, so the end index is the furthest
            // cell the dummy has passed in list order.
            for (int i = 0, iend = m_ActiveCells.Count; i < iend; ++i)
            {
                // If visible object is not dragging object
                if(m_DraggingCellView.dataIndex != m_ActiveCells[i].dataIndex)
                {
                    RectTransform activeRect = m_ActiveCells[i].CachedRectTransform;
                    // The swap threshold is the dummy's size along the scroll axis times that
                    // cell's CellOffset.
                    float height = m_Horizontal ? m_DummyTransform.sizeDelta.x * m_DataList[m_ActiveCells[i].dataIndex].CellOffset : m_DummyTransform.sizeDelta.y * m_DataList[m_ActiveCells[i].dataIndex].CellOffset;
                    float compareVectY = m_Horizontal ? activeRect.anchoredPosition.x + (m_ScrollUp ? height : -height) : (m_DummyTransform.anchoredPosition.y);
                    float baseVectPos = m_Horizontal ? m_DummyTransform.anchoredPosition.x : activeRect.anchoredPosition.y + (m_ScrollUp ? -height : -height);

                    // Will set sibling index of dummy object based on its position relative to the active objects
                    // Checks for the appropriate position to set the dummy object to be in based on ordering
                    if(compareVectY < baseVectPos)
                    {
                        // Set potential new sibling index
                        newSiblingIndex = m_ActiveCells[i].transform.GetSiblingIndex();
                        m_EndDataIndex = m_ActiveCells[i].dataIndex;
                    }
                }
            }
            
            // If sibling index has changed, update sibling index for dummy object
            if(newSiblingIndex+1 != m_DragSiblingIndex)
            {
                // When moving toward the front, the dummy goes after the passed cell rather than
                // in its place.
                if (newSiblingIndex < m_DragSiblingIndex)
                    newSiblingIndex++;

                // Unity's appropriate check to scroll to the top. 
                // If dummy object sibling index is less than 1  (aka 0) then will not scroll back to the top
                if(newSiblingIndex == 0)
                    newSiblingIndex = 1;

                m_DummyTransform.SetSiblingIndex(newSiblingIndex);
                m_DragSiblingIndex = newSiblingIndex;
            }

            // Set last touch point
            m_PreviousTouch = touchPos;

            // Out of bounds check on scroller
            if(m_DragSiblingIndex == 1 && m_ScrollUp || m_DragSiblingIndex == m_ActiveCells.Count && !m_ScrollUp)
            {
                // Checks for buffer time of the delay to scroll scrollers
                // Creates visual effect of a time to prep scrolling
                // Currently is a hardcoded amount in seconds of time where the dummy object has to be visible for a certain time frame
                if(!m_CheckScrollDelay)
                {
                    // The timer starts only on the first frame at an edge. Later frames accumulate
                    // it in CheckScrollReorderableList.
                    m_CheckScrollDelay = true;
                    m_ScrollDelayTime = 0f;
                }

                // Moves the scroller and any objects that need to swap
                float newScrollPos = CheckScrollReorderableList();
                // -1 means no scroll happened. Only a real position is kept, and it is applied
                // when the drag finishes.
                if(newScrollPos >= 0f)
                    m_NewScrollPos = newScrollPos;
            }

            // Update the temp drag effect position
            m_ScrollEffectTransform.position = new Vector3(m_DummyTransform.position.x, m_DummyTransform.position.y, 0);
        }

        /// <summary>
        /// Checks the current scroller data index with the active cells and swaps the dummy object for the element it should be over
        /// </summary>
        /// <returns>Whether or not the scroller needs to scroll</returns>
        private float CheckScrollReorderableList()
        {
            // Delay bool to see if the dummy item hovering over the bounds is still active
            if(m_CheckScrollDelay)
            {
                m_ScrollDelayTime += Time.deltaTime;
                if(m_ScrollDelayTime < DRAG_SCROLL_TIME)
                    return -1;

                m_CheckScrollDelay = false;
            }

            int endIndex = m_EndDataIndex + (m_ScrollUp ? -1 : 1);
            // Steps that would land on the first or last data index are refused. With 10 items,
            // only 1 through 8 are reachable this way.
            if(endIndex <= 0 || endIndex >= m_DataList.Count - 1)
                return -1;

            if (endIndex != m_EndDataIndex)
            {
                m_EndDataIndex = endIndex;
                m_CheckScrollDelay = true;
                m_ScrollDelayTime = 0;

                // Checks list position to see if the scroller is able to move
                float newScrollPos = m_ParentScroller.EnhancedScrollerComponent.ScrollListWithDraggedItem(m_DummyTransform, m_ScrollUp, endIndex, m_StartDataIndex);
                // Scrolling can move the dummy among its siblings, so its index is read back from
                // the transform.
                m_DragSiblingIndex = m_DummyTransform.GetSiblingIndex();
                return newScrollPos;
            }
            
            return -1;
        }
        #endregion
    }
}
