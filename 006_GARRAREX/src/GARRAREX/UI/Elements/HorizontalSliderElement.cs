/*
 * Horizontal slider that places its handle and bar fill from the normalized m_Value, and converts
 * pointer screen positions back into a 0..1 value along the bar. UpdateElement anchors the handle
 * at (m_Value, 0.5) and sets the fill image's fillAmount to the same value, so the two always
 * agree. GetHandleOffset and GetValueFromPosition both map a screen point through the UI camera
 * into bar-local space. GetValueFromPosition adds the x of m_HandleOffset before clamping, so the
 * stored grab offset shifts the reading.
 */
using GARRAREX.UI.Components;
using TMPro;
using UnityEngine;
using Acme.UI.Elements;

namespace GARRAREX.UI.Elements
{
    public class HorizontalSliderElement : SliderBaseElement
    {
        [SerializeField] private RectTransform  m_RTHandle;
        [SerializeField] private RectTransform  m_RTBar;

        [SerializeField] private GARRAREXImage      m_ImgBarBackground;
        [SerializeField] private GARRAREXImage      m_ImgBarFill;
        [SerializeField] private GARRAREXImage      m_ImgHandle;
        [SerializeField] private GARRAREXImage      m_ImgHandleIcon;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtHandleLabel;

        public void SetHandleIcon(Sprite sprite)
        {
            m_ImgHandleIcon.sprite = sprite;
        }

        public void SetHandleIcon(string imgUrl)
        {
            m_ImgHandleIcon.LoadImage(imgUrl);
        }

        public void SetHandleLabel(string label)
        {
            m_TxtHandleLabel.text = label;
        }

        /// <summary>
        /// Calls SetActive only when the state actually differs.
        /// </summary>
        public void SetHandleIconVisibility(bool visible)
        {
            if (m_ImgHandleIcon.gameObject.activeSelf != visible)
            {
                m_ImgHandleIcon.gameObject.SetActive(visible);
            }
        }

        public void SetHandleLabelVisibility(bool visible)
        {
            if (m_TxtHandleLabel.gameObject.activeSelf != visible)
            {
                m_TxtHandleLabel.gameObject.SetActive(visible);
            }
        }

        public override void UpdateElement()
        {
            base.UpdateElement();

            // Setting anchorMin and anchorMax to the same point pins the handle at that fraction
            // of the bar, vertically centred; for example, 0.25 puts it a quarter of the way from
            // the left.
            var anchor = new Vector2(m_Value, 0.5f);
            m_RTHandle.anchorMin = anchor;
            m_RTHandle.anchorMax = anchor;
            m_ImgBarFill.fillAmount = m_Value;
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_ImgBarBackground);
            RegisterChildrenComponent(m_ImgBarFill);
            RegisterChildrenComponent(m_ImgHandle);
            RegisterChildrenComponent(m_ImgHandleIcon);
            RegisterChildrenComponent(m_TxtHandleLabel);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_ImgBarBackground);
            DeregisterChildrenComponent(m_ImgBarFill);
            DeregisterChildrenComponent(m_ImgHandle);
            DeregisterChildrenComponent(m_ImgHandleIcon);
            DeregisterChildrenComponent(m_TxtHandleLabel);
        }

        protected override float GetValueFromPosition(Vector2 position)
        {
            var barSize = m_RTBar.rect;

            // A zero or negative width would make the division below meaningless, so the value
            // falls back to 0.
            if (barSize.width <= 0)
            {
                return 0.0f;
            }

            var screenPosition = Services.UIManager.UICamera.ScreenToWorldPoint(position);
            
            var barLocalX = m_RTBar.InverseTransformVector(screenPosition).x + m_HandleOffset.x;

            // Positions left of the bar clamp to 0 and positions right of it clamp to 1.
            if (barLocalX < barSize.xMin)
            {
                return 0.0f;
            }
            else if (barLocalX > barSize.xMax)
            {
                return 1.0f;
            }
            
            // Linear mapping across the bar: with xMin -100, xMax 100 and a local x of 50, the
            // value is (50 + 100) / 200 = 0.75.
            return (barLocalX - barSize.xMin) / (barSize.xMax - barSize.xMin);
        }

        protected override Vector2 GetHandleOffset(Vector2 screenPosition)
        {
            var screenWorldPosition = Services.UIManager.UICamera.ScreenToWorldPoint(screenPosition);
            var offset              = m_RTHandle.localPosition - m_RTBar.InverseTransformVector(screenWorldPosition);
            // Only the horizontal offset matters for this slider, so y is zeroed.
            offset.y                = 0;

            return offset;
        }
    }
}
