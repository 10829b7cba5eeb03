/*
 * Draws an on/off switch from the inherited Value. The background and outline colours come from
 * the static colours on GARRAREXToggleWidget, and the pin moves to the right edge when on and to
 * the left edge when off.
 */
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;
using Acme.UI.Elements;

namespace GARRAREX.UI.Elements
{
    public class ToggleSwitchElement : SwitchBaseElement
    {
        [SerializeField] private GARRAREXButton m_Button;
        [SerializeField] private GARRAREXImage m_ImgBackground;
        [SerializeField] private GARRAREXImage m_ImgOutline;
        [SerializeField] private RectTransform m_RTPin;

        [SerializeField] private int AnchorYPosition = 3;

        public override void UpdateElement()
        {
            base.UpdateElement();
            m_ImgBackground.color = Value ? GARRAREXToggleWidget.s_ColourOn : GARRAREXToggleWidget.s_ColourOff;
            m_ImgOutline.color = Value ? GARRAREXToggleWidget.s_ColourOn : GARRAREXToggleWidget.s_ColorOutline;
            // Anchors and pivot share x so the pin sits flush with the chosen edge, and
            // AnchorYPosition then nudges it inward horizontally. With the default 3, on is x = -3
            // from the right edge and off is x = 3 from the left.
            var anchor = new Vector2(Value ? 1f : 0f, 0.5f);
            m_RTPin.anchorMin = anchor;
            m_RTPin.anchorMax = anchor;
            m_RTPin.pivot = anchor;
            m_RTPin.anchoredPosition = new Vector2(Value ? -AnchorYPosition : AnchorYPosition, 0);
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_Button);
            RegisterChildrenComponent(m_ImgBackground);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_Button);
            DeregisterChildrenComponent(m_ImgBackground);
        }
    }
}
