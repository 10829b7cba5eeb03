/*
 * A scroller cell that shows one InteractionEntry as a button with a label and an icon, or with a
 * spinner while the entry is busy. Initialise binds an entry and a selection callback, and Update
 * then refreshes the visuals every frame through UpdateEntry. When the bound event is an
 * AvakinInteractionEvent, the entry's dirty notifications also trigger a refresh. A press runs the
 * entry and fires the callback if the entry is executable; otherwise it opens the event's tooltip,
 * which stays referenced until closed. A missing icon falls back to the default texture.
 */
using System;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Data.Resources;
using GARRAREX.UI.Emoji;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI
{
    public class InteractionButton : EnhancedScrollerCellView
    {
        [SerializeField]
        private Texture2D m_Default = null;

        [SerializeField]
        private RectTransform m_RectTransform = null;

        private GARRAREXImage    m_ImgIcon  = null;
        private GARRAREXTextMeshProUGUI m_TxtText  = null;
        private GARRAREXButton   m_Btn      = null;
        private GameObject   m_Spinner  = null;
        private bool         m_Interactable = true;

        private InteractionEntry m_Entry      = null;
        private Action           m_OnSelected = null;

        //Widgets
        private Panel_TextTooltip   m_DisplayedToolTip = null;

        /// <summary>
        /// Widgets are found by child path: the icon and text sit under "Image", the spinner is a
        /// direct child, and the button is on this object.
        /// </summary>
        private void Awake()
        {
            m_ImgIcon   = transform.FindComponent<GARRAREXImage>("Image/ImgIcon");
            m_TxtText   = transform.FindComponent<GARRAREXTextMeshProUGUI>("Image/Txt");
            m_Btn       = transform.GetComponent<GARRAREXButton>();
            m_Spinner   = transform.FindGameObject("ImgSpinner");
        }

        /// <summary>
        /// Polling every frame keeps the spinner, label and interactable state in step with the
        /// entry even for events that raise no dirty notification.
        /// </summary>
        private void Update()
        {
            UpdateEntry();
        }

        public void UpdateEntry()
        {
            if (m_Entry != null)
            {
                m_Entry.CheckForActiveChange();
            }

            UpdateValues();
        }

        /// <summary>
        /// Unsubscribing from the old entry first stops a recycled cell from refreshing for an
        /// entry it no longer shows. Passing the same entry again removes its handler and then adds
        /// it back once, so handlers do not pile up.
        /// </summary>
        public void Initialise(InteractionEntry baseEvent, Action callback)
        {
            if (m_Entry != null)
            {
                m_Entry.DirtyCallback -= OnDirtied;
            }

            m_Entry = baseEvent;
            m_Entry.Event.CheckForActiveChange();

            // Only Avakin interaction events get dirty notifications here.
            if (m_Entry.Event is AvakinInteractionEvent avakinEvent)
            {
                m_Entry.DirtyCallback += OnDirtied;
            }

            m_OnSelected = callback;
            UpdateValues();
        }

        /// <summary>
        /// Notifications from any other entry are ignored.
        /// </summary>
        private void OnDirtied(InteractionEntry entry)
        {
            if (m_Entry == entry)
            {
                UpdateValues();
            }
        }

        /// <summary>
        /// Reads m_Entry without a null check, so Initialise must have bound an entry first. The
        /// spinner and the icon are never shown together, and the icon is re-shown here only when
        /// it already has a sprite; otherwise OnImageLoaded shows it.
        /// </summary>
        private void UpdateValues()
        {
            if (m_Entry.HasActiveSpinner)
            {
                m_Spinner.SetActive(true);

                m_ImgIcon.gameObject.SetActive(false);
            }
            else
            {
                m_Spinner.SetActive(false);

                if (m_ImgIcon.sprite != null)
                {
                    m_ImgIcon.gameObject.SetActive(true);
                }
            }

            string key = m_Entry.DisplayName;

            if (m_Entry.ProcessedDisplayName != null)
            {
                m_TxtText.SetProcessedText(m_Entry.ProcessedDisplayName, null, false, key);
            }
            else
            {
                m_TxtText.text = m_Entry.DisplayName;
            }

            // Names that GARRAREXImage can load are fetched asynchronously at reduced WebP colour
            // range. Other names are looked up in the context interaction manager and reported at
            // once, where a null icon leads to the default texture.
            if (GARRAREXImage.CanLoad(m_Entry.SpriteName))
            {
                m_ImgIcon.LoadImage(m_Entry.SpriteName, OnImageLoaded, new GARRAREXImage.ImageSettings()
                {
                    WebPColorRange = ImageOptions.ColorRange.REDUCED,
                });
            }
            else
            {
                var icon = Services.ContextInteractionManager.GetImage(m_Entry.SpriteName);

                if( icon != null )
                {
                    m_ImgIcon.SetTexture(icon);
                }

                OnImageLoaded( icon != null );
            }

            // The button accepts presses only while the entry is Active and no spinner is running.
            m_Btn.interactable = m_Entry.Active && m_Entry.HasActiveSpinner == false;

            // m_Interactable caches the last applied look, so the alpha changes and an open
            // tooltip closes only when ShowAsInteractable flips. For example, true to false sets
            // alpha 0.5, stores false and closes any tooltip.
            if (m_Btn.interactable && m_Btn.m_DisableCanvasGroup != null)
            {
                bool show = m_Entry.ShowAsInteractable;

                if (m_Interactable != show)
                {
                    m_Btn.m_DisableCanvasGroup.alpha = show ? 1f : 0.5f;
                    m_Interactable = show;

                    if (m_DisplayedToolTip != null)
                    {
                        m_DisplayedToolTip.OnClose();
                    }
                }
            }
        }

        /// <summary>
        /// With no bound entry, the callback still fires so the owner can close. A non-executable
        /// entry with no tooltip does nothing.
        /// </summary>
        public void OnBtnPressed()
        {
            if (m_Entry == null)
            {

                m_OnSelected.AttemptInvoke();
                return;
            }
            if ( m_Entry.IsExecutable() )
            {
                m_Entry.Execute();
                m_OnSelected.AttemptInvoke();
            }
            else if (m_Entry.Event.ToolTip != null)
            {
                SpawnToolTip(m_Entry.Event.ToolTip.Value);
            }
        }

        /// <summary>
        /// Uses List.Contains, so the match follows InteractionEntry equality.
        /// </summary>
        public bool IsInList( List<InteractionEntry> entries )
        {
            return entries.Contains(m_Entry);
        }

        /// <summary>
        /// On failure the default texture is applied and the method runs once more with true. The
        /// icon is then shown unless a spinner has taken its place in the meantime.
        /// </summary>
        private void OnImageLoaded(bool success)
        {
            if (success)
            {
                if (m_Entry.HasActiveSpinner == false)
                {
                    m_ImgIcon.gameObject.SetActive(true);
                }
            }
            else
            {
                m_ImgIcon.SetTexture(m_Default);
                OnImageLoaded(true);
            }
        }

        /// <summary>
        /// The reference is kept so UpdateValues can close the tooltip when the entry's
        /// interactable look changes, and OnToolTipClose clears it.
        /// </summary>
        private void SpawnToolTip( LocalisationKey localisationKey)
        {
            m_DisplayedToolTip = Panel_TextTooltip.Spawn(m_RectTransform, null, String.Empty, localisationKey.Localise(), OnToolTipClose);
        }

        private void OnToolTipClose()
        {
            m_DisplayedToolTip = null;
        }
    }
}
