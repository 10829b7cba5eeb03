/*
 * Replaces Unity's graphic raycast with one over registered panels instead of a single canvas.
 * Raycast gathers graphics from every visible, interactable panel's canvases and groups them by
 * canvas sorting order, highest first. The static helper keeps at most one graphic, the deepest
 * hit, in m_RaycastResults. Reversed, behind-camera or blocked hits are then filtered out. If
 * nothing is appended, it falls back to the base raycast. SetRootCanvas and AddPanel must be
 * called first, or Raycast finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX.UI.Panels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Component = UnityEngine.Component;

namespace GARRAREX.UI.Framework
{
	[AddComponentMenu("Event/Graphic Raycaster")]
	[RequireComponent(typeof(Canvas))]
	public class GARRAREXGraphicRaycaster : GraphicRaycaster
	{
		/// <summary>
		/// Panels registered through AddPanel; holds no duplicates, and Raycast drops entries whose
		/// objects were destroyed.
		/// </summary>
		private List<Panel> m_Panels = new List<Panel>();
		
		[NonSerialized]
		private List<Graphic> m_RaycastResults = new List<Graphic>();
		
		[NonSerialized]
		private List<GraphicList> m_FoundGraphics = new List<GraphicList>();
		
		private Canvas m_RootCanvas;

		private Camera m_Camera;
		
		public override int sortOrderPriority
		{
			get
			{
				return base.sortOrderPriority;
			}
		}
		
		public override int renderOrderPriority
		{
			get
			{
				return base.renderOrderPriority;
			}
		}
		
		/// <summary>
		/// Reflects the graphic found before the reversed-graphic and distance filters, so it can
		/// be true even when nothing was appended to the event results.
		/// </summary>
		public bool IsOverUI => m_RaycastResults.Count > 0;
		
		public List<Graphic> RaycastResults => m_RaycastResults;

		public override Camera eventCamera => m_Camera;

		public void SetEventCamera(Camera newCamera)
		{
			m_Camera = newCamera;
		}

		public void SetRootCanvas(Canvas canvas)
		{
			m_RootCanvas = canvas;
		}

		public void AddPanel(Panel panel)
		{
			if (!m_Panels.Contains(panel))
			{
				m_Panels.Add(panel);
			}
		}

		public void RemovePanel(Panel panel)
		{
			if (m_Panels.Contains(panel))
			{
				m_Panels.Remove(panel);
			}
		}

		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			// Cleared first so IsOverUI and RaycastResults report only this call, including its
			// early returns.
			m_RaycastResults.Clear();
			if (m_RootCanvas == null || !m_RootCanvas.enabled || m_Panels.Count == 0)
			{
				return;
			}
			
			// Converts the pointer to viewport space. Without a camera it divides by screen size,
			// e.g. (960,540) on 1920x1080 gives (0.5,0.5); points outside 0..1 end the raycast.
			Vector2 vector = (!(eventCamera == null)) ? ((Vector2) eventCamera.ScreenToViewportPoint(eventData.position)) : new Vector2(eventData.position.x / Screen.width, eventData.position.y / Screen.height);
			if (vector.x < 0f || vector.x > 1f || vector.y < 0f || vector.y > 1f)
			{
				return;
			}

			// Stays at float.MaxValue unless a blocking collider is hit, so without blockers every
			// graphic distance passes the check below.
			float hitDistance = float.MaxValue;
			Ray ray = new Ray();
			
			if (eventCamera != null)
			{
				ray = eventCamera.ScreenPointToRay(eventData.position);
			}
			
			if (blockingObjects != 0)
			{
				float maxDistance = 100.0f;
				
				if (eventCamera != null)
				{
					maxDistance = eventCamera.farClipPlane - eventCamera.nearClipPlane;
				}
				
				if (blockingObjects == BlockingObjects.ThreeD || blockingObjects == BlockingObjects.All)
				{
					if (Physics.Raycast(ray, out RaycastHit hitInfo, maxDistance, m_BlockingMask))
					{
						hitDistance = hitInfo.distance;
					}
				}
				
				if (blockingObjects == BlockingObjects.TwoD || blockingObjects == BlockingObjects.All)
				{
					var hit = Physics2D.Raycast(ray.origin, ray.direction, maxDistance, m_BlockingMask);
					if (hit.collider != null)
					{
						// The 2D hit's fraction of the ray length becomes a distance, e.g.
						// fraction 0.25 with maxDistance 100 gives 25. With All, this overwrites
						// any 3D distance whenever a 2D collider is hit.
						hitDistance = hit.fraction * maxDistance;
					}
				}
			}

			m_FoundGraphics.Clear();
			int startCount = resultAppendList.Count;

			for (int i = 0; i < m_Panels.Count; i++)
			{
				if (m_Panels[i] == null)
				{
					// Destroyed panels are removed in place; i-- makes the next pass look at the
					// entry that shifted into this slot.
					m_Panels.RemoveAt(i);
					i--;
					continue;
				}
				
				if (!m_Panels[i].IsVisible || !m_Panels[i].Interactable)
				{
					continue;
				}
				
				var canvases = m_Panels[i].Canvases;
				for (int j = 0; j < canvases.Count; j++)
				{
					if (canvases[j] == null)
					{
						continue;
					}
							
					// Canvases with the same sortingOrder, even across panels, are merged into one
					// group and searched as one list.
					var found = m_FoundGraphics.Find(x => x.m_SortingOrder == canvases[j].sortingOrder);
						
					var graphics = GraphicRegistry.GetGraphicsForCanvas(canvases[j]);
					if (graphics.Count == 0)
					{
						continue;
					}
						
					// Copied so that merging and the in-place sort in the helper never change the
					// registry's own list.
					List<Graphic> l = new List<Graphic>(graphics.Count);
					for (int k = 0; k < graphics.Count; k++)
					{
						l.Add(graphics[k]);
					}

					if (found == null)
					{
						m_FoundGraphics.Add(new GraphicList
						{
							m_SortingOrder = canvases[j].sortingOrder,
							m_Graphics = l,
						});
					}
					else
					{
						found.m_Graphics.AddRange(l);
					}
				}
			}
			
			// Sorts groups by descending sorting order, e.g. orders 0, 5, 2 become 5, 2, 0, so the
			// topmost canvases are tested first.
			m_FoundGraphics.Sort(SortCanvasGraphicPair);
			
			Raycast(m_FoundGraphics, eventCamera, eventData.position, m_RaycastResults);
			
			for (int i = 0; i < m_RaycastResults.Count; i++)
			{
				GameObject gameObject = m_RaycastResults[i].gameObject;
				bool appendGraphic = true;

				float result;
				if (ignoreReversedGraphics)
				{
					if (eventCamera == null)
					{
						Vector3 rhs = gameObject.transform.rotation * Vector3.forward;
						appendGraphic = Vector3.Dot(Vector3.forward, rhs) > 0f;
					}
					else
					{
						Vector3 lhs = eventCamera.transform.rotation * Vector3.forward;
						Vector3 rhs = gameObject.transform.rotation * Vector3.forward;
						appendGraphic = (Vector3.Dot(lhs, rhs) > 0f);
					}
				}
				
				if (!appendGraphic)
				{
					continue;
				}

				if (eventCamera == null)
				{
					result = 0f;
				}
				else
				{
					Transform transform = gameObject.transform;
					Vector3 forward = transform.forward;
					// Distance along the ray to the graphic's plane, e.g. forward (0,0,1), graphic
					// at z=10, ray from z=0 along (0,0,1) gives 10; negative values lie behind the
					// camera and are skipped.
					result = Vector3.Dot(forward, transform.position - ray.origin) / Vector3.Dot(forward, ray.direction);
					if (result < 0f)
					{
						continue;
					}
				}
				
				if (result < hitDistance)
				{
					var raycastResult = new RaycastResult
					{
						gameObject = gameObject, 
						module = this, 
						distance = result, 
						screenPosition = eventData.position, 
						index = resultAppendList.Count, 
						depth = m_RaycastResults[i].depth, 
						sortingLayer = m_RaycastResults[i].canvas.sortingLayerID, 
						sortingOrder = m_RaycastResults[i].canvas.sortingOrder
					};

					resultAppendList.Add(raycastResult);
				}
			}

			if (resultAppendList.Count == startCount)
			{
				// Only when no panel graphic was appended does the standard GraphicRaycaster run
				// on this object's own Canvas.
				base.Raycast(eventData, resultAppendList);
			}
		}

		/// <summary>
		/// Wraps one canvas's graphics as a single group and searches it with the group overload.
		/// </summary>
		private static void Raycast(Canvas canvas, Camera eventCamera, Vector2 pointerPosition, IList<Graphic> results)
		{
			Raycast(new List<GraphicList>
			{
				new GraphicList
				{
					m_SortingOrder = canvas.sortingOrder,
					m_Graphics = GraphicRegistry.GetGraphicsForCanvas(canvas).ToList()
				}
			}, eventCamera, pointerPosition, results);
		}

		private static void Raycast(List<GraphicList> foundGraphics, Camera eventCamera, Vector2 pointerPosition, IList<Graphic> results)
		{
			for (int i = 0; i < foundGraphics.Count; i++)
			{
				var canvasGraphics = foundGraphics[i].m_Graphics;
				
				if (canvasGraphics != null)
				{
					// Highest depth first, so the frontmost graphic in the group is tested first.
					canvasGraphics.Sort(SortGraphic);
					for (int j = 0; j < canvasGraphics.Count; j++)
					{
						Graphic graphic = canvasGraphics[j];
						
						// Depth -1, non-raycast targets and objects inactive in themselves are
						// skipped; activeSelf ignores inactive parents.
						if (graphic.depth == -1 || !graphic.raycastTarget || !graphic.gameObject.activeSelf)
						{
							continue;
						}
						
						if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, pointerPosition, eventCamera))
						{
							continue;
						}
						
						if (!graphic.Raycast(pointerPosition, eventCamera))
						{
							continue;
						}
						
						results.Add(graphic);
						// Stops at the first hit across all groups, so results gain at most one
						// graphic per call.
						return;
					}
				}
			}
		}

		private static int SortCanvasGraphicPair(GraphicList l1, GraphicList l2)
		{
			return l2.m_SortingOrder.CompareTo(l1.m_SortingOrder);
		}
		
		private static int SortGraphic(Graphic g1, Graphic g2)
		{
			return g2.depth.CompareTo(g1.depth);
		}
		
		private class GraphicList
		{
			public int m_SortingOrder;
			public List<Graphic> m_Graphics;
		}
	}
}
