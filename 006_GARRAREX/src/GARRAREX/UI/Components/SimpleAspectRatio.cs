/*
 * Sizes this RectTransform to a target aspect ratio inside its parent's rect after subtracting
 * padding. It runs on start, on editor reset and, in play mode, whenever the UI manager reports a
 * screen size change. It unsubscribes on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Components
{
    public class SimpleAspectRatio : MonoBehaviour
    {
        public AspectRatioFitter.AspectMode m_AspectMode;
        /// <summary>
        /// A ratio of 0 means it is taken from the image texture on first layout and cached.
        /// Padding entries 0 and 1 reduce the width and the others reduce the height. Each entry is
        /// a whole pixel count or an integer percentage such as "10%".
        /// </summary>
        public float m_AspectRatio;        public List<string> m_Padding;
        void Start()
        {
            CalculateLayout();

            if (Application.isPlaying)
                Services.UIManager.OnScreenSizeChanged += CalculateLayout;
        }

        void OnDestroy()
        {
            if (Application.isPlaying)
                Services.UIManager.OnScreenSizeChanged -= CalculateLayout;
        }

        private void Reset()
        {
            CalculateLayout();
        }

        public void CalculateLayout()
        {
            // None leaves the size untouched.
            if (m_AspectMode == AspectRatioFitter.AspectMode.None)
                return;

            if (m_AspectRatio == 0)
            {
                GARRAREXImage image = GetComponent<GARRAREXImage>();
                if (image != null)
                    m_AspectRatio = (float)image.mainTexture.width / image.mainTexture.height;
                else
                    m_AspectRatio = 1f;
            }

            RectTransform selfTransform = GetComponent<RectTransform>();
            RectTransform parentTransform = transform.parent.GetComponent<RectTransform>();
            Vector2 resolution = new Vector2(parentTransform.rect.width, parentTransform.rect.height);

            //Take padding into consideration
            for (int i = 0; i < m_Padding.Count; i++)
            {
                //Determine if padding is a percentage of the width or height
                int paddingValue = 0;
                // Percentages apply to the space left after earlier entries. For a 1000-wide
                // parent, ["10%", "10%"] subtracts 100 and then 90, leaving 810.
                if (m_Padding[i].Contains("%"))
                    paddingValue = System.Convert.ToInt32(i == 0 || i == 1 ?
                                                          (resolution.x / 100f) * System.Convert.ToInt32(m_Padding[i].Replace("%", "")) :
                                                          (resolution.y / 100f) * System.Convert.ToInt32(m_Padding[i].Replace("%", "")));
                else
                    paddingValue = System.Convert.ToInt32(m_Padding[i]);

                if (i == 0 || i == 1)
                    resolution.x -= paddingValue;
                else
                    resolution.y -= paddingValue;
            }

            Vector2 selfSizeDelta = Vector2.zero;
            // The ratio of the padded area, compared against the target to pick the constrained
            // axis.
            float ratio = resolution.x / resolution.y;
            if (m_AspectMode == AspectRatioFitter.AspectMode.FitInParent)
                selfSizeDelta = ratio > m_AspectRatio ?
                                new Vector2(resolution.x * (m_AspectRatio / ratio), resolution.y) :
                                new Vector2(resolution.x, resolution.y * (ratio / m_AspectRatio));
            else if (m_AspectMode == AspectRatioFitter.AspectMode.WidthControlsHeight)
            {
                // This mode and HeightControlsWidth size from this object's own current rect, so
                // padding does not affect them.
                RectTransform rTransform = GetComponent<RectTransform>();
                // The width is divided by the ratio, which stays width over height as in the other modes.
                selfSizeDelta = new Vector2(rTransform.rect.width, rTransform.rect.width / m_AspectRatio);
            }
            else if (m_AspectMode == AspectRatioFitter.AspectMode.HeightControlsWidth)
            {
                RectTransform rTransform = GetComponent<RectTransform>();
                selfSizeDelta = new Vector2(rTransform.rect.height * m_AspectRatio, rTransform.rect.height);
            }
            else
                selfSizeDelta = ratio > m_AspectRatio ?
                                new Vector2(resolution.x, resolution.x / m_AspectRatio) :
                                new Vector2(resolution.y * m_AspectRatio, resolution.y);

            // Setting both axes with current anchors turns the computed size into the rect's
            // actual size, whatever the anchoring.
            selfTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, selfSizeDelta.x);
            selfTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, selfSizeDelta.y);
        }
    }
}
