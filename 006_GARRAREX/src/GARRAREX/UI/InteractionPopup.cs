/*
 * A popup that lists the visible children of one InteractionEntry in an EnhancedScroller and acts
 * as the scroller's delegate. Initialise shows the popup, moves listeners from the previous entry
 * to the new one, and lets CheckForReload either refresh the existing cells in place or rebuild
 * the list. Dirty callbacks on the entry reload it directly. User-variable changes go through the
 * context interaction manager's OnInteractionUpdated, so the registered entry can be fetched again
 * before reloading. Resize fits the popup to its rows up to a fixed height; past that height,
 * scrolling and masking turn on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI
{
    public class InteractionPopup : MonoBehaviour, IEnhancedScrollerDelegate
    {
        /// <summary>
        /// Row height used both by GetCellViewSize and by Resize; MaxHeight is the tallest the
        /// popup grows before scrolling takes over.
        /// </summary>
        private const float CellSize = 66f;
        private const float MaxHeight = 337f;

        [SerializeField]
        private EnhancedScrollerCellView m_Cell = null;

        private EnhancedScroller m_Scroller  = null;
        private ScrollRect m_ScrollRect = null;
        private RectTransform m_Rect = null;
        private RectMask2D m_RectMask = null;

        private InteractionEntry m_Interaction = null;
        private InteractionEntry m_PreviousInteraction = null;

        /// <summary>
        /// Buttons handed out by GetCellView since the last ReloadScroller. CheckForReload compares
        /// them against the current visible children.
        /// </summary>
        private List<InteractionButton> m_Cells = new List<InteractionButton>();

        /// <summary>
        /// Given to each button when its cell is created, so a later change reaches only cells
        /// created after it.
        /// </summary>
        public Action OnItemSelected = null;

        private void Awake()
        {
            m_Scroller  = transform.FindComponent<EnhancedScroller>("EnhancedScrollView");
            m_ScrollRect= transform.FindComponent<ScrollRect>("EnhancedScrollView");
            m_Rect      = transform.GetComponent<RectTransform>();
            m_RectMask  = transform.FindComponent<RectMask2D>("EnhancedScrollView");
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Resize(0) collapses the height to 0: 0 * 66 plus spacing * -1 is at most 0 and is
        /// clamped by Mathf.Max.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
            Resize(0);
        }

        /// <summary>
        /// The outgoing entry's listeners are removed after the swap. Re-initialising with the same
        /// entry therefore removes and re-adds its listeners instead of doubling them.
        /// </summary>
        public void Initialise(InteractionEntry interactions)
        {
            Show();

            m_PreviousInteraction = m_Interaction;
            m_Interaction = interactions;

            RemoveListeners(m_PreviousInteraction);

            if (m_Interaction != null)
            {
                m_Interaction.DirtyCallback += OnInteractionChanged;
                var avakinInteraction = m_Interaction.GetChildEventOfType<AvakinInteractionEvent>();

                if (avakinInteraction != null)
                {
                    GARRAREX.ConfigurationClasses.PrivacySettings.ShowWhisperNux(avakinInteraction.SouqaId);
                    Services.LifeClient.RegisterUserVariableListener(avakinInteraction.SouqaId, OnInteractionChanged);
                }
            }

            // Invisible children get their active state checked too, skipping null entries and
            // entries without an Event. With no interaction, an empty list is used.
            List<InteractionEntry> invisibleChildren = m_Interaction != null ? m_Interaction.InvisibleEntry : new List<InteractionEntry>();

            for (int i = 0; i < invisibleChildren.Count; i++)
            {
                if (invisibleChildren[i] != null && invisibleChildren[i].Event != null)
                {
                    invisibleChildren[i].CheckForActiveChange();
                }
            }

            CheckForReload();
        }

        /// <summary>
        /// Rebuilds when the cell count differs from the visible count or any cell's entry has left
        /// the visible list; null cells are skipped. For example, with 3 cells all still in a
        /// 3-entry list, each cell is updated in place and Resize(3) runs.
        /// </summary>
        private void CheckForReload()
        {
            if ( m_Interaction != null )
            {
                var actives = m_Interaction.VisibleChildren;

                if (m_Cells.Count != actives.Count)
                {
                    Reload();
                    return;
                }

                for (int i = 0; i < m_Cells.Count; i++)
                {
                    if (m_Cells[i] != null)
                    {
                        if (m_Cells[i].IsInList(actives) == false)
                        {
                            Reload();
                            return;
                        }
                        else
                        {
                            m_Cells[i].UpdateEntry();
                        }
                    }
                }

                Resize( actives.Count );
            }
            else
            {
                Reload();
            }
        }

        /// <summary>
        /// Resizes before the scroller reloads, so the height matches the new row count.
        /// </summary>
        private void Reload()
        {
            Resize( m_Interaction != null ? m_Interaction.VisibleChildren.Count : 0 );

            ReloadScroller();
        }

        /// <summary>
        /// With a spacing of 4: 4 rows give 4*66 + 3*4 = 276, under 337, so the height becomes 276
        /// with scrolling and masking off. 5 rows give 330 + 16 = 346, so the height is capped at
        /// 337 with both on.
        /// </summary>
        private void Resize(int count)
        {
            float max = Mathf.Max(0f, count * CellSize + (m_Scroller.spacing * (count - 1)));

            if ( max < MaxHeight )
            {
                m_ScrollRect.enabled = false;

                var newSize = m_Rect.sizeDelta;
                newSize.y = max;
                m_Rect.sizeDelta = newSize;

                m_RectMask.enabled = false;
            }
            else
            {
                m_ScrollRect.enabled = true;
                var newSize = m_Rect.sizeDelta;
                newSize.y = MaxHeight;
                m_Rect.sizeDelta = newSize;

                m_RectMask.enabled = true;
            }
        }

        /// <summary>
        /// m_Cells is cleared before ReloadData so that the GetCellView calls refill it with the
        /// current views.
        /// </summary>
        private void ReloadScroller()
        {
            m_Cells.Clear();

            m_Scroller.Delegate = this;
            m_Scroller.ReloadData();
        }

        /// <summary>
        /// Does not reload here. It assigns the manager's OnInteractionUpdated, replacing any
        /// handler already there, so the manager's next update calls OnSFSInteractionChanged.
        /// </summary>
        private void OnInteractionChanged(Hashtable table)
        {
            Services.ContextInteractionManager.OnInteractionUpdated = OnSFSInteractionChanged;
        }

        /// <summary>
        /// Fetches the entry registered for the same UniqueObject. If the manager now holds a
        /// different instance, listeners move to it before it becomes current. The this != null
        /// test uses Unity's destroyed-object check, so a destroyed popup does not reload.
        /// </summary>
        private void OnSFSInteractionChanged()
        {
            if (m_Interaction == null)
                return;
            
            var interaction = Services.ContextInteractionManager.GetRegistered(m_Interaction.UniqueObject);

            if (interaction != null)
            {
                if (interaction != m_Interaction)
                {
                    RemoveListeners(m_Interaction);
                    AddListeners(interaction);
                }

                m_Interaction = interaction;

                if (this != null && gameObject.activeSelf)
                {
                    Reload();
                }
            }
        }

        /// <summary>
        /// Reloads only while the popup is alive, active and still showing that entry.
        /// </summary>
        private void OnInteractionChanged(InteractionEntry entry)
        {
            if (this != null && gameObject.activeSelf && m_Interaction == entry)
            {
                Reload();
            }
        }

        /// <summary>
        /// Removing listeners here stops the entry and LifeClient from calling back into a
        /// destroyed popup.
        /// </summary>
        private void OnDestroy()
        {
            RemoveListeners(m_Interaction);
            m_Interaction = null;
        }

        private void AddListeners(InteractionEntry entry)
        {
            entry.DirtyCallback += OnInteractionChanged;
            var avakinInteraction = entry.GetChildEventOfType<AvakinInteractionEvent>();

            if (avakinInteraction != null)
            {
                Services.LifeClient.RegisterUserVariableListener(avakinInteraction.SouqaId, OnInteractionChanged);
            }
        }

        /// <summary>
        /// A null entry is tolerated. LifeClient deregistration is skipped when
        /// Services.Ref.LifeClient.Exists is false.
        /// </summary>
        private void RemoveListeners(InteractionEntry entry)
        {
            if (entry == null)
                return;

            entry.DirtyCallback -= OnInteractionChanged;
            var avakinInteraction = entry.GetChildEventOfType<AvakinInteractionEvent>();

            if (avakinInteraction != null && Services.Ref.LifeClient.Exists)
            {
                Services.LifeClient.DeregisterUserVariableListener(avakinInteraction.SouqaId, OnInteractionChanged);
            }
        }

        // IEnhancedScrollDelegate Implementation
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return m_Interaction != null ? m_Interaction.VisibleChildren.Count : 0;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return CellSize;
        }

        /// <summary>
        /// The scroller may hand back a recycled view of the m_Cell prefab, which is rebound to the
        /// child at dataIndex. The Contains check keeps one record per view.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var view = scroller.GetCellView(m_Cell);

            var button = view.GetComponent<InteractionButton>();

            button.Initialise( m_Interaction.VisibleChildren[dataIndex], OnItemSelected);

            if (!m_Cells.Contains(button))
            {
                m_Cells.Add(button);
            }

            return view;
        }

    }

}
