/*
 * Drives the animation page of a live drawer: a scroller of four category buttons that, when one
 * is opened, has an arrow cell and that category's owned animations inserted right after it.
 * Pressing a category toggles it, removes any previously generated cells and fetches the owned
 * animations asynchronously before reloading the view. Pressing an animation either plays it or
 * toggles play and pause, and records it as pending. Each active update then matches the avatar's
 * running animation states against the cells to decide which pose is highlighted and to drive its
 * progress circle. All selection state lives in StateData, so it survives suspend and resume.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using static DeepLinking.Service;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Brivator.UI.Panels.Components
{
    public class LiveDrawerState_Animation : State
    {
        /// <summary>
        /// Selection state shared with the drawer controller; it outlives the state object, so a
        /// reopened page restores its open category and list.
        /// </summary>
        public class StateData : LiveDrawerController.StateData
        {
            /// <summary>
            /// Ids of every cell to show as selected, covering both the open category and the
            /// current pose; CellHandling reads it whenever a cell is created.
            /// </summary>
            public readonly List<string> m_SelectedPose = new List<string>();
            /// <summary>
            /// The four category buttons, plus the arrow and animation cells generated for the open
            /// category, which sit directly after that category's button.
            /// </summary>
            public readonly List<LiveDrawerScrollerBaseData> m_CellData;
            public bool m_ShowShop = true;
            public LiveDrawerScrollerButtonData m_LastSelectedCategory;
            public LiveDrawerScrollerAnimationData m_LastSelectedPose;
            public LiveDrawerScrollerAnimationData m_PendingSelectedPose;
            public bool m_TogglePlayAndPause;
            /// <summary>
            /// How many generated cells follow the open category (items plus one arrow), or zero;
            /// used to remove exactly that range again.
            /// </summary>
            public int m_GeneratedCellCount;
            public Action<AnimationItem> m_OnNewAnimPlayedEvent;
            public Action<AnimationItem, bool> m_OnTogglePlayPauseEvent;
            public Action<LiveDrawerScrollerButtonData> m_OnPressedEvent;

            public StateData()
            {
                m_CellData = new List<LiveDrawerScrollerBaseData>();
                m_CellData.Add(new LiveDrawerScrollerButtonData("action", Localisation.GetText("AnimationAction"), OnPressed));
                m_CellData.Add(new LiveDrawerScrollerButtonData("dance", Localisation.GetText("AnimationDance"), OnPressed));
                m_CellData.Add(new LiveDrawerScrollerButtonData("emote", Localisation.GetText("AnimationEmote"), OnPressed));
                m_CellData.Add(new LiveDrawerScrollerButtonData("pose", Localisation.GetText("AnimationPose"), OnPressed));
            }

            /// <summary>
            /// Category buttons are created in the constructor, before any state is listening, so
            /// they route through this forwarder to whatever handler is currently set.
            /// </summary>
            private void OnPressed(LiveDrawerScrollerButtonData data)
            {
                m_OnPressedEvent?.AttemptInvoke(data);
            }
        }

        private const string ANIMATION_CATEGORY = "animation";

        private StateData m_Data;
        private LiveDrawerView_Scroller m_View;
        public Animation m_PlayerAnim;

        /// <summary>
        /// Input that is not a StateData is ignored, leaving any earlier data in place.
        /// </summary>
        public override void AttachData(object obj)
        {
            if (obj is StateData)
            {
                m_Data = obj as StateData;
            }
        }

        protected override void OnEnter()
        {
            // The controller supplies the view; the cast yields null if it returns some other view
            // type.
            m_View = m_Data.ChangeContentViewEvent.Invoke(typeof(LiveDrawerView_Scroller)) as LiveDrawerView_Scroller;
            m_Data.m_OnPressedEvent = OnCategoryPressed;
            m_PlayerAnim = Services.LifeClient.LiveAvatar.Animation.Animation;
            m_View.OnCellCreated = CellHandling;
            m_View.OnBackPressedEvent = OnBackPressed;
            m_View.OnShopPressedEvent = OnShopPressed;
            m_View.SetShopButtonActive(m_Data.m_ShowShop);
            m_View.SetTopOffset(Services.UIManager.IsActive<Panel_TopBar>());
            m_View.SetTitleActive(false);
            RefreshCurrentCategory();
            // Registered against the view's game object so that OnExit can deregister the same
            // key.
            Services.ApplicationBackHandler.RegisterBackDelegate(m_View.gameObject, OnBackPressed);
        }

        protected override void OnExit()
        {
            UnselectCurrentPose();
            m_Data.m_OnPressedEvent = null;
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_View.gameObject, false);
        }

        /// <summary>
        /// Resume and suspend run the full enter and exit, so handlers are rebound and the list is
        /// rebuilt each time.
        /// </summary>
        protected override void OnResume()
        {
            OnEnter();
        }

        protected override void OnSuspend()
        {
            OnExit();
        }

        /// <summary>
        /// Copies into a new list typed by the interface, because a List of the concrete type
        /// cannot be passed where the view expects a List of the interface.
        /// </summary>
        private static List<iEnhancedScrollerCellInformation> CastToInterface<T>(List<T> data) where T : iEnhancedScrollerCellInformation
        {
            List<iEnhancedScrollerCellInformation> results = new List<iEnhancedScrollerCellInformation>(data.Count);
            for (int i = 0; i < data.Count; i++)
            {
                results.Add(data[i]);
            }

            return results;
        }

        /// <summary>
        /// The index refers to the current m_CellData, so this must only run after a Reload built
        /// from that same list.
        /// </summary>
        public void CellHandling(LiveDrawerScrollerBaseCell cell, int index)
        {
            cell.name = m_Data.m_CellData[index].Id;
            cell.Initialise(m_Data.m_CellData[index]);
            cell.ToggleSelected(m_Data.m_SelectedPose.Contains(m_Data.m_CellData[index].Id));
        }


        /// <summary>
        /// Rebuilds the list for the open category, or just shows the four buttons when none is
        /// open. Example: with dance open and three owned items, an arrow goes in at index 2 and
        /// the items at 3 to 5, giving eight cells with a generated count of 4.
        /// </summary>
        private void RefreshCurrentCategory()
        {
            if (m_Data.m_LastSelectedCategory != null)
            {
                int idx = m_Data.m_CellData.IndexOf(m_Data.m_LastSelectedCategory) + 1;

                if (m_Data.m_GeneratedCellCount > 0)
                {
                    // Stale generated cells are removed first so that a fresh fetch does not
                    // duplicate them.
                    UnselectCurrentPose();                    
                    m_Data.m_CellData.RemoveRange(idx, m_Data.m_GeneratedCellCount);
                    m_Data.m_GeneratedCellCount = 0;
                }
                
                // The insert index is worked out again when the callback runs, from the list as it
                // stands then; results for a category that is no longer open are dropped.
                LiveDrawerScrollerButtonData category = m_Data.m_LastSelectedCategory;
                Services.AnimationStore.GetOwnedAnimationsBySubCategoryAsync(category.Id, (Future<List<AnimationItem>> future) => {
                    List<AnimationItem> items = future.Get();

                    // The callback also returns early when cells are already generated, so
                    // overlapping fetches for the same category insert them only once.
                    if (m_Data.m_LastSelectedCategory != category || m_Data.m_GeneratedCellCount > 0)
                    {
                        return;
                    }

                    idx = m_Data.m_CellData.IndexOf(category) + 1;

                    // With no owned items nothing is inserted and the count stays zero, but the
                    // view is still reloaded.
                    if (items != null && items.Count > 0)
                    {
                        items.Sort((AnimationItem a, AnimationItem animationItem) => a.ItemBundle.Name.CompareTo(animationItem.ItemBundle.Name));
                        m_Data.m_CellData.Insert(idx, new LiveDrawerScrollerArrowData(m_Data.m_LastSelectedCategory.Id + "Arrow"));

                        idx++;
                        // Dance and pose animations are flagged to loop; action and emote play
                        // once.
                        bool loop = m_Data.m_LastSelectedCategory.Id == "dance" || m_Data.m_LastSelectedCategory.Id == "pose";
                        for (int i = 0; i < items.Count; i++)
                        {
                            m_Data.m_CellData.Insert(idx + i, new LiveDrawerScrollerAnimationData(items[i], OnAnimationPressed, loop));
                        }

                        m_Data.m_GeneratedCellCount = items.Count + 1;
                    }
                    
                    m_View.Reload(CastToInterface<LiveDrawerScrollerBaseData>(m_Data.m_CellData));
                });
            }
            else
            {
                m_View.Reload(CastToInterface(m_Data.m_CellData));
            }
        }

        /// <summary>
        /// The generated range is removed before the category reference is cleared, because its
        /// index is what locates that range.
        /// </summary>
        private void UnselectCurrentCategory()
        {
            if (m_Data.m_LastSelectedCategory != null)
            {
                if (m_Data.m_GeneratedCellCount > 0)
                {
                    UnselectCurrentPose();
                    int idx = m_Data.m_CellData.IndexOf(m_Data.m_LastSelectedCategory) + 1;
                    m_Data.m_CellData.RemoveRange(idx, m_Data.m_GeneratedCellCount);
                    m_Data.m_GeneratedCellCount = 0;
                }

                m_Data.m_SelectedPose.Remove(m_Data.m_LastSelectedCategory.Id);
                m_Data.m_LastSelectedCategory = null;
            }
        }

        private void UnselectCurrentPose()
        {
            if (m_Data.m_LastSelectedPose != null)
            {
                // The cell may not be visible, so the callback is optional.
                m_Data.m_LastSelectedPose.ToggleSelected?.AttemptInvoke(false);
                m_Data.m_SelectedPose.Remove(m_Data.m_LastSelectedPose.Id);
                m_Data.m_LastSelectedPose = null;
            }
        }

        /// <summary>
        /// Pressing the open category closes it; pressing another closes the old one, then opens
        /// and highlights the new one. Both paths end in a refresh.
        /// </summary>
        private void OnCategoryPressed(LiveDrawerScrollerButtonData data)
        {
            if (m_Data.m_LastSelectedCategory == data)
            {
                UnselectCurrentCategory();                
            }
            else
            {
                UnselectCurrentCategory();
                
                m_Data.m_LastSelectedCategory = data;
                m_Data.m_SelectedPose.Add(data.Id);
            }

            RefreshCurrentCategory();
        }


        /// <summary>
        /// The pose is only marked pending here; it is promoted to selected in
        /// GetCurrentAnimationState once a matching animation state exists.
        /// </summary>
        private void OnAnimationPressed(LiveDrawerScrollerAnimationData data)
        {
            if (data != null && data.Item != null)
            {
                m_Data.m_PendingSelectedPose = data;
                OnAnimationSelected(data.Item, data.Loop);
            }
        }

        private void OnAnimationSelected(AnimationItem item, bool loop)
        {
            if (item == null)
            {
                return;
            }

            // In toggle mode, a repeat press on the animation that is already the action animation
            // pauses or resumes it rather than restarting it.
            if (m_Data.m_TogglePlayAndPause)
            {
                AvakinController avakinClient = Services.LifeClient.LiveAvatar.Animation.AvakinController;
                string path = avakinClient.GetActionAnimationPath();
                if (!string.IsNullOrEmpty(path) && path.Contains(item.BundleName))
                {
                    var stateEnumerator = avakinClient.GetAnimation.GetEnumerator();
                    while (stateEnumerator.MoveNext())
                    {
                        AnimationState state = stateEnumerator.Current as AnimationState;
                        if (state != null && state.name.Contains(item.BundleName))
                        {
                            // A state with positive speed is running, so false is passed to pause
                            // it; a stopped state gets true to resume. Listeners receive the
                            // opposite value.
                            bool playing = !(state.speed > 0f);

                            Services.LifeClient.LiveAvatar.Avakin.ToggleAnimationPlaying(playing);
                            m_Data.m_OnTogglePlayPauseEvent?.AttemptInvoke(item, !playing);
                            return;
                        }
                    }
                }

                // A different animation is about to start, so playback is resumed first in case an
                // earlier one was left paused.
                Services.LifeClient.LiveAvatar.Avakin.ToggleAnimationPlaying(true);
            }

            Services.LifeClient.LiveAvatar.PlayAnimationImmediate(item.BundleName, loop);
            m_Data.m_OnNewAnimPlayedEvent?.AttemptInvoke(item);
        }


        private void OnBackPressed()
        {
            m_Data.OnBackPressedEvent?.AttemptInvoke();
        }

        private void OnShopPressed()
        {
            // With no category open, the shop falls back to the general animation category; the id
            // is lowercased for the link.
            string category = m_Data.m_LastSelectedCategory != null ? m_Data.m_LastSelectedCategory.Id : ANIMATION_CATEGORY;
            Services.DeepLinkingService.ProcessDeepLinkAsync(ZString.Format("avakinlife://shop/category/{0}", category.ToLower()), true, DeepLinking.Service.eOrigin.None);
        }

        /// <summary>
        /// Matches when the item's bundle name contains the state name, the reverse of the check in
        /// OnAnimationSelected; it returns the first such state or null.
        /// </summary>
        private AnimationState GetAnimationState(AnimationItem item)
        {
            var stateEnumerator = m_PlayerAnim.GetEnumerator();
            while (stateEnumerator.MoveNext())
            {
                AnimationState state = stateEnumerator.Current as AnimationState;
                if (state != null && item.BundleName.Contains(state.name))
                {
                    return state;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs every active frame, so resolving the selection happens continuously; the progress
        /// circle only updates while a pose is selected and its state is found.
        /// </summary>
        protected override void ActiveUpdate()
        {
            AnimationState state = GetCurrentAnimationState();
            if (m_Data.m_LastSelectedPose != null && state != null)
            {
                m_Data.m_LastSelectedPose.UpdateProgressCircle?.AttemptInvoke(state);
            }
        }

        /// <summary>
        /// Resolves which pose is playing, in this order: the pending pose, if its state now
        /// exists; then the last selected pose; otherwise the first cell whose state is found. A
        /// pending pose whose state is not yet present is dropped on this check.
        /// </summary>
        private AnimationState GetCurrentAnimationState()
        {
            // Captured before the fields change, so the fallback scan below skips the cells
            // already tried in this call.
            LiveDrawerScrollerAnimationData last = m_Data.m_LastSelectedPose;
            LiveDrawerScrollerAnimationData pending = m_Data.m_PendingSelectedPose;

            if (m_Data.m_PendingSelectedPose != null)
            {
                AnimationState state = GetAnimationState(m_Data.m_PendingSelectedPose.Item);
                if (state != null)
                {
                    UnselectCurrentPose();

                    m_Data.m_LastSelectedPose = m_Data.m_PendingSelectedPose;
                    m_Data.m_LastSelectedPose.ToggleSelected?.AttemptInvoke(true);

                    m_Data.m_SelectedPose.Add(m_Data.m_PendingSelectedPose.Id);
                    m_Data.m_PendingSelectedPose = null;
                    return state;
                }

                m_Data.m_PendingSelectedPose = null;
            }

            if (m_Data.m_LastSelectedPose != null)
            {
                AnimationState state = GetAnimationState(m_Data.m_LastSelectedPose.Item);
                if (state != null)
                {
                    m_Data.m_PendingSelectedPose = null;
                    return state;
                }

                // The selected pose's animation is no longer present, so its highlight is cleared
                // before the scan looks for another running cell.
                UnselectCurrentPose();
            }

            for (int i = 0; i < m_Data.m_CellData.Count; i++)
            {
                if (m_Data.m_CellData[i] is LiveDrawerScrollerAnimationData cell && cell != last && cell != pending)
                {
                    AnimationState state = GetAnimationState(cell.Item);
                    if (state != null)
                    {
                        m_Data.m_LastSelectedPose = cell;
                        m_Data.m_LastSelectedPose.ToggleSelected?.AttemptInvoke(true);

                        m_Data.m_SelectedPose.Add(cell.Id);
                        return state;
                    }
                }
            }

            return null;
        }
    }
}
