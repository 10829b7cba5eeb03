/*
 * A Unity slider that can round its value to the nearest whole number when the pointer is
 * released. It also holds a private helper that flips child layouts between horizontal and
 * vertical by swapping anchor and size axes, based on the current and previous direction fields.
 */
namespace GARRAREX.UI.Components
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class GARRAREXSlider : UnityEngine.UI.Slider
    {
        [SerializeField] private RectTransform m_BackgroundRect;
        [SerializeField] private RectTransform m_HandleParent;
        [SerializeField] private Direction m_SliderDirection;
        [SerializeField] private float m_MinSliderValue;
        [SerializeField] private float m_MaxSliderValue = 1f;
        [SerializeField] public bool m_SmoothWholeNumber = false;

        /// <summary>
        /// Compared with m_SliderDirection so that SetAnchorPosition can tell an axis change from a
        /// reversal on the same axis.
        /// </summary>
        private Direction m_PreviousSliderDirection;

        /// <summary>
        /// Sets the anchor position of all the slider components.
        /// </summary>
        private void SetAnchorPosition()
        {
            // Ensure these values have changed before we go changing stuff.
            if ((m_SliderDirection != Direction.BottomToTop || m_PreviousSliderDirection != Direction.TopToBottom) &&
                (m_SliderDirection != Direction.TopToBottom || m_PreviousSliderDirection != Direction.BottomToTop) &&
                (m_SliderDirection != Direction.LeftToRight || m_PreviousSliderDirection != Direction.RightToLeft) &&
                (m_SliderDirection != Direction.RightToLeft || m_PreviousSliderDirection != Direction.LeftToRight))
            {
                // Skipped only when the directions are the two ends of one axis, such as
                // BottomToTop after TopToBottom; any other pair goes on. GetComponentsInChildren
                // also returns this object's own RectTransform, so the root is swapped as well.
                var valuesChanged = new List<RectTransform>();
                valuesChanged.AddRange(GetComponentsInChildren<RectTransform>().ToList());

                for (int i = 0; i < valuesChanged.Count; i++)
                {
                    var anchorMin = valuesChanged[i].anchorMin;
                    var anchorMax = valuesChanged[i].anchorMax;
                    var sizeDelta = valuesChanged[i].sizeDelta;

                    // Swapping x and y turns an anchorMin of (0, 0.25) into (0.25, 0); the
                    // anchorMax and sizeDelta lines below do the same, which turns a horizontal
                    // stretch into a vertical one.
                    valuesChanged[i].anchorMin = new Vector2(anchorMin.y, anchorMin.x);
                    valuesChanged[i].anchorMax = new Vector2(anchorMax.y, anchorMax.x);
                    valuesChanged[i].sizeDelta = new Vector2(sizeDelta.y, sizeDelta.x);
                }
            }
        }

        public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            if (m_SmoothWholeNumber)
            {
                // Math.Round with no mode rounds halves to the even number, so 2.5 becomes 2, 3.5
                // becomes 4 and 2.6 becomes 3. The assignment goes through the slider's value
                // setter, which clamps the value and notifies listeners when it changes.
                value = (int)System.Math.Round(value, 0);
            }
        }
    }
}
