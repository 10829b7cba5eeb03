/*
 * Wraps a top-bar button's visibility, interactability, highlight and indexed notification badges.
 * It also places an optional tutorial prompt, which sits further right whenever any badge is
 * active. Start places the prompt from the badges' initial state. ToggleNotification recomputes
 * the position before toggling the badge, using the new state for that badge and the current state
 * for all others. TopBarCustomisedButton holds an icon and a text, and applies only non-empty
 * values to them.
 */
using System;
using System.Collections.Generic;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI
{
    public class TopBarButton : MonoBehaviour
    {
        [SerializeField] private RectTransform m_Rect;
        [SerializeField] private GameObject m_Highlight;
        [SerializeField] private GARRAREXButton m_Btn;

        [SerializeField] private List<TopBarNotifitionBadge> m_Notifications;
        [SerializeField] private TopBarCustomisedButton m_Customise;

        // Tutorial stuff for TopBarButton
        [SerializeField] private RectTransform m_ButtonPromptTransform; 
        /// <summary>
        /// The prompt's local x is 43 with no active badge and 66.9 with one; y and z never change.
        /// </summary>
        private const float PromptXNoNotification = 43f;
        private const float PromptXNotification = 66.9f;
        private const float PromptY = 41f;
        private const float PromptZ = 27f;

        public RectTransform Rect => m_Rect;
        public TopBarCustomisedButton CustomisedButton => m_Customise;

        private void Start() 
        {
            bool isNotification = false;
            // Any active badge counts. This is checked at Start and on each badge toggle.
            foreach (TopBarNotifitionBadge obj in m_Notifications)
            {
                if (obj.IsActive())
                { 
                    isNotification = true;
                }
            }
            SetPromptPosition(isNotification);
        }

        public void ToggleVisibility(bool state)
        {
            gameObject.SetActive(state);
        }

        public void ToggleInteractability(bool state)
        {
            m_Btn.interactable = state;
        }

        /// <summary>
        /// A missing highlight is ignored, and SetActive runs only on a change.
        /// </summary>
        public void ToggleHighlight(bool state)
        {
            if (m_Highlight != null && m_Highlight.activeSelf != state) {
                m_Highlight.SetActive(state);
            }
        }

        /// <summary>
        /// An index at or past the badge count is ignored. With badges [on, off],
        /// ToggleNotification(false, 0) gives no active badge, so the prompt moves to x 43.
        /// </summary>
        public void ToggleNotification(bool state, int index)
        {
            if (m_Notifications != null && index < m_Notifications.Count)
            {
                if(m_ButtonPromptTransform && m_ButtonPromptTransform != null)
                { 
                    // Here the prompt position follows the toggled badge's new state and all
                    // other badges, as at Start.
                    bool isNotification = state;
                    for (int i = 0; i < m_Notifications.Count; i++)
                    {
                        if (i != index && m_Notifications[i].IsActive())
                        {
                            isNotification = true;
                        }
                    }
                    SetPromptPosition(isNotification);
                }
                m_Notifications[index].Toggle(state);
            }
        }

        /// <summary>
        /// Sets the badge text first, then toggles it; an out-of-range index skips both.
        /// </summary>
        public void ToggleNotification(bool state, string val, int index)
        {
            if (m_Notifications != null && index < m_Notifications.Count)
            {
                m_Notifications[index].SetText(val);
            }

            ToggleNotification(state, index);
        }

        // Tutorial prompt to check if notifcation
        private void SetPromptPosition(bool notification)
        {
            // Does nothing when no prompt transform is assigned.
            if(m_ButtonPromptTransform && m_ButtonPromptTransform != null)
            { 
                if (notification)
                {
                    m_ButtonPromptTransform.localPosition = new Vector3(PromptXNotification, PromptY, PromptZ);
                }
                else
                {
                    m_ButtonPromptTransform.localPosition = new Vector3(PromptXNoNotification, PromptY, PromptZ);
                }
            }
        }
    }

    /// <summary>
    /// Serializable holder for a customisable icon and label, exposed through
    /// TopBarButton.CustomisedButton.
    /// </summary>
    [Serializable]
    public class TopBarCustomisedButton
    {
        [SerializeField] private GARRAREXImage m_Icon;
        [SerializeField] private GARRAREXTextMeshProUGUI m_Text;

        /// <summary>
        /// Disposes only the icon; the text is left as is.
        /// </summary>
        public void Dispose()
        {
            m_Icon.Dispose();
        }
        
        /// <summary>
        /// A null or empty string leaves the current text and colour unchanged.
        /// </summary>
        public void SetText(string localisation, Color color)
        {
            if (!string.IsNullOrEmpty(localisation)) {
                m_Text.text = localisation;
                m_Text.color = color;
            }
        }

        public void SetIcon(string url, Color color)
        {
            // As with SetText, an empty url keeps the current icon and tint.
            if (!string.IsNullOrEmpty(url)) {
                m_Icon.LoadImage(url);
                m_Icon.color = color;
            }
        }
    }
}
