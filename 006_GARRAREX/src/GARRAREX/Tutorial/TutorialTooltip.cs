/*
 * Places a tutorial tooltip beside a panel, on whichever configured side has the most room, keeps
 * it inside the panel and plays a scale-in animation. SetTooltipPosition picks a location and sets
 * the tooltip's anchor and pivot to face it. It moves the tooltip onto that spot, pushes it
 * outward, rebuilds layout, waits two frames, then shifts it back inside the panel's edges. The
 * tooltip stays at alpha 0 during placement, and PlayShowAnimation then sets alpha to 1 and scales
 * it up from zero. The running DOTween sequence is kept in AnimateSequence so that a new show, or
 * destroying the object, kills it.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.Tutorial
{
    public class TutorialTooltip : MonoBehaviour
    {
        /// <summary>
        /// Distance in local units that the tooltip is pushed away from its location, toward that
        /// location's side.
        /// </summary>
        private const float TooltipOffset = 20f;

        [SerializeField] private RectTransform     m_TooltipRect;
        [SerializeField] private CanvasGroup       m_CanvasGroup;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TooltipText;
        /// <summary>
        /// Candidate spots set in the inspector. At least one entry is needed, because
        /// FindPreferredLocation reads index 0 and an empty list makes that indexer throw.
        /// </summary>
        [SerializeField] private List<TooltipLocation> m_TooltipLocations;
        private Sequence AnimateSequence { get; set; }

        /// <summary>
        /// Kills any show tween still held, so it stops along with the object.
        /// </summary>
        public void OnDestroy()
        {
            if (AnimateSequence != null)
            {
                AnimateSequence.Kill();
            }
        }

        public void SetActive(bool show, float alpha = 1f)
        {
            gameObject.SetActive(show);
            m_CanvasGroup.alpha = alpha;
        }

        public void SetLocalisation(string message)
        {
            m_TooltipText.text = message;
        }

        /// <summary>
        /// Any earlier show tween is killed first so two sequences never scale the tooltip at once;
        /// the action runs when the 0.25 second scale from 0 to 1 completes.
        /// </summary>
        public void PlayShowAnimation(TweenCallback action)
        {
            if (AnimateSequence != null) AnimateSequence.Kill();

            transform.localScale = Vector3.zero;
            m_CanvasGroup.alpha  = 1f;
            
            AnimateSequence = DOTween.Sequence();
            AnimateSequence.Append(transform.DOScale(1f, .25f));
            AnimateSequence.OnComplete(action);
        }

        public async UniTask SetTooltipPosition(Panel panel)
        {
            var screenRect = panel.gameObject.GetComponent<RectTransform>();
            
            var preferredLocation = FindPreferredLocation(screenRect);
            
            LogService.Log(ZString.Format("Tutorial: Tooltip Position: {0}", preferredLocation.Position));

            // Scale is set to 1 so that layout and corner measurements use the full size, while
            // alpha 0 keeps the tooltip unseen.
            transform.localScale = Vector3.one;
            
            SetActive(true, 0f);
            SetAnchorPoint(preferredLocation);
            
            // Parenting to the location's parent without keeping world position puts localPosition
            // in that space, so copying it lands exactly on the location. Re-parenting to the
            // panel with world position kept holds it there.
            transform.SetParent(preferredLocation.RectTransform.parent, false);
            transform.localPosition = preferredLocation.RectTransform.localPosition;
            transform.SetParent(panel.transform, true);
            
            SetOffsetBasedOnLocation(preferredLocation);
            
            // Layout is forced now, and two Update frames pass before the boundary check reads the
            // tooltip's corners.
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_TooltipRect);
            await UniTask.DelayFrame(2, PlayerLoopTiming.Update);
            
            CheckScreenBoundaries(screenRect);
        }

        private TooltipLocation FindPreferredLocation(RectTransform screenRect)
        {
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so index 1
            // gives the top edge and index 3 gives the bottom and right edges.
            var screenCorners = new Vector3[4];
            screenRect.GetWorldCorners(screenCorners);

            var preferredLocation = m_TooltipLocations[0];
            
            foreach (var location in m_TooltipLocations)
            {
                // RectSpace is the distance from the location to the panel edge on its side; for
                // example, a panel top at y 500 and a Top location at y 380 gives 120.
                switch (location.Position)
                {
                    case TooltipPosition.Top:
                        location.RectSpace = screenCorners[1].y - location.RectTransform.position.y;
                        break;
                    case TooltipPosition.Bottom:
                        location.RectSpace = location.RectTransform.position.y - screenCorners[3].y;
                        break;
                    case TooltipPosition.Left:
                        location.RectSpace = location.RectTransform.position.x - screenCorners[0].x;
                        break;
                    case TooltipPosition.Right:
                        location.RectSpace = screenCorners[3].x - location.RectTransform.position.x;
                        break;
                }
                
                // The strict greater-than keeps the earlier entry on ties; element 0 is first
                // compared against itself once its space has been recomputed.
                if (preferredLocation == null || location.RectSpace > preferredLocation.RectSpace)
                {
                    preferredLocation = location;
                }
            }
            
            return preferredLocation;
        }

        private void SetOffsetBasedOnLocation(TooltipLocation location)
        {
            switch (location.Position)
            {
                case TooltipPosition.Top:
                    transform.localPosition += new Vector3(0, TooltipOffset, 0);
                    break;
                case TooltipPosition.Bottom:
                    transform.localPosition -= new Vector3(0, TooltipOffset, 0);
                    break;
                case TooltipPosition.Left:
                    transform.localPosition -= new Vector3(TooltipOffset, 0, 0);
                    break;
                case TooltipPosition.Right:
                    transform.localPosition += new Vector3(TooltipOffset, 0, 0);
                    break;
                default:
                    // Unlike SetAnchorPoint, an unknown position here throws instead of being
                    // skipped.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A tooltip corner past a panel edge moves the tooltip by that overshoot, measured in UI
        /// camera screen coordinates. Corners are read again before each corner is checked.
        /// </summary>
        private void CheckScreenBoundaries(RectTransform screenRect)
        {
            var screenCorners = new Vector3[4];
            screenRect.GetWorldCorners(screenCorners);
            LogService.Log(ZString.Format("Tutorial: Screen Corners: Left: {0}, Up: {1}, Right: {2}, Down: {3}", screenCorners[0].x, screenCorners[1].y, screenCorners[2].x, screenCorners[3].y));
            
            var tooltipCorners = new Vector3[4];
            m_TooltipRect.GetWorldCorners(tooltipCorners);
            LogService.Log(ZString.Format("Tutorial: Tooltip Corners: Left: {0}, Up: {1}, Right: {2}, Down: {3}", tooltipCorners[0].x, tooltipCorners[1].y, tooltipCorners[2].x, tooltipCorners[3].y));
            
            // Each corner can cause one horizontal and one vertical shift. For example, a corner
            // at screen x 10 with the panel's left edge at screen x 40 gives an offset of 30,
            // which is added to localPosition.x.
            for (var i = 0; i < tooltipCorners.Length; i++)
            {
                m_TooltipRect.GetWorldCorners(tooltipCorners);
                if (tooltipCorners[i].x < screenCorners[0].x)
                {
                    var tooltipCorner = Services.UIManager.UICamera.WorldToScreenPoint(tooltipCorners[i]);
                    var screenCorner  = Services.UIManager.UICamera.WorldToScreenPoint(screenCorners[0]);
                    var offset        = screenCorner.x - tooltipCorner.x;
                    transform.localPosition = new Vector3(transform.localPosition.x + offset, transform.localPosition.y, transform.localPosition.z);
                }
                else if (tooltipCorners[i].x > screenCorners[2].x)
                {
                    var tooltipCorner = Services.UIManager.UICamera.WorldToScreenPoint(tooltipCorners[i]);
                    var screenCorner  = Services.UIManager.UICamera.WorldToScreenPoint(screenCorners[2]);
                    var offset        = tooltipCorner.x - screenCorner.x;
                    transform.localPosition = new Vector3(transform.localPosition.x - offset, transform.localPosition.y, transform.localPosition.z);
                }

                if (tooltipCorners[i].y < screenCorners[0].y)
                {
                    var tooltipCorner = Services.UIManager.UICamera.WorldToScreenPoint(tooltipCorners[i]);
                    var screenCorner  = Services.UIManager.UICamera.WorldToScreenPoint(screenCorners[0]);
                    var offset        = screenCorner.y - tooltipCorner.y;
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + offset, transform.localPosition.z);
                }
                else if (tooltipCorners[i].y > screenCorners[1].y)
                {
                    var tooltipCorner = Services.UIManager.UICamera.WorldToScreenPoint(tooltipCorners[i]);
                    var screenCorner  = Services.UIManager.UICamera.WorldToScreenPoint(screenCorners[1]);
                    var offset        = tooltipCorner.y - screenCorner.y;
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - offset, transform.localPosition.z);
                }
            }
        }

        /// <summary>
        /// Anchor and pivot go on the side facing the location, so the tooltip extends away from
        /// it: Top uses bottom-centre (0.5, 0) and grows upward, while Left uses right-middle (1,
        /// 0.5) and grows leftward.
        /// </summary>
        private void SetAnchorPoint(TooltipLocation location)
        {
            Vector2 anchor;
            switch (location.Position)
            {
                case TooltipPosition.Top:
                    anchor = new Vector2(.5f, 0);
                    break;
                case TooltipPosition.Bottom:
                    anchor = new Vector2(.5f, 1);
                    break;
                case TooltipPosition.Left:
                    anchor = new Vector2(1, .5f);
                    break;
                case TooltipPosition.Right:
                    anchor = new Vector2(0, .5f);
                    break;
                default:
                    // Any other value leaves the anchors and pivot as they were.
                    return;
            }
            
            m_TooltipRect.anchorMin = anchor;
            m_TooltipRect.anchorMax = anchor;
            m_TooltipRect.pivot     = anchor;
        }

        /// <summary>
        /// Position and RectTransform come from the inspector; RectSpace is a property, is not
        /// serialized, and is recomputed on every FindPreferredLocation call.
        /// </summary>
        [Serializable]
        private class TooltipLocation
        {
            public TooltipPosition Position;
            public RectTransform   RectTransform;
            public float           RectSpace { get; set; }
        }

        private enum TooltipPosition
        {
            Top,
            Bottom,
            Left,
            Right
        }
    }
}
