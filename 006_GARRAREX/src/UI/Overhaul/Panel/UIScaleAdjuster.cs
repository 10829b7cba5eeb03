/*
 * Resizes a layout element, and optionally moves a rect's top offset, to follow the interface
 * scale setting. Awake records the starting preferred size and offsetMax, subscribes to scale
 * changes and applies the current scale at once; OnDestroy unsubscribes. Each change recomputes
 * from the stored start values, so repeated changes never compound.
 */
using GARRAREX;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Overhaul.Panel
{
    public class UIScaleAdjuster : MonoBehaviour
    {
        [Header("LayoutElement")]

        [SerializeField]
        private LayoutElement m_LayoutElement = null;

        [Header("RectTransform")]

        [SerializeField]
        private RectTransform m_RectTransform = null;

        [SerializeField]
        private float m_ScaleChangePerUIScale = 0.25f;

        [SerializeField]
        private bool m_AdjustTop = false;

        private float m_StartW;
        private float m_StartH;

        private Vector2 m_StartOffsetMax;

        private void Awake()
        {
            LifeSettings.OnInterfaceScaleChanged += OnScaleChanged;

            if(m_LayoutElement != null)
            {
                m_StartW = m_LayoutElement.preferredWidth;
                m_StartH = m_LayoutElement.preferredHeight;
            }

            if(m_RectTransform != null)
            {
                m_StartOffsetMax = m_RectTransform.offsetMax;
            }

            OnScaleChanged(LifeSettings.InterfaceScale);
        }

        private void OnDestroy()
        {
            LifeSettings.OnInterfaceScaleChanged -= OnScaleChanged;
        }

        private void OnScaleChanged(int newScale)
        {
            if(m_LayoutElement != null)
            {
                // Scale 2 keeps the start size; each step below it adds m_ScaleChangePerUIScale
                // times the start size, and each step above it removes that amount. With a start
                // width of 400 and 0.25, scale 1 gives 500 and scale 3 gives 300.
                m_LayoutElement.preferredWidth = m_StartW + (2 - newScale) * m_StartW * m_ScaleChangePerUIScale;
                m_LayoutElement.preferredHeight = m_StartH + (2 - newScale) * m_StartH * m_ScaleChangePerUIScale;
            }
            if (m_RectTransform != null && m_AdjustTop)
            {
                Vector2 AnchorPos = m_StartOffsetMax;
                // Only y is scaled, by the UI manager's factor rather than newScale; x keeps its
                // start value.
                AnchorPos.y = m_StartOffsetMax.y * GARRAREX.Services.UIManager.GetUIScaleFactor();
                m_RectTransform.offsetMax = AnchorPos;
            }
        }
    }
}
