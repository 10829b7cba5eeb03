/*
 * Tab header whose selected state lives in a toggle button. The button's toggle-changed event
 * marks the element dirty and raises OnTabSelected when the toggle turns on. UpdateElement shows
 * the highlight image only while the toggle is active. The preferred width is the label text's
 * width plus the label rect's horizontal insets. For that reason SetLabel marks the layout dirty,
 * and UpdateLayout requests a rebuild of this transform.
 */
using System;
using GARRAREX.UI.Components;
using GARRAREX.UI.Style;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Acme.UI.Elements;

namespace GARRAREX.UI.Elements
{
    public class HorizontalTabElement : BaseElement
    {
        [Serializable]
        public class OnTabSelectedEvent : UnityEngine.Events.UnityEvent { }
        [SerializeField] private OnTabSelectedEvent m_OnTabSelected = new();

        [SerializeField] private RectTransform m_RTLabel;
        [SerializeField] private GARRAREXButton m_Button;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtLabel;
        [SerializeField] private GARRAREXImage m_ImgHighlight;
        [SerializeField] private NotificationBadgeElement m_NotificationBadge;

        private UnityEventTracker<OnTabSelectedEvent> m_OnTabSelectedTracker;

        public UnityEventTracker<OnTabSelectedEvent> OnTabSelected
        {
            get
            {
                // If the serialized event is no longer the one wrapped by the cached tracker, a
                // fresh tracker is built around the current instance.
                if (m_OnTabSelectedTracker == null || !m_OnTabSelectedTracker.Event.Equals(m_OnTabSelected))
                {
                    m_OnTabSelectedTracker = new UnityEventTracker<OnTabSelectedEvent>(m_OnTabSelected);
                }

                return m_OnTabSelectedTracker;
            }
        }

        public bool Selected => m_Button.ToggleActive;

        /// <summary>
        /// offsetMin.x is the left inset and offsetMax.x is the right offset, which is negative
        /// when inset, so subtracting it adds both margins; text 120 with offsets 16 and -16 gives
        /// 152 before clamping.
        /// </summary>
        public override float preferredWidth => ClampPreferredWidth(m_TxtLabel.preferredWidth + m_RTLabel.offsetMin.x - m_RTLabel.offsetMax.x);

        public void SetLabel(string text)
        {
            m_TxtLabel.text = text;
            SetLayoutDirty();
        }

        public void SetSelected()
        {
            // Initializes before toggling so OnInitialize has hooked OnToggleChanged onto the
            // button.
            Initialize();

            m_Button.SetToggle(true, true);
            SetDirty();
        }

        public void SetNotificationBadgeActive(bool active)
        {
            m_NotificationBadge.gameObject.SetActive(active);
        }

        public void SetNotificationBadgeLabel(string text)
        {
            m_NotificationBadge.SetLabel(text);
        }

        public void SetNotificationBadgeBackgroundColor(Color color)
        {
            m_NotificationBadge.SetBackgroundColor(color);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Removing before adding keeps a single subscription even if initialization runs more
            // than once.
            m_Button.m_ToggleChangedEvent -= OnToggleChanged;
            m_Button.m_ToggleChangedEvent += OnToggleChanged;
        }

        public override void UpdateElement()
        {
            base.UpdateElement();
            
            m_ImgHighlight.gameObject.SetActive(m_Button.ToggleActive);
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();

            LayoutRebuilder.MarkLayoutForRebuild(cachedTrans);
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_TxtLabel);
            RegisterChildrenComponent(m_ImgHighlight);
            RegisterChildrenComponent(m_NotificationBadge);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_TxtLabel);
            DeregisterChildrenComponent(m_ImgHighlight);
            DeregisterChildrenComponent(m_NotificationBadge);
        }

        private void OnToggleChanged(bool value)
        {
            SetDirty();

            // Only selection raises the event; deselection just refreshes the highlight through
            // SetDirty.
            if (value)
            {
                OnTabSelected.Invoke();
            }
        }
    }
}
