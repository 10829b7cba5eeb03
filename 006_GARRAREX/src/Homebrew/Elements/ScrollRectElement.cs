/*
 * Configures a Unity ScrollRect from a Direction entry. It enables the requested axes and uses the
 * object itself as the viewport. Its first child, or the object itself when it has none, becomes
 * the content, and one frame later the view is moved to the top-left. A GARRAREXHitArea is added
 * when the object has no Graphic.
 */
using System.Collections;
using System.Collections.Generic;
using static GARRAREX.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Homebrew.Elements
{
    public class ScrollRectElement : AbstractHomebrewElement
    {
        private bool m_Horizontal;
        private bool m_Vertical;

        public ScrollRectElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, typeof(ScrollRect), parentID, panelRef, elementData)
        {
        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            // A missing Direction, or any value other than Horizontal, Vertical or Both, leaves
            // both axes off. Matching is case-sensitive.
            elementData.TryGetValue("Direction", out var directionData);
            
            if(directionData != null)
            {
                switch ((string)directionData)
                {
                    case "Horizontal":
                        m_Horizontal = true;
                        break;
                    
                    case "Vertical":
                        m_Vertical = true;
                        break;
                    
                    case "Both":
                        m_Horizontal = true;
                        m_Vertical = true;
                        break;
                }
            }
        }

        public override object PopulateComponent(object componentObject)
        {
            var scrollRect = (ScrollRect)componentObject;
            scrollRect.horizontal = m_Horizontal;
            scrollRect.vertical = m_Vertical;
            // The viewport is the ScrollRect's own RectTransform, and it also serves as the
            // content when there are no children.
            var contentRect = scrollRect.viewport =  scrollRect.GetComponent<RectTransform>();
            if (scrollRect.transform.childCount > 0)
            {
                scrollRect.content = contentRect.GetChild(0).GetComponent<RectTransform>();
            }
            else
            {
                scrollRect.content = contentRect;
            }
            
            // The reset runs on the UI manager's coroutine one frame later. In ScrollRect's
            // normalised coordinates, (0, 1) is the left edge and the top.
            UIManager.StartCoroutine(RepositionCR(scrollRect));

            // Added only when the object has no Graphic of its own, so an existing one is not
            // joined by a second.
            if (scrollRect.gameObject.GetComponent<Graphic>() == null)
                scrollRect.gameObject.AddComponent<GARRAREX.UI.Components.GARRAREXHitArea>();
            
            return scrollRect;
        }

        public override void SetActive(bool active)
        {
        }

        private IEnumerator RepositionCR(ScrollRect rect)
        {
            yield return null;
            rect.normalizedPosition = new Vector2(0, 1);
        }
    }
}
