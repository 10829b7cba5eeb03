// Stand-in for the EnhancedScroller asset (EnhancedUI) where the game's copy lacks it: written from the game's calls, it lays cells
// out from its delegate, shows those in view and recycles the rest by cell identifier.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
	/// <summary>
	/// A virtualised list on a ScrollRect: it asks its Delegate how many cells there are and how big
	/// each is, lays them out along one axis, and shows only the cells in view, taking each from the
	/// Delegate's GetCellView. Cells that leave the view are recycled by cellIdentifier and handed out
	/// again by GetCellView.
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class EnhancedScroller : MonoBehaviour, IEndDragHandler
	{
		public enum ScrollDirectionEnum
		{
			Vertical,
			Horizontal,
		}

		public enum CellViewPositionEnum
		{
			Before,
			After,
		}

		public enum TweenType
		{
			immediate,
			linear,
			easeInOutQuad,
		}

		public ScrollDirectionEnum scrollDirection;

		public float spacing;

		public RectOffset padding = new RectOffset();

		/// <summary>
		/// When set, the scroller settles on the cell nearest snapWatchOffset once it slows down.
		/// </summary>
		public bool snapping;

		public float snapVelocityThreshold = 100f;

		/// <summary>
		/// Where in the view (0 top or left, 1 bottom or right) the snapped cell is watched for.
		/// </summary>
		public float snapWatchOffset;

		public float snapJumpToOffset;

		public float snapCellCenterOffset;

		public bool snapUseCellSpacing;

		public TweenType snapTweenType = TweenType.immediate;

		public float snapTweenTime;

		public CellViewVisibilityChangedDelegate cellViewVisibilityChanged;

		public CellViewWillRecycleDelegate cellViewWillRecycle;

		public ScrollerScrolledDelegate scrollerScrolled;

		public ScrollerSnappedDelegate scrollerSnapped;

		public ScrollerScrollingChangedDelegate scrollerScrollingChanged;

		public ScrollerTweeningChangedDelegate scrollerTweeningChanged;

		/// <summary>
		/// Called with each cell made visible, its data index and its cell index, after the Delegate
		/// has handed it out.
		/// </summary>
		public Action<EnhancedScrollerCellView, int, int> CellHandling;

		/// <summary>
		/// Called when the last data cell comes into view and the reload asked for more data.
		/// </summary>
		public Action RequestAsyncData;

		/// <summary>
		/// Called whenever the laid-out size of the container changes.
		/// </summary>
		public Action OnContainerSizeChange;

		/// <summary>
		/// Set to make the next Update redraw the visible cells (after a drag reorders the list).
		/// </summary>
		[NonSerialized]
		public bool RefreshActiveList;

		private IEnhancedScrollerDelegate m_Delegate;
		private ScrollRect m_ScrollRect;
		private RectTransform m_ScrollRectTransform;
		private RectTransform m_Container;
		[SerializeField]
		private bool m_Loop;

		private readonly List<float> m_CellViewSizes = new List<float>();
		private readonly List<float> m_CellViewOffsets = new List<float>();
		private readonly SmallList<EnhancedScrollerCellView> m_ActiveCellViews = new SmallList<EnhancedScrollerCellView>();
		private readonly SmallList<EnhancedScrollerCellView> m_RecycledCellViews = new SmallList<EnhancedScrollerCellView>();

		private int m_NumberOfCells;
		private float m_ScrollSize;
		private float m_ScrollPosition;
		private float m_LastScrollRectSize;
		private bool m_RequestAsyncData;
		private int m_LastRequestedCount = -1;
		private bool m_IsScrolling;
		private bool m_IsTweening;
		private Coroutine m_TweenRoutine;

		public IEnhancedScrollerDelegate Delegate
		{
			get { return m_Delegate; }
			set { m_Delegate = value; }
		}

		public ScrollRect ScrollRect
		{
			get
			{
				EnsureSetup();
				return m_ScrollRect;
			}
		}

		public RectTransform ContainerRect
		{
			get
			{
				EnsureSetup();
				return m_Container;
			}
		}

		public SmallList<EnhancedScrollerCellView> GetActiveCellViews { get { return m_ActiveCellViews; } }

		public int NumberOfCells { get { return m_NumberOfCells; } }

		/// <summary>
		/// With Loop set the data repeats three times over, so the list can scroll round endlessly.
		/// </summary>
		public bool Loop
		{
			get { return m_Loop; }
			set
			{
				if (m_Loop != value)
				{
					m_Loop = value;
					_Resize(true);
				}
			}
		}

		public bool IsScrolling { get { return m_IsScrolling; } }

		public bool IsTweening { get { return m_IsTweening; } }

		public Vector2 Velocity
		{
			get { return ScrollRect.velocity; }
			set { ScrollRect.velocity = value; }
		}

		/// <summary>
		/// Size of the view along the scroll axis.
		/// </summary>
		public float ScrollRectSize
		{
			get
			{
				EnsureSetup();
				Rect rect = m_ScrollRectTransform.rect;
				return scrollDirection == ScrollDirectionEnum.Vertical ? rect.height : rect.width;
			}
		}

		/// <summary>
		/// How far past the view's size the content reaches; the largest ScrollPosition.
		/// </summary>
		public float ScrollSize { get { return Mathf.Max(m_ScrollSize - ScrollRectSize, 0f); } }

		/// <summary>
		/// Distance of the view's start from the content's start, kept within 0 and ScrollSize.
		/// </summary>
		public float ScrollPosition
		{
			get { return m_ScrollPosition; }
			set
			{
				float position = Mathf.Clamp(value, 0f, ScrollSize);
				if (position != m_ScrollPosition)
				{
					m_ScrollPosition = position;
					ApplyScrollPosition();
					RefreshVisibleCells();
					scrollerScrolled?.Invoke(this, ScrollRect.normalizedPosition, m_ScrollPosition);
				}
			}
		}

		/// <summary>
		/// Index of the first cell in view.
		/// </summary>
		public int StartCellViewIndex
		{
			get { return m_ActiveCellViews.Count > 0 ? m_ActiveCellViews.First().cellIndex : 0; }
		}

		/// <summary>
		/// Index of the last cell in view.
		/// </summary>
		public int EndCellViewIndex
		{
			get { return m_ActiveCellViews.Count > 0 ? m_ActiveCellViews.Last().cellIndex : 0; }
		}

		protected virtual void Awake()
		{
			EnsureSetup();
		}

		protected virtual void Update()
		{
			if (RefreshActiveList)
			{
				RefreshActiveList = false;
				RefreshVisibleCells(true);
			}

			bool scrolling = m_ScrollRect != null && m_ScrollRect.velocity.sqrMagnitude > 0f;
			if (scrolling != m_IsScrolling)
			{
				m_IsScrolling = scrolling;
				scrollerScrollingChanged?.Invoke(this, scrolling);
				if (!scrolling && snapping)
				{
					Snap();
				}
			}

			if (m_ScrollRectTransform != null && ScrollRectSize != m_LastScrollRectSize)
			{
				m_LastScrollRectSize = ScrollRectSize;
				RefreshVisibleCells();
			}
		}

		/// <summary>
		/// Spacing between cells; takes effect on the next reload.
		/// </summary>
		public void SetSpacing(float newSpacing)
		{
			spacing = newSpacing;
		}

		/// <summary>
		/// Throws every cell away into the recycle list and lays the list out again from the
		/// Delegate, the view starting at scrollPosition.
		/// </summary>
		public void ReloadData(float scrollPosition = 0f, bool requestAsyncData = false)
		{
			m_RequestAsyncData = requestAsyncData;
			_Resize(false);
			m_ScrollPosition = Mathf.Clamp(scrollPosition, 0f, ScrollSize);
			ApplyScrollPosition();
			RefreshVisibleCells(true);
		}

		/// <summary>
		/// Reloads from the Delegate; keepPosition keeps the view where it is, otherwise it goes back
		/// to the start.
		/// </summary>
		public void ReloadData(bool keepPosition, bool requestAsyncData = false)
		{
			ReloadData(keepPosition ? m_ScrollPosition : 0f, requestAsyncData);
		}

		/// <summary>
		/// Asks the Delegate again for every cell's size and lays the list out, keeping the position.
		/// </summary>
		public void UpdateSize()
		{
			_Resize(true);
		}

		/// <summary>
		/// Lets every visible cell redraw itself from its data.
		/// </summary>
		public void RefreshActiveCellViews()
		{
			for (int i = 0; i < m_ActiveCellViews.Count; i++)
			{
				m_ActiveCellViews[i].RefreshCellView();
			}
		}

		/// <summary>
		/// Hands out a cell for the Delegate: a recycled cell of the prefab's identifier when there is
		/// one, otherwise a new copy of the prefab.
		/// </summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
		{
			if (cellPrefab == null)
			{
				return null;
			}

			return GetCellView(cellPrefab, -1, cellPrefab.cellIdentifier, cellPrefab.cellIdentifier);
		}

		/// <summary>
		/// Hands out a cell of cellIdentifier: recycled when one waits, else a copy of cellPrefab.
		/// Without a prefab, a recycled cell of the sizing identifier is used.
		/// </summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab, int dataIndex, string cellSizeIdentifier, string cellIdentifier)
		{
			string identifier = cellPrefab != null ? cellPrefab.cellIdentifier : cellIdentifier;
			EnhancedScrollerCellView cellView = TakeRecycled(identifier);
			if (cellView == null && cellPrefab == null && !string.IsNullOrEmpty(cellSizeIdentifier))
			{
				cellView = TakeRecycled(cellSizeIdentifier);
			}

			if (cellView == null)
			{
				if (cellPrefab == null)
				{
					Debug.LogError("EnhancedScroller: no cell prefab for " + cellIdentifier);
					return null;
				}

				GameObject go = Instantiate(cellPrefab.gameObject);
				cellView = go.GetComponent<EnhancedScrollerCellView>();
				cellView.cellIdentifier = cellPrefab.cellIdentifier;
			}

			cellView.transform.SetParent(ContainerRect, false);
			cellView.transform.localScale = Vector3.one;
			return cellView;
		}

		/// <summary>
		/// Scrolls so that the data's cell sits scrollerOffset of the view (0 start, 1 end) in,
		/// moved back by cellOffset of the cell's own size.
		/// </summary>
		public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0f, float cellOffset = 0f, bool useSpacing = true,
			TweenType tweenType = TweenType.immediate, float tweenTime = 0f, Action jumpComplete = null, bool keepInScrollRect = false)
		{
			if (m_NumberOfCells == 0 || m_CellViewSizes.Count == 0)
			{
				jumpComplete?.Invoke();
				return;
			}

			int cellIndex = Mathf.Clamp(dataIndex, 0, m_NumberOfCells - 1);
			if (m_Loop)
			{
				// The middle copy of the data, so the list can scroll either way from there.
				cellIndex += m_NumberOfCells;
			}

			float cellSize = m_CellViewSizes[cellIndex];
			float offset = scrollerOffset * ScrollRectSize - cellOffset * cellSize;
			if (useSpacing && cellIndex > 0)
			{
				offset += spacing * scrollerOffset;
			}

			float target = GetScrollPositionForCellViewIndex(cellIndex, CellViewPositionEnum.Before) - offset;
			if (keepInScrollRect)
			{
				target = Mathf.Clamp(target, 0f, ScrollSize);
			}

			TweenTo(tweenType, tweenTime, target, jumpComplete);
		}

		/// <summary>
		/// Content position of a cell's start (Before) or end (After).
		/// </summary>
		public float GetScrollPositionForCellViewIndex(int cellViewIndex, CellViewPositionEnum insertPosition)
		{
			if (m_CellViewOffsets.Count == 0)
			{
				return 0f;
			}

			cellViewIndex = Mathf.Clamp(cellViewIndex, 0, m_CellViewOffsets.Count - 1);
			float position = m_CellViewOffsets[cellViewIndex];
			if (insertPosition == CellViewPositionEnum.After)
			{
				position += m_CellViewSizes[cellViewIndex];
			}

			return position;
		}

		public float GetScrollPositionForDataIndex(int dataIndex, CellViewPositionEnum insertPosition)
		{
			return GetScrollPositionForCellViewIndex(m_Loop ? dataIndex + m_NumberOfCells : dataIndex, insertPosition);
		}

		/// <summary>
		/// Index of the cell at a content position.
		/// </summary>
		public int GetCellViewIndexAtPosition(float position)
		{
			for (int i = m_CellViewOffsets.Count - 1; i >= 0; i--)
			{
				if (m_CellViewOffsets[i] <= position)
				{
					return i;
				}
			}

			return 0;
		}

		/// <summary>
		/// Settles the view on the cell under snapWatchOffset and reports it through scrollerSnapped.
		/// </summary>
		public void Snap()
		{
			if (m_NumberOfCells == 0)
			{
				return;
			}

			float watchPosition = m_ScrollPosition + ScrollRectSize * Mathf.Clamp01(snapWatchOffset);
			int cellIndex = GetCellViewIndexAtPosition(watchPosition);
			int dataIndex = cellIndex % m_NumberOfCells;
			ScrollRect.velocity = Vector2.zero;
			JumpToDataIndex(dataIndex, snapJumpToOffset, snapCellCenterOffset, snapUseCellSpacing, snapTweenType, snapTweenTime,
				() => scrollerSnapped?.Invoke(this, cellIndex, dataIndex));
		}

		/// <summary>
		/// While a cell is dragged near the view's edge, moves the view one step towards it and
		/// returns the new position. Going up stops at the start, going down at the end.
		/// </summary>
		public float ScrollListWithDraggedItem(RectTransform draggedItem, bool scrollUp, int endIndex, int startIndex)
		{
			float step = startIndex >= 0 && startIndex < m_CellViewSizes.Count ? m_CellViewSizes[startIndex] : 0f;
			if (step <= 0f && draggedItem != null)
			{
				step = scrollDirection == ScrollDirectionEnum.Vertical ? draggedItem.rect.height : draggedItem.rect.width;
			}

			float target = scrollUp ? m_ScrollPosition - step : m_ScrollPosition + step;
			if (!scrollUp && endIndex >= 0 && endIndex < m_CellViewOffsets.Count)
			{
				target = Mathf.Min(target, GetScrollPositionForCellViewIndex(endIndex, CellViewPositionEnum.After) - ScrollRectSize);
			}

			ScrollPosition = target;
			return m_ScrollPosition;
		}

		private void EnsureSetup()
		{
			if (m_ScrollRect != null)
			{
				return;
			}

			m_ScrollRect = GetComponent<ScrollRect>();
			if (m_ScrollRect == null)
			{
				m_ScrollRect = gameObject.AddComponent<ScrollRect>();
			}

			m_ScrollRectTransform = GetComponent<RectTransform>();
			if (m_ScrollRectTransform == null)
			{
				m_ScrollRectTransform = gameObject.AddComponent<RectTransform>();
			}

			m_ScrollRect.vertical = scrollDirection == ScrollDirectionEnum.Vertical;
			m_ScrollRect.horizontal = scrollDirection == ScrollDirectionEnum.Horizontal;
			m_ScrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);

			if (m_ScrollRect.content != null)
			{
				m_Container = m_ScrollRect.content;
			}
			else
			{
				GameObject go = new GameObject("Container", typeof(RectTransform));
				go.transform.SetParent(m_ScrollRect.viewport != null ? m_ScrollRect.viewport : m_ScrollRectTransform, false);
				m_Container = go.GetComponent<RectTransform>();
				m_ScrollRect.content = m_Container;
			}

			if (scrollDirection == ScrollDirectionEnum.Vertical)
			{
				m_Container.anchorMin = new Vector2(0f, 1f);
				m_Container.anchorMax = Vector2.one;
				m_Container.pivot = new Vector2(0.5f, 1f);
			}
			else
			{
				m_Container.anchorMin = Vector2.zero;
				m_Container.anchorMax = new Vector2(0f, 1f);
				m_Container.pivot = new Vector2(0f, 0.5f);
			}
		}

		/// <summary>
		/// The view follows its ScrollRect (a drag moving the content): the scroll position is where the content was
		/// moved to.
		/// </summary>
		private void OnScrollRectValueChanged(Vector2 value)
		{
			ScrollPosition = scrollDirection == ScrollDirectionEnum.Vertical ? m_Container.anchoredPosition.y : -m_Container.anchoredPosition.x;
		}

		/// <summary>
		/// A drag let go settles a snapping scroller on its nearest cell (the ScrollRect here keeps no inertia to slow
		/// down from).
		/// </summary>
		public void OnEndDrag(PointerEventData eventData)
		{
			if (snapping)
			{
				Snap();
			}
		}

		/// <summary>
		/// Reads every cell's size from the Delegate and works out where each cell starts.
		/// </summary>
		private void _Resize(bool keepPosition)
		{
			EnsureSetup();
			float position = m_ScrollPosition;

			m_NumberOfCells = m_Delegate != null ? m_Delegate.GetNumberOfCells(this) : 0;
			m_CellViewSizes.Clear();
			m_CellViewOffsets.Clear();

			int copies = m_Loop && m_NumberOfCells > 0 ? 3 : 1;
			float start = scrollDirection == ScrollDirectionEnum.Vertical ? padding.top : padding.left;
			float end = scrollDirection == ScrollDirectionEnum.Vertical ? padding.bottom : padding.right;
			float offset = start;
			for (int copy = 0; copy < copies; copy++)
			{
				for (int i = 0; i < m_NumberOfCells; i++)
				{
					if (m_CellViewSizes.Count > 0)
					{
						offset += spacing;
					}

					float size = m_Delegate.GetCellViewSize(this, i);
					m_CellViewOffsets.Add(offset);
					m_CellViewSizes.Add(size);
					offset += size;
				}
			}

			float newScrollSize = offset + end;
			bool sizeChanged = newScrollSize != m_ScrollSize;
			m_ScrollSize = newScrollSize;

			Vector2 sizeDelta = m_Container.sizeDelta;
			if (scrollDirection == ScrollDirectionEnum.Vertical)
			{
				sizeDelta.y = m_ScrollSize;
			}
			else
			{
				sizeDelta.x = m_ScrollSize;
			}

			m_Container.sizeDelta = sizeDelta;

			if (keepPosition)
			{
				m_ScrollPosition = Mathf.Clamp(position, 0f, ScrollSize);
				ApplyScrollPosition();
				RefreshVisibleCells(true);
			}

			if (sizeChanged)
			{
				OnContainerSizeChange?.Invoke();
			}
		}

		private void ApplyScrollPosition()
		{
			if (m_Container == null)
			{
				return;
			}

			Vector2 anchored = m_Container.anchoredPosition;
			if (scrollDirection == ScrollDirectionEnum.Vertical)
			{
				anchored.y = m_ScrollPosition;
			}
			else
			{
				anchored.x = -m_ScrollPosition;
			}

			m_Container.anchoredPosition = anchored;

			float range = ScrollSize;
			float normalized = range > 0f ? m_ScrollPosition / range : 0f;
			if (scrollDirection == ScrollDirectionEnum.Vertical)
			{
				m_ScrollRect.verticalNormalizedPosition = 1f - normalized;
			}
			else
			{
				m_ScrollRect.horizontalNormalizedPosition = normalized;
			}
		}

		/// <summary>
		/// Shows the cells between the view's start and end, recycling those outside. A view without
		/// a size yet shows every cell. With force every cell is taken afresh from the Delegate.
		/// </summary>
		private void RefreshVisibleCells(bool force = false)
		{
			if (m_Container == null)
			{
				return;
			}

			int first = 0;
			int last = m_CellViewSizes.Count - 1;
			float viewSize = ScrollRectSize;
			if (viewSize > 0f && m_CellViewSizes.Count > 0)
			{
				first = GetCellViewIndexAtPosition(m_ScrollPosition);
				last = GetCellViewIndexAtPosition(m_ScrollPosition + viewSize);
			}

			for (int i = m_ActiveCellViews.Count - 1; i >= 0; i--)
			{
				EnhancedScrollerCellView cellView = m_ActiveCellViews[i];
				if (force || cellView == null || cellView.cellIndex < first || cellView.cellIndex > last)
				{
					m_ActiveCellViews.RemoveAt(i);
					Recycle(cellView);
				}
			}

			if (m_Delegate == null || m_NumberOfCells == 0)
			{
				return;
			}

			for (int cellIndex = first; cellIndex <= last; cellIndex++)
			{
				if (IsActive(cellIndex))
				{
					continue;
				}

				int dataIndex = cellIndex % m_NumberOfCells;
				EnhancedScrollerCellView cellView = m_Delegate.GetCellView(this, dataIndex, cellIndex);
				if (cellView == null)
				{
					continue;
				}

				cellView.cellIndex = cellIndex;
				cellView.dataIndex = dataIndex;
				cellView.active = true;
				cellView.transform.SetParent(m_Container, false);
				cellView.gameObject.SetActive(true);
				PlaceCell(cellView, cellIndex);
				InsertActive(cellView);

				CellHandling?.Invoke(cellView, dataIndex, cellIndex);
				cellViewVisibilityChanged?.Invoke(cellView);
			}

			// More data is asked for once the last cell is in view, and again only after the
			// previous request brought more cells.
			if (m_RequestAsyncData && RequestAsyncData != null && last >= m_CellViewSizes.Count - 1 && m_NumberOfCells != m_LastRequestedCount)
			{
				m_LastRequestedCount = m_NumberOfCells;
				RequestAsyncData();
			}
		}

		private void PlaceCell(EnhancedScrollerCellView cellView, int cellIndex)
		{
			RectTransform rect = cellView.transform as RectTransform;
			if (rect == null)
			{
				return;
			}

			float offset = m_CellViewOffsets[cellIndex];
			float size = m_CellViewSizes[cellIndex];
			if (scrollDirection == ScrollDirectionEnum.Vertical)
			{
				rect.anchorMin = new Vector2(0f, 1f);
				rect.anchorMax = Vector2.one;
				rect.pivot = new Vector2(0.5f, 1f);
				rect.sizeDelta = new Vector2(-(padding.left + padding.right), size);
				rect.anchoredPosition = new Vector2((padding.left - padding.right) * 0.5f, -offset);
			}
			else
			{
				rect.anchorMin = Vector2.zero;
				rect.anchorMax = new Vector2(0f, 1f);
				rect.pivot = new Vector2(0f, 0.5f);
				rect.sizeDelta = new Vector2(size, -(padding.top + padding.bottom));
				rect.anchoredPosition = new Vector2(offset, (padding.bottom - padding.top) * 0.5f);
			}
		}

		private bool IsActive(int cellIndex)
		{
			for (int i = 0; i < m_ActiveCellViews.Count; i++)
			{
				if (m_ActiveCellViews[i].cellIndex == cellIndex)
				{
					return true;
				}
			}

			return false;
		}

		private void InsertActive(EnhancedScrollerCellView cellView)
		{
			int index = 0;
			while (index < m_ActiveCellViews.Count && m_ActiveCellViews[index].cellIndex < cellView.cellIndex)
			{
				index++;
			}

			m_ActiveCellViews.Insert(cellView, index);
			// Sibling order follows cell order (the recycled cells before them), so the screen print lists cells top to
			// bottom.
			for (int i = 0; i < m_ActiveCellViews.Count; i++)
			{
				m_ActiveCellViews[i].transform.SetAsLastSibling();
			}
		}

		private void Recycle(EnhancedScrollerCellView cellView)
		{
			if (cellView == null)
			{
				return;
			}

			cellViewWillRecycle?.Invoke(cellView);
			cellView.active = false;
			cellView.gameObject.SetActive(false);
			m_RecycledCellViews.Add(cellView);
		}

		private EnhancedScrollerCellView TakeRecycled(string cellIdentifier)
		{
			for (int i = 0; i < m_RecycledCellViews.Count; i++)
			{
				EnhancedScrollerCellView cellView = m_RecycledCellViews[i];
				if (cellView == null)
				{
					m_RecycledCellViews.RemoveAt(i);
					i--;
					continue;
				}

				if (cellView.cellIdentifier == cellIdentifier)
				{
					return m_RecycledCellViews.RemoveAt(i);
				}
			}

			return null;
		}

		private void TweenTo(TweenType tweenType, float time, float target, Action tweenComplete)
		{
			if (m_TweenRoutine != null)
			{
				StopCoroutine(m_TweenRoutine);
				m_TweenRoutine = null;
				SetTweening(false);
			}

			if (tweenType == TweenType.immediate || time <= 0f || !gameObject.activeInHierarchy)
			{
				ScrollPosition = target;
				tweenComplete?.Invoke();
				return;
			}

			m_TweenRoutine = StartCoroutine(TweenPosition(tweenType, time, m_ScrollPosition, target, tweenComplete));
		}

		private IEnumerator TweenPosition(TweenType tweenType, float time, float start, float end, Action tweenComplete)
		{
			SetTweening(true);
			float elapsed = 0f;
			while (elapsed < time)
			{
				elapsed += Time.unscaledDeltaTime;
				float t = Mathf.Clamp01(elapsed / time);
				if (tweenType == TweenType.easeInOutQuad)
				{
					t = t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
				}

				ScrollPosition = Mathf.Lerp(start, end, t);
				yield return null;
			}

			ScrollPosition = end;
			m_TweenRoutine = null;
			SetTweening(false);
			tweenComplete?.Invoke();
		}

		private void SetTweening(bool tweening)
		{
			if (m_IsTweening != tweening)
			{
				m_IsTweening = tweening;
				scrollerTweeningChanged?.Invoke(this, tweening);
			}
		}
	}
}
